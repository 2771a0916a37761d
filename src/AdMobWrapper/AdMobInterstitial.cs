/*
 * Loads and shows interstitial ads held in static, index-addressed slots shared by every
 * component. AdMobWrapperClass.LoadDataFromFile sizes InterstitialAds and InterstitialShowCounter
 * and fills every slot through PrecacheInterstitials. After that, each enabled component picks a
 * show policy by frequency, counts the attempt in its slot's counter, and shows the ad if it is
 * loaded or reloads the slot if not. When an ad closes, its slot is replaced by a newly loaded ad,
 * and SDK events are forwarded to this class's static events.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace AdMobWrapper
{
    public class AdMobInterstitial : MonoBehaviour
    {
        public ShowFrequency frequency;
        public int interval;
        /// <summary>
        /// Index into the static slot arrays; components with the same number share one ad and one
        /// show counter.
        /// </summary>
        public AdMobInterstitialEnum interstitialNumber;
        /// <summary>
        /// Sized to the AndroidInterstitialId length; every slot must be filled before any show or
        /// reload, since a reload first detaches from the slot's current ad.
        /// </summary>
        public static InterstitialAd[] InterstitialAds;

        /// <summary>
        /// Counts show attempts per slot; being static, it persists across component instances and
        /// scene loads.
        /// </summary>
        public static int[] InterstitialShowCounter;

        private void OnEnable()
        {
            if (AdMobWrapperClass.adMobData.Enabled)
                SwitchState();
        }

        private void SwitchState()
        {
            switch (frequency)
            {
                case ShowFrequency.Always:
                    ShowInterstitialAlways();
                    break;
                case ShowFrequency.SingleTime:
                    ShowInterstitialSingleTime();
                    break;
                case ShowFrequency.SpecifiedIntervals:
                    ShowInterstitialByInterval();
                    break;
            }
        }

        private void ShowInterstitialAlways()
        {
            ShowInterstitial();
        }

        private void ShowInterstitialSingleTime()
        {
            // ShowInterstitial raises the counter before checking IsLoaded, so only the first
            // enable takes a turn, whether or not the ad was loaded.
            if (InterstitialShowCounter[(int) interstitialNumber] < 1)
            {
                ShowInterstitial();
            }
        }

        private void ShowInterstitialByInterval()
        {
            // With interval 3 and the counter at 0, the first enable shows (counter 1), the next
            // two only count (2, 3), and the fourth shows again because 3 % 3 is 0. interval must
            // be above zero, since a modulo by zero throws.
            if (InterstitialShowCounter[(int) interstitialNumber] % interval == 0)
            {
                ShowInterstitial();
            }
            else
            {
                IncrementShowCount();
            }
        }

        /// <summary>
        /// Each show attempt is counted before the load check, so an attempt that finds no loaded
        /// ad still advances the SingleTime and interval policies.
        /// </summary>
        private void ShowInterstitial()
        {
            IncrementShowCount();
            if (InterstitialAds[(int) interstitialNumber].IsLoaded())
            {
                InterstitialAds[(int) interstitialNumber].Show();
            }
            else
                // A slot whose ad is not loaded, e.g. after a failed load, loads a new one for its
                // next turn.
                PrecacheInterstitialById((int) interstitialNumber);
        }

        /// <summary>
        /// Shows a slot directly without touching its counter. Enabled is checked first, so when
        /// ads are disabled the arrays, which are then never allocated, are not indexed.
        /// </summary>
        public static void ShowById(int Id)
        {
            if (AdMobWrapperClass.adMobData.Enabled && InterstitialAds[Id].IsLoaded())
            {
                InterstitialAds[Id].Show();
            }
            else if (AdMobWrapperClass.adMobData.Enabled)
                PrecacheInterstitialById(Id);
        }

        private void IncrementShowCount()
        {
            InterstitialShowCounter[(int) interstitialNumber]++;
        }

        /// <summary>
        /// The loop bound is the Android ID count, which equals the array length set in
        /// LoadDataFromFile.
        /// </summary>
        public static void PrecacheInterstitials()
        {
            for (var i = 0; i < AdMobWrapperClass.adMobData.AndroidInterstitialId.Length; i++)
            {
                // GetAdId gets the slot index, so in test mode every slot gets the same fixed ID.
                InterstitialAds[i] = new InterstitialAd(AdMobWrapperClass.GetAdId(AdType.Interstitial, i));
                SubscribeToEvents(i);
                InterstitialAds[i].LoadAd(AdMobWrapperClass.CreateAdRequest());
            }
        }

        public static void PrecacheInterstitialById(int Id)
        {
            // Detaching and destroying the old ad first keeps a replaced ad from raising this
            // class's events again.
            UnsubscribeToEvent(Id);
            InterstitialAds[Id] =
                new InterstitialAd(AdMobWrapperClass.GetAdId(AdType.Interstitial, Id));
            SubscribeToEvents(Id);
            InterstitialAds[Id].LoadAd(AdMobWrapperClass.CreateAdRequest());
        }

        private static void SubscribeToEvents(int Id)
        {
            // When ads are disabled nothing is attached, so the forwarded static events stay
            // silent.
            if (AdMobWrapperClass.adMobData.Enabled)
            {
                Debugger.Log("[ENG][SubscribeToEvent buy ID] AdMobData is enabled");
                InterstitialAds[Id].OnAdOpening += AdMobInterstitial_OnAdOpening;
                InterstitialAds[Id].OnAdLoaded += AdMobInterstitial_OnAdLoaded;
                InterstitialAds[Id].OnAdClosed += AdMobInterstitial_OnAdClosed;
                InterstitialAds[Id].OnAdFailedToLoad += AdMobInterstitial_OnAdFailedToLoad;
                InterstitialAds[Id].OnAdLeavingApplication += AdMobInterstitial_OnAdLeavingApplication;
            }
            else
                Debugger.Log("[ENG][SubscribeToEvent buy ID] AdMobData is disabled");
        }

        private static void UnsubscribeToEvent(int Id)
        {
            if (AdMobWrapperClass.adMobData.Enabled)
            {
                Debugger.Log("[ENG][UnsubscribeToEvent buy ID] AdMobData is enabled");
                InterstitialAds[Id].OnAdOpening -= AdMobInterstitial_OnAdOpening;
                InterstitialAds[Id].OnAdLoaded -= AdMobInterstitial_OnAdLoaded;
                InterstitialAds[Id].OnAdClosed -= AdMobInterstitial_OnAdClosed;
                InterstitialAds[Id].OnAdFailedToLoad -= AdMobInterstitial_OnAdFailedToLoad;
                InterstitialAds[Id].OnAdLeavingApplication -= AdMobInterstitial_OnAdLeavingApplication;
                InterstitialAds[Id].Destroy();
            }
            else
                Debugger.Log("[ENG][UnsubscribeToEvent buy ID] AdMobData is disabled");
        }

        private static void UnsubscribeToEvents()
        {
            if (AdMobWrapperClass.adMobData.Enabled)
            {
                Debugger.Log("[ENG][UnsubscribeToEvents] AdMobData is enabled");
                for (var i = 0; i < AdMobWrapperClass.adMobData.AndroidInterstitialId.Length; i++)
                {
                    InterstitialAds[i].OnAdOpening -= AdMobInterstitial_OnAdOpening;
                    InterstitialAds[i].OnAdLoaded -= AdMobInterstitial_OnAdLoaded;
                    InterstitialAds[i].OnAdClosed -= AdMobInterstitial_OnAdClosed;
                    InterstitialAds[i].OnAdFailedToLoad -= AdMobInterstitial_OnAdFailedToLoad;
                    InterstitialAds[i].OnAdLeavingApplication -= AdMobInterstitial_OnAdLeavingApplication;
                    InterstitialAds[i].Destroy();
                }
            }
            else
                Debugger.Log("[ENG][UnsubscribeToEvents] AdMobData is disabled");
        }

        private static void AdMobInterstitial_OnAdLeavingApplication(object sender, System.EventArgs e)
        {
            Debugger.Log("[Eng] Interstitial Ad is leaving application");
            onAdLeavingApplication?.Invoke();
        }

        private static void AdMobInterstitial_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            Debugger.Log("[Eng] Interstitial Ad is failed to load");
            onAdFailedToLoad?.Invoke();
        }

        private static void AdMobInterstitial_OnAdOpening(object sender, System.EventArgs e)
        {
            Debugger.Log("[Eng] Interstitial Ad is opening");
            onAdOpening?.Invoke();
        }

        private static void AdMobInterstitial_OnAdLoaded(object sender, System.EventArgs e)
        {
            Debugger.Log("[Eng] Interstitial Ad is loaded");
            onAdLoaded?.Invoke();
        }

        private static void AdMobInterstitial_OnAdClosed(object sender, System.EventArgs e)
        {
            Debugger.Log("[Eng] Interstitial Ad is closed");
            onAdClosed?.Invoke();
            // Each ad object is shown only once, so a new one is loaded into its slot once it
            // closes.
            PrecacheInterstitialById(System.Array.IndexOf(InterstitialAds, sender));
        }

        /// <summary>
        /// The static events carry no arguments, so listeners cannot tell which slot raised them.
        /// </summary>
        public delegate void OnAdClosed();

        public static event OnAdClosed onAdClosed;

        public delegate void OnAdLoaded();

        public static event OnAdLoaded onAdLoaded;

        public delegate void OnAdFailedToLoad();

        public static event OnAdFailedToLoad onAdFailedToLoad;

        public delegate void OnAdOpening();

        public static event OnAdOpening onAdOpening;

        public delegate void OnAdFailedToShow();

        public static event OnAdFailedToShow onAdLeavingApplication;
    }
}
