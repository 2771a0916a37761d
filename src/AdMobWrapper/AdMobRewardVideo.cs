/*
 * Loads and shows a single rewarded video ad from the first configured ID, kept in static fields.
 * SDK callbacks only set static flags and store the reward. Update on a scene instance of this
 * component turns each set flag into the matching public event and clears it, so listeners are
 * called from Update. When the ad closes, the handlers are detached and a new ad is loaded;
 * PrecacheRewardVideo must run before showing, since it also caches whether ads are enabled.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace AdMobWrapper
{
    public class AdMobRewardVideo : MonoBehaviour
    {
        public static RewardedAd rewardedAd;
        public static RewardBasedVideoAd rewardBasedVideoAd = null;

        /// <summary>
        /// One flag per event, so several events of the same kind between two frames raise the
        /// public event only once.
        /// </summary>
        private static bool Rewarded;
        private static bool Closed;
        private static bool Loaded;
        private static bool FailedToLoad;
        private static bool Opening;
        private static bool FailedToShow;

        /// <summary>
        /// Copied from the settings in PrecacheRewardVideo and false until then, which keeps
        /// ShowRewardVideo and Update idle before loading or when ads are disabled.
        /// </summary>
        private static bool adMobEnabled;

        /// <summary>
        /// Hold the latest reward until Update passes it to onAdRewarded; a second reward in the
        /// same frame overwrites the first.
        /// </summary>
        private static string rewardType;
        private static double rewardAmount;

        public static void PrecacheRewardVideo()
        {
            adMobEnabled = AdMobWrapperClass.adMobData.Enabled;
            Debugger.Log("Precache Reward Video");
            // Always uses index 0 of the reward video IDs.
            rewardedAd = new RewardedAd(AdMobWrapperClass.GetAdId(AdType.RewardVideo, 0));
            SubscribeToEvents();
            rewardedAd.LoadAd(AdMobWrapperClass.CreateAdRequest());
        }

        public static void SubscribeToEvents()
        {
            if (adMobEnabled)
            {
                rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
                rewardedAd.OnAdClosed += HandleRewardedAdClosed;

                rewardedAd.OnAdLoaded += HandleRewardedAdLoaded;
                rewardedAd.OnAdFailedToLoad += HandleRewardedAdFailedToLoad;
                rewardedAd.OnAdOpening += HandleRewardedAdOpening;
                rewardedAd.OnAdFailedToShow += HandleRewardedAdFailedToShow;
            }
        }

        public static void UnSubscribeToEvents()
        {
            if (adMobEnabled)
            {
                rewardedAd.OnUserEarnedReward -= HandleUserEarnedReward;
                rewardedAd.OnAdClosed -= HandleRewardedAdClosed;

                rewardedAd.OnAdLoaded -= HandleRewardedAdLoaded;
                rewardedAd.OnAdFailedToLoad -= HandleRewardedAdFailedToLoad;
                rewardedAd.OnAdOpening -= HandleRewardedAdOpening;
                rewardedAd.OnAdFailedToShow -= HandleRewardedAdFailedToShow;
            }
        }

        public static void HandleRewardedAdLoaded(object sender, System.EventArgs args)
        {
            Debugger.Log("HandleRewardedAdLoaded event received");
            Loaded = true;
        }

        public static void HandleRewardedAdFailedToLoad(object sender, AdErrorEventArgs args)
        {
            Debugger.Log(
                "HandleRewardedAdFailedToLoad event received with message: " + args.Message);
            FailedToLoad = true;
        }

        public static void HandleRewardedAdOpening(object sender, System.EventArgs args)
        {
            Debugger.Log("HandleRewardedAdOpening event received");
            Opening = true;
        }

        public static void HandleRewardedAdFailedToShow(object sender, AdErrorEventArgs args)
        {
            Debugger.Log("HandleRewardedAdFailedToShow event received with message: " + args.Message);
            FailedToShow = true;
        }

        public static void HandleRewardedAdClosed(object sender, System.EventArgs args)
        {
            Debugger.Log("HandleRewardedAdClosed event received");
            // Set before the replacement is requested, so Update raises onAdClosed while the new
            // ad is still loading.
            Closed = true;
            // Detaching first keeps the closed ad's handlers from firing along with the new ad's,
            // since PrecacheRewardVideo replaces rewardedAd and subscribes again.
            UnSubscribeToEvents();
            PrecacheRewardVideo();
        }

        public static void HandleUserEarnedReward(object sender, Reward args)
        {
            rewardType = args.Type;
            rewardAmount = args.Amount;
            Debugger.Log("HandleRewardedAdRewarded event received for "
                               + rewardAmount.ToString() + " " + rewardType);
            Rewarded = true;
        }

        public static bool IsVideoLoaded()
        {
            return rewardedAd.IsLoaded();
        }

        /// <summary>
        /// Does nothing when the video is not loaded; callers can check IsVideoLoaded first.
        /// </summary>
        public static void ShowRewardVideo()
        {
            if (adMobEnabled)
            {
                if (rewardedAd.IsLoaded())
                {
                    rewardedAd.Show();
                }
            }
        }

        void Update()
        {
            if (adMobEnabled)
            {
                if (FailedToLoad)
                {
                    onAdFailedToLoad?.Invoke();
                    FailedToLoad = false;
                }

                if (Loaded)
                {
                    onAdLoaded?.Invoke();
                    Loaded = false;
                }

                // Rewarded is checked before Closed, so when both arrive in one frame listeners
                // get the reward before the close.
                if (Rewarded)
                {
                    onAdRewarded?.Invoke(rewardType, rewardAmount);
                    Rewarded = false;
                }

                if (Closed)
                {
                    onAdClosed?.Invoke();
                    Closed = false;
                }

                if (Opening)
                {
                    onAdOpening?.Invoke();
                    Opening = false;
                }

                if (FailedToShow)
                {
                    onAdFailedToShow?.Invoke();
                    FailedToShow = false;
                }
            }
        }

        /// <summary>
        /// Receives the reward type and amount stored by HandleUserEarnedReward.
        /// </summary>
        public delegate void OnAdRewarded(string type, double amount);

        public static event OnAdRewarded onAdRewarded;

        public delegate void OnAdClosed();

        public static event OnAdClosed onAdClosed;

        public delegate void OnAdLoaded();

        public static event OnAdLoaded onAdLoaded;

        public delegate void OnAdFailedToLoad();

        public static event OnAdFailedToLoad onAdFailedToLoad;

        public delegate void OnAdOpening();

        public static event OnAdOpening onAdOpening;

        public delegate void OnAdFailedToShow();

        public static event OnAdFailedToShow onAdFailedToShow;
    }
}
