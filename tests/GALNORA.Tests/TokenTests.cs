/*
 * Checks OTP generation from a saved token: codes in counter order across a restart, the alert
 * once the token is gone, and what the logo taps print.
 */
using Xamarin.Forms;
using GALNORA.Objects;
using Xunit;

namespace GALNORA.Tests
{
    public class TokenTests : AppTest
    {
        [Fact]
        public void GenerateShowsTheRfc4226CodesInOrderAcrossARestart()
        {
            SaveToken(RfcSecret);
            StartApp();
            Assert.IsType<MasterDetailPage>(MainPage);

            // The saved counter of -1 moves to 0 with the first code. The restart reads it back,
            // so the next press gives the counter-1 code.
            Do("Button GENERATE");
            Assert.Contains("755 224", Platform.Render());
            Assert.Equal(0, Settings.ReadToken().Counter);

            StartApp();
            Do("Button GENERATE");
            Assert.Contains("287 082", Platform.Render());
        }

        [Fact]
        public void GenerateWithoutATokenGivesTheAlertAndNoCode()
        {
            SaveToken(RfcSecret);
            StartApp();
            Do("Button GENERATE");
            // The token is removed while the app runs, so the next press fails and clears the
            // earlier code.
            Settings.Save(null);

            Assert.Contains("ALERT OTP Generation: User does not have a valid token to generate OTPs", Do("Button GENERATE"));
            Assert.DoesNotContain("755 224", Platform.Render());
        }

        [Fact]
        public void TapsShowTheContactAlertAndOpenTheCompanySite()
        {
            SaveToken(RfcSecret);
            StartApp();

            Assert.Contains("ALERT " + ConfigurationProvider.ClientName + ": " + ConfigurationProvider.ClientContactMessage, Do("Image logoTag.png"));
            Assert.Contains("OPEN https://www.company.example/", Do("Image isLogo.png"));
        }
    }
}
