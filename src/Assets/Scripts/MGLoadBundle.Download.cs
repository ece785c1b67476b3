using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.IO;
using AbiClientLib;

// MGLoadBundle's downloads: a bundle is taken from the ones already loaded, or loaded from the streaming assets
// (isLocal), or downloaded from the game's storage. A download first reads the manifest (the bundle named after the
// platform, downloaded once), then asks for the bundle with the hash the manifest gives it, so that the engine's cache
// keeps that version (cachedVersions) and serves it again without a download. While a bundle loads its progress and
// state (_allDownloadProgress, _bundlesDownloaded: 0 failed, 1 busy, 2 done) are kept, the progress popup shows the
// bundle and the bar, a second load of it waits for the first, and callback hears how it ended; a failed download
// shows the no-connection panel. The last value the coroutine yields is the bundle, null when it failed.
public partial class MGLoadBundle
{
	private IEnumerator LoadBundle(string bundleId) {
		return LoadBundle(bundleId, false, null);
	}

	private IEnumerator LoadBundle(string bundleId, bool isLocal, System.Action<DownloadStatus> callback) {
		// Waits while another call loads this bundle, so it is fetched once. Afterwards it comes
		// from cacheBundles, or is tried again if that load failed.
		while (_bundlesDownloaded.ContainsKey(bundleId) && _bundlesDownloaded[bundleId] == 1) {
			yield return null;
		}
		AssetBundle bundle;
		if (cacheBundles.TryGetValue(bundleId, out bundle)) {
			callback?.Invoke(DownloadStatus.Success);
			yield return bundle;
			yield break;
		}

		// Marked busy with no yield since the cache check, so parallel calls wait in the loop
		// above.
		_bundlesDownloaded[bundleId] = 1;
		_allDownloadProgress[bundleId] = 0f;
		if (isLocal) {
			bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, bundleId));
		} else {
			yield return StartCoroutine(LoadBundleManifest());
			// Without a manifest nothing is downloaded. The bundle stays null and the load counts
			// as failed.
			if (manifest != null) {
				popUpProg.SetActive(true);
				txtFileName.text = bundleId;
				ShowProgress(bundleId, 0f);
				// The manifest's hash lets the engine's cache keep and serve that version. A crc
				// of 0 skips the CRC check.
				using (UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(BundleUrl(bundleId), manifest.GetAssetBundleHash(bundleId), 0)) {
					UnityWebRequestAsyncOperation download = request.SendWebRequest();
					while (!download.isDone) {
						ShowProgress(bundleId, request.downloadProgress);
						yield return null;
					}
					ShowProgress(bundleId, request.downloadProgress);
					// A network error gives a null bundle, which takes the failure branch below.
					bundle = request.isNetworkError ? null : DownloadHandlerAssetBundle.GetContent(request);
				}
				popUpProg.SetActive(false);
			}
		}

		if (bundle != null) {
			cacheBundles[bundleId] = bundle;
			_allDownloadProgress[bundleId] = 1f;
			_bundlesDownloaded[bundleId] = 2;
			UpdateCachedVersions(bundleId);
			objNoConnection.SetActive(false);
			objConnected.SetActive(true);
			callback?.Invoke(DownloadStatus.Success);
		} else {
			_bundlesDownloaded[bundleId] = 0;
			if (!isLocal) {
				objConnected.SetActive(false);
				objNoConnection.SetActive(true);
			}
			callback?.Invoke(DownloadStatus.Failed);
		}
		yield return bundle;
	}

	// The manifest, downloaded once by each loader (isManifestLoaded: 0 not yet or failed, 1 loading, 2 loaded).
	private IEnumerator LoadBundleManifest() {
		// Other callers wait for the one reading the manifest. A failed read (0) is tried again by
		// the next caller.
		while (isManifestLoaded == 1) {
			yield return null;
		}
		if (isManifestLoaded == 2) {
			yield break;
		}
		isManifestLoaded = 1;
		manifest = null;
		using (UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(BundleUrl(isAndroid ? "Android" : "IOS"))) {
			yield return request.SendWebRequest();
			AssetBundle manifestBundle = request.isNetworkError ? null : DownloadHandlerAssetBundle.GetContent(request);
			if (manifestBundle != null) {
				manifest = manifestBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
				// Unload(false) frees the manifest bundle but keeps the AssetBundleManifest
				// already loaded from it.
				manifestBundle.Unload(false);
			}
		}
		isManifestLoaded = manifest != null ? 2 : 0;
	}

	// The bundle's progress, on the bar (while all download, _DownloadAll shows their mean at the end of each frame).
	private void ShowProgress(string bundleId, float progress) {
		// The bar is shared, so while several bundles load it shows whichever reported last.
		_allDownloadProgress[bundleId] = progress;
		progBar.progress = progress;
	}

	// A bundle's download address: the storage address urlPrefix names, on the host the game server setting
	// (GAME_SERVER_URL) points at, which serves the game's files.
	private string BundleUrl(string bundleId) {
		// Only the path part of urlPrefix is used, still percent-encoded, after ServerUrl.
		// "?alt=media" asks for the file's contents.
		return RequestMananger.ServerUrl + new System.Uri(urlPrefix).AbsolutePath + bundleId + "?alt=media";
	}
}
