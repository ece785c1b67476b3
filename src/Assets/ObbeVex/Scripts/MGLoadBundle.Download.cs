using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.IO;

// MGLoadBundle's downloads: a bundle is taken from the ones already loaded, or loaded from the streaming assets
// (isLocal), or downloaded from urlPrefix; while it loads its progress and state (_allDownloadProgress,
// _bundlesDownloaded: 0 failed, 1 busy, 2 done) are kept, a second load of it waits for the first, and callback hears
// how it ended. The last value the coroutine yields is the bundle, null when it failed.
public partial class MGLoadBundle
{
	private IEnumerator LoadBundle(string bundleId) {
		return LoadBundle(bundleId, false, null);
	}

	private IEnumerator LoadBundle(string bundleId, bool isLocal, System.Action<DownloadStatus> callback) {
		while (_bundlesDownloaded.ContainsKey(bundleId) && _bundlesDownloaded[bundleId] == 1) {
			yield return null;
		}
		AssetBundle bundle;
		if (cacheBundles.TryGetValue(bundleId, out bundle)) {
			callback?.Invoke(DownloadStatus.Success);
			yield return bundle;
			yield break;
		}

		_bundlesDownloaded[bundleId] = 1;
		_allDownloadProgress[bundleId] = 0f;
		if (isLocal) {
			bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, bundleId));
		} else {
			using (UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(urlPrefix + bundleId + "?alt=media")) {
				yield return request.SendWebRequest();
				bundle = DownloadHandlerAssetBundle.GetContent(request);
			}
		}

		if (bundle != null) {
			cacheBundles[bundleId] = bundle;
			_allDownloadProgress[bundleId] = 1f;
			_bundlesDownloaded[bundleId] = 2;
			UpdateCachedVersions(bundleId);
			callback?.Invoke(DownloadStatus.Success);
		} else {
			_bundlesDownloaded[bundleId] = 0;
			callback?.Invoke(DownloadStatus.Failed);
		}
		yield return bundle;
	}
}
