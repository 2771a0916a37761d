/*
 * Holds the loaded ad settings and builds requests and unit IDs for the banner, interstitial and
 * reward video classes. LoadDataFromFile runs once: it reads the settings, applies the debug flag
 * and starts the SDK. If ads are enabled, it then sizes the interstitial arrays and preloads the
 * interstitials and the reward video.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace AdMobWrapper
{
    public static class AdMobWrapperClass
    {
        public static bool DataLoaded;

        public static AdMobData adMobData;

        public static void SaveDataToFile()
        {
            Serializer.SaveSettings(adMobData);
        }

        public static void LoadDataFromFile()
        {
            if (!DataLoaded)
            {
                adMobData = Serializer.LoadSettings();

                // Set before any logging so the messages below follow the saved debugMode.
                Debugger.debugging = adMobData.debugMode;

                // Initialize the Google Mobile Ads SDK.
                MobileAds.Initialize(adMobData.androidAppId);
                Debugger.Log("rating: " + adMobData.rating);
                Debugger.Log("childContent: " + adMobData.childContent);

                if (adMobData.Enabled)
                {
                    // The arrays must exist before PrecacheInterstitials, which writes into them
                    // by index; when ads are disabled they stay unallocated.
                    AdMobInterstitial.InterstitialAds = new InterstitialAd[adMobData.AndroidInterstitialId.Length];
                    AdMobInterstitial.InterstitialShowCounter = new int[adMobData.AndroidInterstitialId.Length];
                    AdMobInterstitial.PrecacheInterstitials();
                    AdMobRewardVideo.PrecacheRewardVideo();
                }

                DataLoaded = true;
            }
        }

        /// <summary>
        /// Every request carries the keyword game, the child-directed flag and the saved rating as
        /// the max_ad_content_rating extra.
        /// </summary>
        public static AdRequest CreateAdRequest()
        {
            return new AdRequest.Builder()
                .AddKeyword("game")
                .TagForChildDirectedTreatment(adMobData.childContent)
                .AddExtra("max_ad_content_rating", adMobData.rating)
                .Build();
        }

        /// <summary>
        /// Only the Android fields are read. In test mode the fixed ID is returned whatever id is;
        /// otherwise id indexes the array, so GetAdId(Interstitial, 2) returns
        /// AndroidInterstitialId[2] and throws if the array has fewer than three entries. A type
        /// with no case, such as appId in test mode, returns string.Empty.
        /// </summary>
        public static string GetAdId(AdType type, int id)
        {
            string returnString = string.Empty;
            if (adMobData.TestMode)
            {
                switch (type)
                {
                    case AdType.Banner:
                        returnString = AdMobFakeIds.AndroidBannerId;
                        break;
                    case AdType.Interstitial:
                        returnString = AdMobFakeIds.AndroidInterstitialId;
                        break;
                    case AdType.RewardVideo:
                        returnString = AdMobFakeIds.AndroidRewardVideoId;
                        break;
                }
            }
            else
            {
                switch (type)
                {
                    case AdType.Banner:
                        returnString = adMobData.AndroidBannersId[id];
                        break;
                    case AdType.Interstitial:
                        returnString = adMobData.AndroidInterstitialId[id];
                        break;
                    case AdType.RewardVideo:
                        returnString = adMobData.AndroidRewardVideoId[id];
                        break;
                    case AdType.appId:
                        returnString = adMobData.androidAppId;
                        break;
                }
            }

            return returnString;
        }
    }
}
