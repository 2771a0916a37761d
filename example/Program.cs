// Does what Unity and one scene would do: creates the objects, sets their fields as the scene
// would, then sends them Unity's messages.
using System;
using AdMobWrapper;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

var adMob = new GameObject("AdMob");
adMob.AddComponent<AdMobPreload>();
adMob.AddComponent<AdMobRewardVideo>();
// Awake reaches every component on the object that declares one, here the preload and the reward
// video script, in the order they were added.
adMob.SendMessage("Awake");
adMob.SendMessage("Update");

var bannerObject = new GameObject("Banner");
var banner = bannerObject.AddComponent<AdMobBanner>();
banner.Size = BannerSize.SmartBanner;
banner.adPosition = AdPosition.Top;
// OnEnable then OnDisable: the banner is requested and shown, then hidden and destroyed, as a
// scene would do when the object is switched on and off.
bannerObject.SendMessage("OnEnable");
bannerObject.SendMessage("OnDisable");

var interstitialObject = new GameObject("Interstitial");
var interstitial = interstitialObject.AddComponent<AdMobInterstitial>();
interstitial.frequency = ShowFrequency.SpecifiedIntervals;
interstitial.interval = 2;
for (var i = 0; i < 3; i++)
{
    interstitialObject.SendMessage("OnEnable");
}
// interstitialNumber keeps its default, Interstitial0, so this reads slot 0's counter after the
// three enables.
Console.WriteLine("Interstitial show count: " + AdMobInterstitial.InterstitialShowCounter[(int) interstitial.interstitialNumber]);

AdMobRewardVideo.onAdRewarded += (type, amount) => Console.WriteLine("Rewarded: " + amount + " " + type);
Console.WriteLine("Reward video loaded: " + AdMobRewardVideo.IsVideoLoaded());
AdMobRewardVideo.ShowRewardVideo();
// The reward is handed to the listener above on this Update, not inside ShowRewardVideo.
adMob.SendMessage("Update");

var splashObject = new GameObject("Splash");
var image = splashObject.AddComponent<Image>();
var splash = splashObject.AddComponent<LocalisedSplash>();
splash.SplashENG = new Sprite { name = "SplashENG" };
splash.SplashRU = new Sprite { name = "SplashRU" };
// Start picks SplashRU when the system language is Russian and SplashENG otherwise.
splashObject.SendMessage("Start");
Console.WriteLine("Splash: " + image.sprite.name);

var progressObject = new GameObject("Progress");
progressObject.AddComponent<GetProgress>();
progressObject.SendMessage("Start");
Console.WriteLine("OpenedLevel " + PlayerPrefs.GetInt("OpenedLevel") + ", OpenLevel " + PlayerPrefs.GetInt("OpenLevel"));
