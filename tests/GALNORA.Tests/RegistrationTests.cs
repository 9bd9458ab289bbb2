/*
 * Drives registration and activation on the console against the SeedServer fixture. The fixture is
 * started once for the class and set as the app's seed address. One test swaps in a failing
 * backend of its own and restores the address afterwards. No token is saved, so each start opens
 * the registration page.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using GALNORA.Objects;
using Xunit;

namespace GALNORA.Tests
{
    public class RegistrationTests : AppTest, IClassFixture<SeedServerFixture>
    {
        [Fact]
        public void StartWithoutTokenShowsRegistrationAndRefusesAnEmptyNumber()
        {
            StartApp();
            Assert.IsType<SplashRegistrationPage>(MainPage);
            Assert.DoesNotContain("INVALID CELLNUMBER ENTERED", Platform.Render());

            Do("Button REGISTER");

            Assert.IsType<SplashRegistrationPage>(MainPage);
            Assert.Contains("INVALID CELLNUMBER ENTERED", Platform.Render());
        }

        [Fact]
        public void RegisterLeadsToActivationOnlyForAProvisionedNumber()
        {
            StartApp();
            Do("Picker Country", "United Kingdom");
            Do("Entry Cellphone Number", "0770-090-0999");
            // The dashes are dropped from the number as typed. This number is not among the sample
            // registrations, so the server's refusal shows as the unprovisioned alert.
            Assert.Contains("Entry Cellphone Number: 07700900999", Platform.Render());
            Assert.Contains("ALERT OTP Seed Request: Your token has not been provisioned yet.", Do("Button REGISTER"));
            Assert.IsType<SplashRegistrationPage>(MainPage);

            // The test expects this number to be provisioned, so registering moves on to the
            // activation page.
            Do("Entry Cellphone Number", "07700900123");
            Do("Button REGISTER");
            Assert.Contains(ConfigurationProvider.ActivationCodePageSubHeading, Platform.Render());
        }

        [Fact]
        public async Task RegisterSendsTheChosenDiallingCodeAndRefusesABackendError()
        {
            // The fixture's address is kept so the finally block can put it back for the class's
            // other tests, since the variable is process-wide.
            string seedAddress = Environment.GetEnvironmentVariable("GALNORA_SEED_ADDRESS");
            string address = SeedServerFixture.LoopbackAddress("/failing/");
            using (HttpListener backend = new HttpListener())
            {
                backend.Prefixes.Add(address);
                backend.Start();
                // Answers the one expected request with a 500 and yields the registrationID it was
                // sent.
                Task<string> registrationID = Task.Run(() =>
                {
                    HttpListenerContext context = backend.GetContext();
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                    return context.Request.QueryString["registrationID"];
                });
                Environment.SetEnvironmentVariable("GALNORA_SEED_ADDRESS", address);
                try
                {
                    StartApp();
                    Do("Picker Country", "Gambia");
                    Do("Entry Cellphone Number", "7012345");
                    // A server error gives the same alert as an unprovisioned number, and the app
                    // stays on registration.
                    Assert.Contains("ALERT OTP Seed Request: Your token has not been provisioned yet.", Do("Button REGISTER"));
                    Assert.IsType<SplashRegistrationPage>(MainPage);
                    // Gambia's dialling code 220 is put in front of the typed number to form the
                    // registration ID.
                    Assert.Equal("2207012345", await registrationID);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("GALNORA_SEED_ADDRESS", seedAddress);
                }
            }
        }

        [Fact]
        public void ActivateSavesTheTokenOnlyForTheRightCode()
        {
            StartApp();
            Do("Entry Cellphone Number", "0821234567");
            Do("Button REGISTER");
            Assert.Contains(ConfigurationProvider.ClientContactMessage, Do("Image logoTag.png"));

            Do("Button SUBMIT");
            Assert.Contains("INVALID ACTIVATION CODE HAS BEEN ENTERED", Platform.Render());

            Do("Entry Activation Code", "TOKEN2025");
            // A wrong activation code makes decryption fail, so the alert shows and no token is
            // stored.
            Assert.Contains("ALERT OTP Seed Setup: Seed could not be decrypted and stored", Do("Button SUBMIT"));
            Assert.Null(Settings.ReadToken());

            Do("Entry Activation Code", "TOKEN2026");
            // The right code decrypts the seed to RfcSecret, which is saved with counter -1, as
            // SaveToken does.
            Do("Button SUBMIT");
            Assert.IsType<MasterDetailPage>(MainPage);
            Assert.Equal(RfcSecret, Settings.ReadToken().SecretKey);
            Assert.Equal(-1, Settings.ReadToken().Counter);
        }
    }
}
