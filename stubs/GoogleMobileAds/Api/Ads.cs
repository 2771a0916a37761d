// A plain stand-in for the Google Mobile Ads SDK's ads: no network and no real ads. A non-empty
// ad unit id loads at once; each Show, Hide and Destroy writes one line through Debug.Log.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// What the stand-in's banner, interstitial and rewarded ad share; TError carries a failed
    /// load's message.
    /// </summary>
    public abstract class Ad<TError> where TError : EventArgs
    {
        private readonly string adUnitId;
        private readonly Func<string, TError> error;
        private bool loaded;

        protected Ad(string adUnitId, Func<string, TError> error)
        {
            this.adUnitId = adUnitId;
            this.error = error;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<TError> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            loaded = !string.IsNullOrEmpty(adUnitId);
            if (loaded)
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else
                OnAdFailedToLoad?.Invoke(this, error("No ad unit id was given"));
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Destroy()
        {
            Log("Destroy");
            loaded = false;
        }

        protected void Log(string action)
        {
            Debug.Log(this + ": " + action);
        }

        /// <summary>
        /// A full-screen ad is used once: it opens, does what it does on screen, and closes.
        /// </summary>
        protected void Open(Action onScreen)
        {
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            onScreen?.Invoke();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return GetType().Name + " " + adUnitId;
        }
    }

#pragma warning disable CS0067 // No user here taps an ad and leaves the application.
    public class BannerView : Ad<AdFailedToLoadEventArgs>
    {
        private readonly AdSize size;
        private readonly AdPosition position;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
            : base(adUnitId, message => new AdFailedToLoadEventArgs { Message = message })
        {
            this.size = size;
            this.position = position;
        }

        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void Show()
        {
            Log("Show");
        }

        public void Hide()
        {
            Log("Hide");
        }

        public override string ToString()
        {
            return base.ToString() + " " + size + " " + position;
        }
    }

    public class InterstitialAd : Ad<AdFailedToLoadEventArgs>
    {
        public InterstitialAd(string adUnitId)
            : base(adUnitId, message => new AdFailedToLoadEventArgs { Message = message })
        {
        }

        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void Show()
        {
            Log("Show");
            if (IsLoaded())
                Open(null);
        }
    }
#pragma warning restore CS0067

    public class RewardedAd : Ad<AdErrorEventArgs>
    {
        // The one reward that every shown rewarded ad gives.
        public const string RewardType = "coins";
        public const double RewardAmount = 10;

        public RewardedAd(string adUnitId)
            : base(adUnitId, message => new AdErrorEventArgs { Message = message })
        {
        }

        public event EventHandler<AdErrorEventArgs> OnAdFailedToShow;
        public event EventHandler<Reward> OnUserEarnedReward;

        public void Show()
        {
            Log("Show");
            if (IsLoaded())
                Open(() => OnUserEarnedReward?.Invoke(this, new Reward { Type = RewardType, Amount = RewardAmount }));
            else
                OnAdFailedToShow?.Invoke(this, new AdErrorEventArgs { Message = "The ad is not loaded" });
        }
    }
}
