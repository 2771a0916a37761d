/*
 * Checks the progress script's first-launch keys and the splash's choice of sprite by system
 * language, using the in-memory PlayerPrefs and a UI culture set for the length of each start.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ScreenTests
    {
        [Fact]
        public void FirstLaunchOpensLevelZeroOnce()
        {
            var progress = new GameObject("Progress");
            progress.AddComponent<GetProgress>();
            // On empty prefs Start creates both keys at 0.
            progress.SendMessage("Start");
            Assert.True(PlayerPrefs.HasKey("OpenedLevel") && PlayerPrefs.HasKey("OpenLevel"));
            Assert.Equal(0, PlayerPrefs.GetInt("OpenedLevel"));
            Assert.Equal(0, PlayerPrefs.GetInt("OpenLevel"));

            PlayerPrefs.SetInt("OpenedLevel", 7);
            PlayerPrefs.SetInt("OpenLevel", 5);
            // With both keys present Start changes neither.
            progress.SendMessage("Start");
            Assert.Equal(7, PlayerPrefs.GetInt("OpenedLevel"));
            Assert.Equal(5, PlayerPrefs.GetInt("OpenLevel"));

            // A level saved before OpenedLevel existed is kept.
            PlayerPrefs.DeleteKey("OpenedLevel");
            PlayerPrefs.SetInt("OpenLevel", 4);
            // With OpenedLevel gone Start copies OpenLevel into it, so both read 4.
            progress.SendMessage("Start");
            Assert.Equal(4, PlayerPrefs.GetInt("OpenedLevel"));
            Assert.Equal(4, PlayerPrefs.GetInt("OpenLevel"));
        }

        [Theory]
        [InlineData("ru-RU", "SplashRU")]
        [InlineData("en-US", "SplashENG")]
        [InlineData("de-DE", "SplashENG")]
        public void SplashFollowsTheSystemLanguage(string culture, string shown)
        {
            var splashObject = new GameObject("Splash");
            var image = splashObject.AddComponent<Image>();
            var splash = splashObject.AddComponent<LocalisedSplash>();
            splash.SplashENG = new Sprite { name = "SplashENG" };
            splash.SplashRU = new Sprite { name = "SplashRU" };
            var previous = CultureInfo.CurrentUICulture;
            // The engine stub takes the first word of the culture's English name: "Russian"
            // matches, while "German" does not and becomes Unknown, which shows the English
            // splash.
            CultureInfo.CurrentUICulture = new CultureInfo(culture);
            try
            {
                splashObject.SendMessage("Start");
            }
            finally
            {
                // Restored in finally, so later tests see the culture they started with.
                CultureInfo.CurrentUICulture = previous;
            }
            Assert.Equal(shown, image.sprite.name);
        }
    }
}
