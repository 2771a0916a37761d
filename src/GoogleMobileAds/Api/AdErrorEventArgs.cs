/*
 * Carries the error message for rewarded ad load and show failures.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
