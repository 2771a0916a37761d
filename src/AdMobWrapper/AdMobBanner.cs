/*
 * Shows one AdMob banner for as long as the component is enabled. OnEnable maps the inspector Size
 * to an SDK AdSize, looks up the unit ID for bannerNumber through AdMobWrapperClass, creates a
 * BannerView at adPosition, attaches logging handlers and then loads and shows it. OnDisable
 * detaches the handlers and destroys the view, so each enable builds a fresh banner. Both steps
 * run only when the shared settings have Enabled set, so AdMobWrapperClass.LoadDataFromFile must
 * already have loaded them.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace AdMobWrapper
{
    public class AdMobBanner : MonoBehaviour
    {
        /// <summary>
        /// Cast to int and used as the index into the configured banner ID array, so outside test
        /// mode its value must be below that array's length.
        /// </summary>
        public AdMobBannerEnum bannerNumber;

        private BannerView bannerView;

        public AdPosition adPosition = AdPosition.Bottom;

        public BannerSize Size;

        public bool CustomPositionOn;
        public Vector2 CustomPosition = new Vector2(0f, 0f);

        private void OnEnable()
        {
            if (AdMobWrapperClass.adMobData.Enabled)
                ShowBanner();
        }

        private void ShowBanner()
        {
            // Starts at Banner so a Size value with no case still yields a standard banner.
            var size = AdSize.Banner;
            switch (Size)
            {
                case BannerSize.Banner:
                    size = AdSize.Banner;
                    break;
                case BannerSize.MediumRectangle:
                    size = AdSize.MediumRectangle;
                    break;
                case BannerSize.IABBanner:
                    size = AdSize.IABBanner;
                    break;
                case BannerSize.Leaderboard:
                    size = AdSize.Leaderboard;
                    break;
                case BannerSize.SmartBanner:
                    size = AdSize.SmartBanner;
                    break;
            }


            var bannerId = AdMobWrapperClass.GetAdId(AdType.Banner, (int) bannerNumber);
            bannerView = new BannerView(bannerId, size, adPosition);
            // Handlers are attached before LoadAd so the load result reaches them.
            CreateEvents();
            bannerView.LoadAd(AdMobWrapperClass.CreateAdRequest());
            bannerView.Show();
        }

        private void CreateEvents()
        {
            bannerView.OnAdLoaded += HandleOnAdLoaded;
            bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            bannerView.OnAdOpening += HandleOnAdOpened;
            bannerView.OnAdClosed += HandleOnAdClosed;
            bannerView.OnAdLeavingApplication += HandleOnAdLeavingApplication;
        }

        private void RemoveEvents()
        {
            bannerView.OnAdLoaded -= HandleOnAdLoaded;
            bannerView.OnAdFailedToLoad -= HandleOnAdFailedToLoad;
            bannerView.OnAdOpening -= HandleOnAdOpened;
            bannerView.OnAdClosed -= HandleOnAdClosed;
            bannerView.OnAdLeavingApplication -= HandleOnAdLeavingApplication;
            // Destroying here means a view that has lost its handlers is never reused; OnEnable
            // always creates a new one.
            DestroyBanner();
        }

        public void HandleOnAdLoaded(object sender, System.EventArgs args)
        {
            Debugger.Log("HandleBannerAdLoaded event received");
        }

        public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debugger.Log("HandleBannerFailedToReceiveAd event received with message: " + args.Message);
        }

        public void HandleOnAdOpened(object sender, System.EventArgs args)
        {
            Debugger.Log("HandleBannerAdOpened event received");
        }

        public void HandleOnAdClosed(object sender, System.EventArgs args)
        {
            Debugger.Log("HandleBannerAdClosed event received");
        }

        public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
        {
            Debugger.Log("HandleBannerAdLeavingApplication event received");
        }

        private void OnDisable()
        {
            // Matches the check in OnEnable, since bannerView is only created when Enabled is set.
            if (AdMobWrapperClass.adMobData.Enabled)
            {
                if (enabled)
                    bannerView.Hide();
                RemoveEvents();
            }
        }

        public void DestroyBanner()
        {
            bannerView.Destroy();
        }
    }
}
