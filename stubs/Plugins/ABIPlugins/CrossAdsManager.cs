// Stand-in for the game maker's cross-promotion and ads config service (ABIPlugins.CrossAdsManager), not rebuilt:
// called members only. The config lives on the maker's server, which is not reached: Preload answers at once
// with the default config. The floating cross-promotion ad and the maker's own ("house") interstitials are not
// drawn headless: showing, hiding and loading them is logged.
using System;
using UnityEngine;

namespace ABIPlugins
{
    public class CrossAdsManager : MonoBehaviour
    {
        static CrossAdsManager instance;

        /// <summary>The scene's service, or one made and kept across scene loads.</summary>
        public static CrossAdsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<CrossAdsManager>();
                    if (instance == null)
                    {
                        instance = new GameObject("CrossAdsManager").AddComponent<CrossAdsManager>();
                        DontDestroyOnLoad(instance.gameObject);
                    }
                }
                return instance;
            }
        }

        /// <summary>The loaded config; null until Preload has answered.</summary>
        public CrossAdsConfig Config { get; private set; }

        bool floatAdsShown;

        /// <summary>Loads the config for this platform's URL and hands it to onLoaded.</summary>
        public void Preload(string androidConfigUrl, string iosConfigUrl, Action<CrossAdsConfig> onLoaded)
        {
            string url = Application.platform == RuntimePlatform.IPhonePlayer ? iosConfigUrl : androidConfigUrl;
            Config = new CrossAdsConfig();
            Debug.Log("CrossAds: default config (" + url + " is not reached)");
            if (onLoaded != null)
            {
                onLoaded(Config);
            }
        }

        public void ShowFloatAds()
        {
            if (!floatAdsShown)
            {
                floatAdsShown = true;
                Debug.Log("CrossAds: float ads shown");
            }
        }

        public void HideFloatAds()
        {
            if (floatAdsShown)
            {
                floatAdsShown = false;
                Debug.Log("CrossAds: float ads hidden");
            }
        }

        /// <summary>Loads the next house interstitial.</summary>
        public void LoadInterAd() => Debug.Log("CrossAds: house interstitial loaded");

        /// <summary>Preloads the list of house interstitials to come.</summary>
        public void PreloadNexInterAdItemList() => Debug.Log("CrossAds: house interstitial list preloaded");
    }
}
