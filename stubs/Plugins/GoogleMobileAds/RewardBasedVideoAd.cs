// Stand-in for the Google Mobile Ads SDK's rewarded video (GoogleMobileAds.Api.RewardBasedVideoAd, old v3 API),
// not rebuilt: called members only. A video loads at once. Shown, it opens full screen, so the app loses focus,
// is watched to its end (OnAdRewarded), and the app regains focus as the video is closed, as on a phone.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid request" });
                return;
            }
            loaded = true;
            Debug.Log($"Mobile Ads: rewarded video loaded for {adUnitId} ({request.Describe()})");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("Mobile Ads: the rewarded video is not ready to be shown");
                return;
            }
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            EngineHost.SendApplicationFocus(false);
            OnAdRewarded?.Invoke(this, new Reward());
            EngineHost.SendApplicationFocus(true);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
