/*
 * Drives the preferences panel and PIN login through the console. A token is saved first so the
 * app starts past registration; the tests then set, check and use the PIN, and restart the app to
 * see which page a start opens.
 */
using Xamarin.Forms;
using GALNORA.Objects;
using Xunit;

namespace GALNORA.Tests
{
    public class PreferencesTests : AppTest
    {
        [Fact]
        public void PinIsSavedOnlyWhenGivenAndConfirmedThenAskedForAtTheNextStart()
        {
            SaveToken(RfcSecret);
            StartApp();
            MasterDetailPage home = (MasterDetailPage)MainPage;
            Assert.DoesNotContain(ConfigurationProvider.RequiresPinSwitchText, Platform.Render());

            Do("Image cog.png");
            Assert.True(home.IsPresented);
            Do("Switch");
            // Turning the switch on and pressing OK with both PIN fields empty gives the
            // missing-PIN message.
            Assert.Contains(ConfigurationProvider.PreferencesPinMissingMessage, Do("Button OK"));

            Do("Entry PIN", "12ab345");
            Do("Entry Confirm PIN", "1235");
            // Only four masked characters of 12ab345 are kept, and they differ from 1235, so the
            // menu stays open.
            Assert.Contains("Entry PIN: ****\n", Platform.Render());
            Assert.Contains(ConfigurationProvider.PreferencesPinMismatchMessage, Do("Button OK"));
            Assert.True(home.IsPresented);

            Do("Entry Confirm PIN", "1234");
            // Confirm 1234 matches what the PIN entry kept, so 1234 is saved and the menu closes.
            Assert.Contains(ConfigurationProvider.PreferencesSuccessfulSaveMessage, Do("Button OK"));
            Assert.False(home.IsPresented);
            Assert.Equal("1234", Settings.ReadPin());

            // With keep-me-signed-in now off, a fresh start opens the PIN login page instead of
            // home.
            StartApp();
            Assert.IsType<SplashLogin>(MainPage);
        }

        [Fact]
        public void LogInOpensHomeOnlyWithTheSavedPin()
        {
            SaveToken(RfcSecret);
            Settings.SavePreferences(false, "1234");

            StartApp();
            Do("Button SAVE");
            Assert.Contains("INVALID PIN HAS BEEN ENTERED", Platform.Render());

            StartApp();
            Do("Entry PIN", "4321");
            Do("Button SAVE");
            Assert.IsType<SplashLogin>(MainPage);
            Assert.Contains("INVALID PIN HAS BEEN ENTERED", Platform.Render());

            Do("Entry PIN", "1234");
            Do("Button SAVE");
            Assert.IsType<MasterDetailPage>(MainPage);
        }

        [Fact]
        public void KeepMeSignedInStartGoesStraightToHome()
        {
            SaveToken(RfcSecret);
            Settings.SavePreferences(false, "1234");
            StartApp();
            Do("Entry PIN", "1234");
            Do("Button SAVE");

            Do("Image cog.png");
            // Pressing OK with the switch left as the panel shows it saves keep-me-signed-in, so
            // the restart skips the PIN page.
            Assert.Contains(ConfigurationProvider.PreferencesSuccessfulSaveMessage, Do("Button OK"));

            StartApp();
            Assert.IsType<MasterDetailPage>(MainPage);
        }
    }
}
