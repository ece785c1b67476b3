/*
 * Loads prefabs from asset bundles, either from streaming assets on disk or remotely, and runs a
 * bulk download of all bundles with a progress bar and popups. One instance persists across scenes
 * and is reached through static helpers that map a level or boss index to a bundle named "pack"
 * plus its index. Loaded bundles and prefabs are kept in dictionaries so repeat requests skip
 * loading. ClearCache resets that state along with Unity's bundle cache.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using UnityEngine.UI;

public partial class MGLoadBundle : MonoBehaviour {

	/// <summary>
	/// Parallel arrays: entry i is the first level or boss served by bundle i, in ascending order;
	/// anything below the first entry needs no bundle.
	/// </summary>
	public static int[] bundleStartLevel = new int[] { 81, 121 };
	public static int[] bundleStartBoss = new int[] { 20, 30 };

	private string[] bundleNames;
	private Dictionary<string, float> fileSizes = new Dictionary<string, float> {
		{ "pack0", 6.19f },
		{ "pack1", 7.43f }
	};
	// Key: bundle id -> value: cached versions
	public Dictionary<string, List<Hash128>> cachedVersions = new Dictionary<string, List<Hash128>>();
	
	public GameObject objNoConnection;
	public GameObject objConnected;
	public GameObject objTimedOut;
	
	public Text txtFileName;
	public Text txtDownload;
	public Text txtQuestion;
	public GameObject popUpQuestion;
	public GameObject popUpProg;
	
	public MGProgressBar progBar;
	
	public static MGLoadBundle instance;
	public static AssetBundleManifest manifest;
	
	public bool isAndroid = true;
	
	public GameObject loadedAsset;
	
    private Dictionary<string, AssetBundle> cacheBundles = new Dictionary<string, AssetBundle>();
    private Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
	public int isManifestLoaded;
	
	private string urlPrefix;
	private float totalFilesSize;
	
	private System.Action<bool> callbackOnLoadedAll;
	[HideInInspector]
	public int isDownloadedAll;
	private float downloadAllStartTime;
	private float downloadAllTimeOut = 300f;
	
	// <bundleId, progress>
	private Dictionary<string, float> _allDownloadProgress = new Dictionary<string, float>();
	// <bundleId, result> Result: 0 - Failed, 1 - Busy, 2 - Success
	private Dictionary<string, int> _bundlesDownloaded = new Dictionary<string, int>();

	private void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);

		// One bundle name per boss threshold, giving pack0 and pack1, and each name's versions in
		// Unity's cache are read at startup.
		bundleNames = new string[bundleStartBoss.Length];
		for (int i = 0; i < bundleNames.Length; i++) {
			bundleNames[i] = "pack" + i;
			UpdateCachedVersions(bundleNames[i]);
		}

		urlPrefix = "https://firebasestorage.googleapis.com/v0/b/YOUR_PROJECT_ID.appspot.com/o/AssetBundle%2F" + (isAndroid ? "Android" : "IOS") + "%2F";
	}

	private void UpdateCachedVersions(string bundleId) {
		if (!cachedVersions.ContainsKey(bundleId)) {
			cachedVersions[bundleId] = new List<Hash128>();
		}
		// Fills the list with the versions Caching holds for this name, and IsBundleCached treats
		// any entry as cached.
		Caching.GetCachedVersions(bundleId, cachedVersions[bundleId]);
	}
	
	private bool IsBundleCached(string bundleId) {
		return cachedVersions.ContainsKey(bundleId) && cachedVersions[bundleId].Count > 0;
	}
	
	private void Start() {
		StartCoroutine(LoadManifest());
	}
	
	private IEnumerator LoadManifest() {
        yield break;
    }
	
	public void GetPrefab(string bundleId, string prefabId, System.Action<GameObject> callback, bool isLocal) {
        StartCoroutine(_GetPrefab(bundleId, prefabId, callback, isLocal));
    }
	
	private IEnumerator _GetPrefab(string bundleId, string prefabId, System.Action<GameObject> callback, bool isLocal) {
		// The key joins bundle and prefab so equal prefab names in different bundles stay apart.
		string key = bundleId + "||" + prefabId;
		if (cache.ContainsKey(key)) {
			loadedAsset = cache[key];
			callback(loadedAsset);
			yield break;
		} else if (cacheBundles.ContainsKey(bundleId)) {
			// The bundle is already loaded, so only the asset is loaded from it.
			loadedAsset = cacheBundles[bundleId].LoadAsset<GameObject>(prefabId);
		} else {
			AssetBundle cacheBundle = null;
			loadedAsset = null;
			if (isLocal) { 
				cacheBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, bundleId));
				if (cacheBundle == null) {
					Debug.LogError("Failed to load Local AssetBundle! " + bundleId);
				} else {
					cacheBundles[bundleId] = cacheBundle;
				}
			} else {
				// Waits for LoadBundle through CoroutineWithData and reads its result as the
				// bundle.
				var coroutine = new CoroutineWithData(this, LoadBundle(bundleId));
				yield return coroutine.coroutine;
				cacheBundle = (AssetBundle) coroutine.result;
				if (cacheBundle == null) {
					Debug.LogError("Failed to load Remote AssetBundle! " + bundleId);
				}
			}

			if (cacheBundle != null) {
				loadedAsset = cacheBundle.LoadAsset<GameObject>(prefabId);
			}
		}
		// Failed loads are not cached, so a later call retries, and the callback still runs with
		// null.
		if (loadedAsset != null) {
			cache[key] = loadedAsset;
		}
		callback(loadedAsset);
	}
	
	public static int GetBundleIndexByBoss(int bossIndex) {
		// The loop scans from the highest threshold down, so the last threshold not above the
		// index wins. With 20 and 30, boss 25 gives 0, boss 35 gives 1 and boss 10 gives -1.
		if (bossIndex >= bundleStartBoss[0]) { 
			for (int i = bundleStartBoss.Length - 1; i >= 0; i--) {
				if (bundleStartBoss[i] <= bossIndex) { 
					return i;
				}
			}
		}
		return -1;
	}
	
	public static int GetBundleIndexByLevel(int levelIndex) {
		// Same search over level thresholds: level 100 gives 0, level 130 gives 1, level 50 gives
		// -1.
		if (levelIndex >= bundleStartLevel[0]) { 
			for (int i = bundleStartLevel.Length - 1; i >= 0; i--) {
				if (bundleStartLevel[i] <= levelIndex) {
					return i;
				}
			}
		} 
		return -1;
	}
	
	// Returns true if download is required
	public static bool DownloadByLevel(int levelIndex, System.Action<bool> callback = null) {
		if (instance == null) { 
			return false; 
		}
		int bundleIndex = GetBundleIndexByLevel(levelIndex);
		// -1 means the level needs no extra bundle, so no popup is shown and the result is false.
		if (bundleIndex > -1) {
			return instance.ShowPopUpQuestion(callback, "pack" + bundleIndex);
		} 
		return false;
	}
	
	public static bool DownloadByBoss(int bossIndex, System.Action<bool> callback = null) {
		if (instance == null) { 
			return false; 
		}
		int bundleIndex = GetBundleIndexByBoss(bossIndex);
		if (bundleIndex > -1) {
			return instance.ShowPopUpQuestion(callback, "pack" + bundleIndex);
		} 
		return false;
	}
	
	public static bool DownloadAll(System.Action<bool> callback = null) {
		if (instance == null) { 
			return false; 
		}
		return instance.ShowPopUpQuestion(callback);
	}
	
	public bool ShowPopUpQuestion(System.Action<bool> callback = null, string bundleId = null) {
		return false;
	}
	
	public void OnClickDownloadAll () {
		// 0 means idle, 1 downloading and 2 done, and any nonzero value ignores the click so a
		// second bulk download cannot start.
		if (isDownloadedAll != 0) { 
			return; 
		}
		
		isDownloadedAll = 1;
		txtDownload.text = "DOWNLOADING...";
		
		StartCoroutine(_DownloadAll());
	}
	
	private IEnumerator _DownloadAll() {
		downloadAllStartTime = Time.time;
		_allDownloadProgress = new Dictionary<string, float>();
		objTimedOut.SetActive(false);
		foreach (string bundleId in bundleNames) {
			StartCoroutine(LoadBundle(bundleId));
		}
		
		int isSuccess = 1;
		// Each pass assumes success, drops to busy if any bundle is still busy, and stops at the
		// first failed one. An empty status dictionary therefore ends the loop as success at once.
		while (isSuccess == 1) {
			isSuccess = 2;
			foreach (KeyValuePair<string, int> kvp in _bundlesDownloaded) {
				if (kvp.Value == 1) {
					isSuccess = 1;
				} else if (kvp.Value == 0) {
					isSuccess = 0;
					Debug.LogError("DOWNLOAD ALL ERROR: Failed bundle " + kvp.Key);
					break;
				}
			}

			if (isSuccess == 1) {
				// Update progress bar
				if (_allDownloadProgress.Count > 0) {
					float sumProgess = 0f;
					foreach (KeyValuePair<string, float> bundleProgess in _allDownloadProgress) {
						sumProgess += bundleProgess.Value;
					}
					// Overall progress is the plain mean of per-bundle progress, not weighted by
					// size.
					progBar.progress = sumProgess / _allDownloadProgress.Count;
				}
				yield return new WaitForEndOfFrame();
			}
		}

		popUpQuestion.SetActive(false);
		if (isSuccess == 2) {
			Debug.Log("DOWNLOAD ALL: Finished successfully");
			isDownloadedAll = 2;
			callbackOnLoadedAll?.Invoke(true);
		} else {
			Debug.LogError("DOWNLOAD ALL ERROR: One or more bundles failed to download");
			callbackOnLoadedAll?.Invoke(false);
			// Resets to idle so the user can start the download again.
			isDownloadedAll = 0;

			if (DialogConfirm.Instance != null)
			{
				DialogConfirm.Instance.Show(TSingleton<Localization.LocalizationManager>.Instance.GetLocalizedValue(Localization.LocalizationKey.msg_check_internet));
			}
		}
	}
	
	public void OnClickCancel () {
		// Escape also calls this, so it does nothing when no popup is shown.
		if (!popUpQuestion.activeSelf) { 
			return; 
		}
		
		popUpQuestion.SetActive(false);		
		txtDownload.text = "DOWNLOAD";		
	}
	
	public void OnClickDownloadBundle(string bundleId, System.Action<DownloadStatus> callback = null) {
		StartCoroutine(LoadBundle(bundleId, false, callback));
	}
	
	public enum DownloadStatus {
		Failed, 
		Busy, 
		Success
	}
	
	private bool CheckTimedOutAll() {
		// Compares the time since _DownloadAll began with the 300-second limit, resetting to idle
		// when it is exceeded.
		if (Time.time - downloadAllStartTime > downloadAllTimeOut) {
			isDownloadedAll = 0;
			objTimedOut.SetActive(true);
			txtDownload.text = "DOWNLOAD";
			return true;
		}
		return false;
	}
	
	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnClickCancel();
		}
	}
	
	public static void ClearCache() {
		Debug.Log("Clearing Asset Bundle cache...");
		if (instance != null) {
			// Fresh dictionaries drop the references to loaded prefabs and bundles before the
			// bundles themselves are unloaded.
			instance.cache = new Dictionary<string, GameObject>();
            instance.cacheBundles = new Dictionary<string, AssetBundle>();
            instance.isDownloadedAll = 0;
			instance._bundlesDownloaded = new Dictionary<string, int>();
			instance._allDownloadProgress = new Dictionary<string, float>();
		}
		// Passing true also destroys objects loaded from the bundles.
		AssetBundle.UnloadAllAssetBundles(true);
		Caching.ClearCache();        
	}
}
