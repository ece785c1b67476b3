// Stand-in for the Google Mobile Ads SDK's event arguments (GoogleMobileAds.Api, old v3 API), not rebuilt:
// called members only.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>Sent with OnAdRewarded when the player has watched a rewarded video to its end.</summary>
    public class Reward : EventArgs
    {
    }
}
