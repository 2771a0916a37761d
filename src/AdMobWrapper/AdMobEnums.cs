namespace AdMobWrapper
{
    public enum AdType
    {
        Banner,
        Interstitial,
        RewardVideo,
        appId
    }

    public enum BannerSize
    {
        Banner,
        MediumRectangle,
        IABBanner,
        Leaderboard,
        SmartBanner
    }

    public enum ShowFrequency
    {
        Always,
        SingleTime,
        SpecifiedIntervals
    }

    /// <summary>
    /// Each value is an index into AndroidBannersId.
    /// </summary>
    public enum AdMobBannerEnum
    {
        Banner0,
        Banner1,
        Banner2
    }

    /// <summary>
    /// Each value is an index into AndroidInterstitialId.
    /// </summary>
    public enum AdMobInterstitialEnum
    {
        Interstitial0,
        Interstitial1,
        Interstitial2
    }
}
