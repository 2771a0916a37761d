/*
 * Holds the ad settings that Serializer stores as binary and AdMobWrapperClass reads at startup.
 * It also holds fixed IDs that AdMobWrapperClass.GetAdId returns in place of configured ones when
 * TestMode is set.
 */
using System;

namespace AdMobWrapper
{
    [Serializable]
    public class AdMobData
    {
        public bool Enabled = true;
        public bool TestMode;
        /// <summary>
        /// Sent in every ad request as the max_ad_content_rating extra.
        /// </summary>
        public string rating;
        public bool childContent;
        public bool debugMode;
        /// <summary>
        /// Each ID array starts with one slot; the length of AndroidInterstitialId sets how many
        /// interstitial slots exist.
        /// </summary>
        public string[] AndroidRewardVideoId = new string[1];
        public string[] iOSRewardVideoId = new string[1];
        public string androidAppId;
        public string iOSAppId;
        public string[] AndroidBannersId = new string[1];
        public string[] iOSBannersId = new string[1];
        public string[] AndroidInterstitialId = new string[1];
        public string[] iOSInterstitialId = new string[1];
    }

    public static class AdMobFakeIds
    {
        public static string AndroidBannerId = "ca-app-pub-3940256099942544/6300978111";
        public static string iOSBannerId = "ca-app-pub-3940256099942544/6300978111";

        public static string AndroidInterstitialId = "ca-app-pub-3940256099942544/1033173712";
        public static string iOSInterstitialId = "ca-app-pub-3940256099942544/1033173712";

        public static string AndroidRewardVideoId = "ca-app-pub-3940256099942544/5224354917";
        public static string iOSRewardVideoId = "ca-app-pub-3940256099942544/1712485313";
    }
}
