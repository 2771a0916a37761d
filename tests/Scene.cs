using System;
using System.IO;
using AdMobWrapper;
using UnityEngine;
using Xunit;

// The scripts' statics and the console are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Joins the scripts as the example does: the start, and what the scripts log.
    /// </summary>
    internal static class Scene
    {
        private static string AssetPath
        {
            get { return Application.dataPath + "/AdMobWrapper/Resources/adMobSerializedData.bytes"; }
        }

        public static string Output(Action action)
        {
            var previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(previous);
            }
            return output.ToString();
        }

        /// <summary>
        /// Saves data as the settings asset for the length of action, then puts the shipped one back.
        /// </summary>
        public static void WithAsset(AdMobData data, Action action)
        {
            var shipped = File.ReadAllBytes(AssetPath);
            AdMobWrapperClass.adMobData = data;
            AdMobWrapperClass.SaveDataToFile();
            try
            {
                action();
            }
            finally
            {
                File.WriteAllBytes(AssetPath, shipped);
            }
        }

        /// <summary>
        /// A fresh start: the AdMob object's Awake, as Unity sends it.
        /// </summary>
        public static GameObject Start()
        {
            AdMobWrapperClass.DataLoaded = false;
            AdMobWrapperClass.adMobData = null;
            AdMobInterstitial.InterstitialAds = null;
            var adMob = new GameObject("AdMob");
            adMob.AddComponent<AdMobPreload>();
            adMob.AddComponent<AdMobRewardVideo>();
            adMob.SendMessage("Awake");
            return adMob;
        }

        public static GameObject Start(AdMobData data)
        {
            GameObject adMob = null;
            WithAsset(data, () => adMob = Start());
            return adMob;
        }

        /// <summary>
        /// Settings out of test mode, so each slot uses its own id; the second banner's is empty.
        /// </summary>
        public static AdMobData Live(params string[] interstitialIds)
        {
            return new AdMobData
            {
                debugMode = true,
                rating = "G",
                androidAppId = "app",
                AndroidBannersId = new[] { "banner-0", "" },
                AndroidInterstitialId = interstitialIds,
                AndroidRewardVideoId = new[] { "reward-0" }
            };
        }
    }
}
