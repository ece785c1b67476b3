// Stand-in for the Google Mobile Ads SDK's start (GoogleMobileAds.Api.MobileAds, old v3 API), not rebuilt:
// called members only. There is no ad network to reach; starting it logs the app id.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("Mobile Ads: initialized for app " + appId);
    }
}
