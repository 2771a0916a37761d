// A plain stand-in for the Google Mobile Ads SDK: no network and no real ads. Its values and
// requests only hold what the scripts give them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// This stub only logs the app id, unlike the SDK's Initialize, which starts the ads engine
        /// for that app.
        /// </summary>
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds initialized for app " + appId);
        }
    }

    public class AdRequest
    {
        public HashSet<string> Keywords { get; } = new HashSet<string>();
        public bool? TagForChildDirectedTreatment { get; private set; }
        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();

        public class Builder
        {
            private readonly AdRequest request = new AdRequest();

            public Builder AddKeyword(string keyword)
            {
                request.Keywords.Add(keyword);
                return this;
            }

            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                request.TagForChildDirectedTreatment = tagForChildDirectedTreatment;
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                request.Extras[key] = value;
                return this;
            }

            public AdRequest Build()
            {
                return request;
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public static readonly AdSize IABBanner = new AdSize(468, 60);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);
        // 0 by 0: a smart banner takes the screen's width and a height that suits it.
        public static readonly AdSize SmartBanner = new AdSize(0, 0);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        public override string ToString()
        {
            return Width + "x" + Height;
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public enum AdapterState
    {
        NotReady,
        Ready
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>
    /// An empty class in this stub, unlike the SDK's RewardBasedVideoAd, which has its own
    /// Instance, loading, showing and reward events.
    /// </summary>
    public class RewardBasedVideoAd
    {
    }
}
