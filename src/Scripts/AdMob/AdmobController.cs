/*
 * Manages Google Mobile Ads rewarded videos for the game as one object kept across scene loads.
 * Init starts the SDK, hooks the rewarded-video events and polls every 60 seconds, asking a
 * per-format AdRequestController whether a new load is due, while the requesting flags stop a
 * second load from going out. ShowVideo stores a coroutine, and the video events pause and resume
 * game time. The stored coroutine is started on a later focus change, and only once the rewarded
 * event has fired. LoadConfig separately pulls cross-ad and remote settings and replaces the show
 * handler.
 */
using System;
using ABIPlugins;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.Vungle;
using Localization;
using UnityEngine;

public class AdmobManager : TSingleton<AdmobManager>
{
	/// <summary>
	/// One controller per ad format. Load results are reported to it through OnRequestSuccess and
	/// OnRequestFailed, and IntervalRequestCheck asks it through IsShouldRequest before loading.
	/// </summary>
	private AdRequestController videoAdRequestController;
	private AdRequestController interAdRequestController;

	private RewardBasedVideoAd videoAds;
	private InterstitialAd interstitial;

	/// <summary>
	/// Coroutine handed in by ShowVideo. OnApplicationFocus starts it after a reward and then
	/// clears it, so it runs once.
	/// </summary>
	private System.Collections.IEnumerator endVideoAction;
	/// <summary>
	/// Set by HandleVideoRewarded, and cleared whenever a video finishes loading or fails to load.
	/// </summary>
	private bool isRewarded = false;

	private Action interAdCloseCallback;

	/// <summary>
	/// Default show handler, used until the remote config in LoadConfig completes and replaces it.
	/// </summary>
	public AdShowHandler handler = new AdShowHandler("nninn", 3, 5);

    public void Awake()
    {
        // Both controllers are added before the duplicate check, so a manager that destroys itself
        // takes them down with its GameObject.
        videoAdRequestController = gameObject.AddComponent<AdRequestController>();
        interAdRequestController = gameObject.AddComponent<AdRequestController>();

        DontDestroyOnLoad(gameObject);
        // The search includes this object, so a count above one makes this object destroy itself.
        AdmobManager[] objs = FindObjectsOfType<AdmobManager>();
        if (objs.Length > 1)
            Destroy(gameObject);
    }

    void Start()
    {
        Init();
    }
    
	public void LoadConfig()
	{
		CrossAdsManager.Instance.Preload("http://ads-config.example/CrossAdsConfigAndroid_alien.txt", "http://ads-config.example/CrossAdsConfigIOS_alien.txt", result =>
		{ 
			// Random.Range with int bounds excludes the upper bound, so rolls run from 0 to 99 and
			// the check passes for percentage+1 of 100 rolls. A percentage of 30 matches 0..30,
			// which is 31 in 100, and any value of 99 or more always passes.
			if (UnityEngine.Random.Range(0, 100) <= result.abiServerGlobalPercentage)
			{
				GameContext.Instance.usingAbiServerForGlobalLeaderboard = true;
			}
			
			// The handler is replaced only inside this completion callback, so show decisions use
			// the default handler until remote config finishes. The new handler takes the remote
			// string and the delay count from the cross-ad result.
			FBRemoteConfigManager.Instance.InitRemoteConfig(completed: () =>
			{
				var remoteConfigManager = FBRemoteConfigManager.Instance;
				string handlerConfig = remoteConfigManager.GetStringValue(RemoteConfigKey.show_ads_handler);

				Debug.LogError("handlerConfig = " + handlerConfig);
				handler = new AdShowHandler(handlerConfig, result.maxDelayCountToEnableShowAd, 5);
			});

            if (result.enableHourseVideoAd)
            {
                CrossAdsManager.Instance.LoadInterAd();
                CrossAdsManager.Instance.PreloadNexInterAdItemList();
            }

			// A zero or negative sync duration in the result is set to 180.
			if (result.syncSaveGameDurcation <= 0)
			{
				result.syncSaveGameDurcation = 180;
			}
		});
	}

