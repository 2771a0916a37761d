/*
 * Drives the AdMob scripts as a scene would and checks them mostly by what they and the ad stubs
 * log, captured through Scene.Output. Scene resets the scripts' statics and swaps the settings
 * asset, and the tests share those statics, the console and the asset file, so each test sets up
 * the settings it needs itself. Enables stands for an interstitial object enabled again and again,
 * giving one shown-or-not flag per enable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using AdMobWrapper;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AdMobWrapperTests
    {
        [Fact]
        public void SavedSettingsReadBackTheSame()
        {
            var saved = new AdMobData
            {
                Enabled = false,
                TestMode = true,
                rating = "MA",
                childContent = true,
                debugMode = true,
                androidAppId = "app",
                AndroidBannersId = new[] { "banner-0", "banner-1" },
                AndroidInterstitialId = new[] { "interstitial-0" },
                AndroidRewardVideoId = new[] { "reward-0" }
            };
            // System.Text.Json leaves out public fields unless IncludeFields is set, so this makes
            // the comparison cover fields as well as properties.
            var options = new JsonSerializerOptions { IncludeFields = true };
            // The settings are written as the asset, read back through LoadSettings and compared
            // as JSON text; the shipped asset is put back afterwards.
            Scene.WithAsset(saved, () =>
                Assert.Equal(JsonSerializer.Serialize(saved, options), JsonSerializer.Serialize(Serializer.LoadSettings(), options)));
        }

        [Fact]
        public void StartLoadsTheShippedSettingsAndPrecachesTheAdsOnce()
        {
            // Cleared first so the check below proves the start switched debugging on from
            // debugMode.
            Debugger.debugging = false;
            GameObject adMob = null;
            var output = Scene.Output(() => adMob = Scene.Start());
            var data = AdMobWrapperClass.adMobData;
            Assert.True(data.Enabled && data.TestMode && data.debugMode && !data.childContent);
            Assert.Equal("G", data.rating);
            Assert.Equal("ca-app-pub-3940256099942544~3347511713", data.androidAppId);
            Assert.True(Debugger.debugging);
            // Printed while debugging is on; the disabled start below, with debugging off, prints
            // no rating.
            Assert.Contains("rating: G", output);
            Assert.Equal(data.AndroidInterstitialId.Length, AdMobInterstitial.InterstitialAds.Length);
            Assert.All(AdMobInterstitial.InterstitialAds, ad => Assert.True(ad.IsLoaded()));
            Assert.True(AdMobRewardVideo.IsVideoLoaded());

            var ads = AdMobInterstitial.InterstitialAds;
            // A second Awake on the same object, with DataLoaded still set, logs nothing and keeps
            // the same array, so the ads are precached once.
            Assert.Empty(Scene.Output(() => adMob.SendMessage("Awake")));
            Assert.Same(ads, AdMobInterstitial.InterstitialAds);

            // Start clears DataLoaded, the settings and the interstitial array, so this is a fresh
            // start with ads disabled: debugging stays off and no interstitials are built.
            output = Scene.Output(() => Scene.Start(new AdMobData { Enabled = false, rating = "G" }));
            Assert.False(Debugger.debugging);
            Assert.DoesNotContain("rating", output);
            Assert.Null(AdMobInterstitial.InterstitialAds);
        }

        [Fact]
        public void AdIdsAndRequestsFollowTheSettings()
        {
            var data = Scene.Live("interstitial-0");
            data.TestMode = true;
            data.childContent = true;
            data.rating = "PG";
            data.AndroidBannersId[1] = "banner-1";
            AdMobWrapperClass.adMobData = data;
            // In test mode every ad type gives its fixed test id whatever the index, even 5
            // against a one-element list, and the app id is empty.
            Assert.Equal(AdMobFakeIds.AndroidBannerId, AdMobWrapperClass.GetAdId(AdType.Banner, 1));
            Assert.Equal(AdMobFakeIds.AndroidInterstitialId, AdMobWrapperClass.GetAdId(AdType.Interstitial, 5));
            Assert.Equal(AdMobFakeIds.AndroidRewardVideoId, AdMobWrapperClass.GetAdId(AdType.RewardVideo, 0));
            Assert.Equal("", AdMobWrapperClass.GetAdId(AdType.appId, 0));

            // adMobData holds this same object, so turning test mode off here changes what GetAdId
            // returns.
            data.TestMode = false;
            Assert.Equal("banner-1", AdMobWrapperClass.GetAdId(AdType.Banner, 1));
            Assert.Equal("interstitial-0", AdMobWrapperClass.GetAdId(AdType.Interstitial, 0));
            Assert.Equal("reward-0", AdMobWrapperClass.GetAdId(AdType.RewardVideo, 0));
            Assert.Equal("app", AdMobWrapperClass.GetAdId(AdType.appId, 0));

            // The request carries the keyword "game", childContent as the child-directed tag and
            // the rating under max_ad_content_rating.
            var request = AdMobWrapperClass.CreateAdRequest();
            Assert.Contains("game", request.Keywords);
            Assert.Equal(true, request.TagForChildDirectedTreatment);
            Assert.Equal("PG", request.Extras["max_ad_content_rating"]);
        }

        [Fact]
        public void BannerShowsOnEnableAndGoesOnDisable()
        {
            Scene.Start(Scene.Live("interstitial-0"));
            var bannerObject = new GameObject("Banner");
            var banner = bannerObject.AddComponent<AdMobBanner>();
            // adPosition is left at its default, which the log below shows as Bottom; Leaderboard
            // prints as 728x90.
            banner.Size = BannerSize.Leaderboard;

            var output = Scene.Output(() => bannerObject.SendMessage("OnEnable"));
            Assert.Contains("HandleBannerAdLoaded event received", output);
            Assert.Contains("BannerView banner-0 728x90 Bottom: Show", output);
            output = Scene.Output(() => bannerObject.SendMessage("OnDisable"));
            Assert.Contains("BannerView banner-0 728x90 Bottom: Hide", output);
            Assert.Contains("BannerView banner-0 728x90 Bottom: Destroy", output);

            // Live gives the second banner an empty id, so the stub's load fails and the banner
            // logs the stub's message.
            banner.bannerNumber = AdMobBannerEnum.Banner1;
            output = Scene.Output(() => bannerObject.SendMessage("OnEnable"));
            Assert.Contains("HandleBannerFailedToReceiveAd event received with message: No ad unit id was given", output);

            AdMobWrapperClass.adMobData.Enabled = false;
            Assert.Empty(Scene.Output(() =>
            {
                bannerObject.SendMessage("OnDisable");
                bannerObject.SendMessage("OnEnable");
            }));
        }

        [Fact]
        public void InterstitialsFollowTheirShowRules()
        {
            Scene.Start(Scene.Live("interstitial-0", "interstitial-1", "interstitial-2"));
            var shownAd = AdMobInterstitial.InterstitialAds[0];
            // Always shows on each enable, and the shown ad is replaced by a fresh, loaded one in
            // slot 0.
            Assert.Equal(new[] { true, true }, Enables(ShowFrequency.Always, AdMobInterstitialEnum.Interstitial0, 0, 2));
            Assert.NotSame(shownAd, AdMobInterstitial.InterstitialAds[0]);
            Assert.True(AdMobInterstitial.InterstitialAds[0].IsLoaded());
            Assert.Equal(new[] { true, false, false }, Enables(ShowFrequency.SingleTime, AdMobInterstitialEnum.Interstitial1, 0, 3));
            // Interval 3 over five enables shows on the first and fourth, while the slot's counter
            // counts all five.
            Assert.Equal(new[] { true, false, false, true, false },
                Enables(ShowFrequency.SpecifiedIntervals, AdMobInterstitialEnum.Interstitial2, 3, 5));
            Assert.Equal(5, AdMobInterstitial.InterstitialShowCounter[2]);
            // ShowById shows slot 1 directly, though SingleTime let that slot's object show only
            // once.
            Assert.Contains("Interstitial Ad is opening", Scene.Output(() => AdMobInterstitial.ShowById(1)));

            var failures = 0;
            AdMobInterstitial.OnAdFailedToLoad failed = () => failures++;
            AdMobInterstitial.onAdFailedToLoad += failed;
            // Slot 1's empty id fails to load, raising onAdFailedToLoad once, and no ad is
            // destroyed on the way.
            var output = Scene.Output(() => Scene.Start(Scene.Live("interstitial-0", "")));
            AdMobInterstitial.onAdFailedToLoad -= failed;
            Assert.Equal(1, failures);
            Assert.DoesNotContain("Destroy", output);
            Assert.Equal(new[] { true }, Enables(ShowFrequency.Always, AdMobInterstitialEnum.Interstitial0, 0, 1));
            // The failed slot loads again when it is next asked to show, e.g. once the network is back.
            AdMobWrapperClass.adMobData.AndroidInterstitialId[1] = "interstitial-1";
            // The first enable finds slot 1 not loaded and only loads it; the second shows it.
            Assert.Equal(new[] { false, true }, Enables(ShowFrequency.Always, AdMobInterstitialEnum.Interstitial1, 0, 2));
        }

        /// <summary>
        /// Enables an interstitial object that many times; for each, whether an ad was shown.
        /// </summary>
        private static bool[] Enables(ShowFrequency frequency, AdMobInterstitialEnum slot, int interval, int times)
        {
            var interstitialObject = new GameObject("Interstitial");
            var interstitial = interstitialObject.AddComponent<AdMobInterstitial>();
            interstitial.frequency = frequency;
            interstitial.interstitialNumber = slot;
            interstitial.interval = interval;
            // Each enable's output is captured on its own, so each flag belongs to exactly one
            // enable.
            return Enumerable.Range(0, times)
                .Select(_ => Scene.Output(() => interstitialObject.SendMessage("OnEnable")).Contains("Interstitial Ad is opening"))
                .ToArray();
        }

        [Fact]
        public void RewardReachesListenersOnUpdateBeforeTheClose()
        {
            var adMob = Scene.Start(Scene.Live("interstitial-0"));
            // Update runs once before the listeners are added, so only what the show below causes
            // can reach them.
            adMob.SendMessage("Update");
            var events = new List<string>();
            AdMobRewardVideo.OnAdRewarded rewarded = (type, amount) => events.Add(type + " " + amount);
            AdMobRewardVideo.OnAdClosed closed = () => events.Add("closed");
            AdMobRewardVideo.onAdRewarded += rewarded;
            AdMobRewardVideo.onAdClosed += closed;
            var shownAd = AdMobRewardVideo.rewardedAd;

            AdMobRewardVideo.ShowRewardVideo();
            // The stub raises the reward and the close during the show, yet the listeners hear
            // nothing until the next Update.
            Assert.Empty(events);
            adMob.SendMessage("Update");
            AdMobRewardVideo.onAdRewarded -= rewarded;
            AdMobRewardVideo.onAdClosed -= closed;
            // Reward first, then close, with the stub's fixed type and amount.
            Assert.Equal(new[] { RewardedAd.RewardType + " " + RewardedAd.RewardAmount, "closed" }, events);
            // After the close a new rewarded ad stands in the field, already loaded.
            Assert.NotSame(shownAd, AdMobRewardVideo.rewardedAd);
            Assert.True(AdMobRewardVideo.IsVideoLoaded());
        }
    }
}
