// Stand-in for the Google Mobile Ads SDK's interstitial (GoogleMobileAds.Api.InterstitialAd, old v3 API), not
// rebuilt: called members only. The game never creates or loads one, so it holds no loader: a loaded one would
// open full screen, the app losing focus, and close again, the app regaining focus, as on a phone.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("Mobile Ads: the interstitial is not ready to be shown");
                return;
            }
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            EngineHost.SendApplicationFocus(false);
            EngineHost.SendApplicationFocus(true);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Drops the ad: it can no longer be shown.</summary>
        public void Destroy() => loaded = false;
    }
}