	public void Init()
	{
		string appId = string.Empty;
		appId = "YOUR_ADMOB_APP_ID";

		// Initialize the Google Mobile Ads SDK.
		MobileAds.Initialize(appId);

		// The rewarded video object is a single SDK-wide instance. Calling Init more than once
		// would subscribe every handler again.
		videoAds = RewardBasedVideoAd.Instance;
		AddRewardVideoEvent();

		// The first check runs immediately, then every 60 seconds while this object lives.
		InvokeRepeating("IntervalRequestCheck", 0.0f, 60);
	}

    /// <summary>
    /// Set when a load is sent and cleared only by the loaded or failed-to-load handlers, so no
    /// periodic request goes out while one is in flight.
    /// </summary>
    private bool requestingRewardBasedVideo = false;
    private bool requestingInterstitial = false;
    private void IntervalRequestCheck()
    {
        if (requestingRewardBasedVideo == false)
        {
            // && binds tighter than ||, so this reads as "no video object, or one that is not
            // loaded".
            if (videoAds != null && !videoAds.IsLoaded() || videoAds == null)
            {
                if (videoAdRequestController.IsShouldRequest())
                {
                    RequestRewardBasedVideo();
                }
            }
        }
        
        if(requestingInterstitial == false)
        {
            if (interstitial != null && !interstitial.IsLoaded() || interstitial == null)
            {
                if (interAdRequestController.IsShouldRequest())
                {
                    RequestInterstitial();
                }
            }
        }
    }

	#region EventHandler

	private void AddRewardVideoEvent()
	{
		videoAds.OnAdClosed += HandleVideoClosed;
		videoAds.OnAdFailedToLoad += HandleVideoFailedToLoad;
		videoAds.OnAdLoaded += HandleVideoLoaded;		
		videoAds.OnAdOpening += HandleVideoOpened;
		videoAds.OnAdLeavingApplication += HandleVideoLeavingApp;
		videoAds.OnAdRewarded += HandleVideoRewarded;
	}

	private void AddIntertialEvent()
	{
		interstitial.OnAdLoaded += HandleOnAdLoaded;
		interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
		interstitial.OnAdOpening += HandleOnAdOpened;
		interstitial.OnAdClosed += HandleOnAdClosed;
		interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;
	}
	#endregion

    public void RequestInterstitial(bool forceRequest = false)
    {
    }

	public void RequestRewardBasedVideo(bool forceRequest = false)
	{
		// An already loaded video or a load in flight ends the call unless forceRequest is set.
		// Init must have run first, since IsLoaded is called on videoAds without a null check.
		if (videoAds.IsLoaded() || requestingRewardBasedVideo == true)
		{	
			if(!forceRequest)
				return;
		}

		// The flag is set before LoadAd, so a check arriving meanwhile cannot send a second load;
		// the video load handlers clear it.
		requestingRewardBasedVideo = true;
		AdRequest request = createAdRequest();
		string adUnitId = String.Empty;
		adUnitId = "YOUR_REWARDED_AD_UNIT_ID";

		videoAds.LoadAd(request, adUnitId);
	}

	public void ShowInterstitial(Action callback = null)
	{
		if (callback != null)
		{
			callback();
		}
	}

	private void ShowIntertitial()
	{
		Debug.LogError("ShowAndCallback");
		if (interstitial != null && interstitial.IsLoaded())
		{
			Debug.LogError("interstitial.Show");
			interstitial.Show();
		}
	}

	// Return check xem video hỗ trợ đã sẵn sàng hay chưa
	public bool IsRewardVideoAvailable
	{
		get
		{
			return videoAds != null && videoAds.IsLoaded();
		}
	}

	// Show hỗ trợ
	public void ShowVideo(System.Collections.IEnumerator action)
	{
		endVideoAction = action;
		// When no video is loaded nothing is shown, but the action stays stored in endVideoAction.
		if (videoAds != null && videoAds.IsLoaded())
		{
			videoAds.Show();
		}
	}

	// Tạo app request với nhiều cài đặt
	// Hiện tại có cài đặt test device khi chạy trên máy giả lập và có điện thoại bên dưới
	private AdRequest createAdRequest()
	{
		// The Vungle mediation extras carry six placement IDs with the rewarded request. The
		// builder also adds test devices, a keyword, targeting data and a background colour extra.
		VungleRewardedVideoMediationExtras extras = new VungleRewardedVideoMediationExtras();
		extras.SetAllPlacements(new string[] { "PLACEMENT_ID_1", "PLACEMENT_ID_2", "PLACEMENT_ID_3", "PLACEMENT_ID_4", "PLACEMENT_ID_5", "PLACEMENT_ID_6" });
		return new AdRequest.Builder()
			.AddMediationExtras(extras)
			.AddTestDevice(AdRequest.TestDeviceSimulator)
			.AddTestDevice("YOUR_TEST_DEVICE_ID")
			.AddKeyword("game")
			.SetGender(Gender.Male)
			.SetBirthday(new DateTime(1985, 1, 1))
			.TagForChildDirectedTreatment(false)
			.AddExtra("color_bg", "9B30FF")
			.Build();
	}

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        // Interstitial load results clear the in-flight flag and feed the interstitial controller,
        // the same way the video handlers do.
        requestingInterstitial = false;
        interAdRequestController.OnRequestSuccess();
        BPDebug.LogMessage("HandleAdLoaded");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        requestingInterstitial = false;
        interAdRequestController.OnRequestFailed();
        BPDebug.LogMessage("HandleFailedToReceiveAd: " + args.Message);
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        BPDebug.LogMessage("HandleAdOpened");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        if (interstitial != null)
        {
            // Frees the closed interstitial's native ad object.
            interstitial.Destroy();
        }
        BPDebug.LogMessage("HandleAdClosed");
        RequestInterstitial();
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        BPDebug.LogMessage("HandleAdLeavingApplication");
    }

    public void HandleVideoLoaded(object sender, EventArgs args)
	{
		// A freshly loaded video has not rewarded yet, so the reward flag is reset here along with
		// the in-flight flag.
		isRewarded = false;
        requestingRewardBasedVideo = false;
        
        videoAdRequestController.OnRequestSuccess();

        BPDebug.LogMessage("HandleVideoLoaded." + videoAds.IsLoaded());		
	}

	public void HandleVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		isRewarded = false;
        requestingRewardBasedVideo = false;
        videoAdRequestController.OnRequestFailed();

        // Video null
        BPDebug.LogMessage("HandleVideoFailedToLoad: " + args.Message);
	}

	public void HandleVideoOpened(object sender, EventArgs args)
	{
		// Time scale 0 freezes gameplay, and the static audio flag on ItemManager is set while the
		// video is on screen. HandleVideoClosed undoes both.
		Time.timeScale = 0;
		ItemManager.pausAudioListener = true;
		BPDebug.LogMessage("HandleVideoOpened." + videoAds.IsLoaded());		
	}

	void HandleVideoClosing(object sender, EventArgs args)
	{
		BPDebug.LogMessage("HandleVideoClosing." + videoAds.IsLoaded());
	}

	public void HandleVideoClosed(object sender, EventArgs args)
	{
		// After restoring time, it requests the next video. The request is skipped if a video is
		// already loaded or loading.
		Time.timeScale = 1;
		BPDebug.LogMessage("HandleVideoClosed." + videoAds.IsLoaded());		
		this.RequestRewardBasedVideo();
		ItemManager.pausAudioListener = false;
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		// Runs on any focus change, gained or lost, because focusStatus is not checked. The stored
		// coroutine starts only after a reward, and clearing it keeps it from starting twice.
		if (endVideoAction != null && isRewarded == true)
		{
			this.StartCoroutine(endVideoAction);
			endVideoAction = null;
		}
	}

	public void HandleVideoRewarded(object sender, EventArgs args)
	{
		// Only marks the reward; the stored action itself is started from OnApplicationFocus.
		isRewarded = true;
		
		BPDebug.LogMessage("HandleVideoRewarded");
		Time.timeScale = 1;
	}

	public void HandleVideoLeftApplication(object sender, EventArgs args)
	{
		BPDebug.LogMessage("HandleVideoLeftApplication. " + videoAds.IsLoaded());
	}

    public void HandleVideoLeavingApp(object sender, EventArgs args)
    {
        BPDebug.LogMessage("HandleVideoLeavingApp. " + videoAds.IsLoaded());
    }
}
