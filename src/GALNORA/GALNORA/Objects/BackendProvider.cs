/*
 * Requests an OTP seed from a backend over HTTP, using credentials and an address obtained once
 * through DependencyService in the constructor. RequestSeed does not let exceptions escape: it
 * wraps either the deserialised SeedResponse or the error message in an Operation.
 */
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNORA.Objects
{
    public class BackendProvider
    {
        private IBackendCredentialsProvider _backendCredentialsProvider = null;

        public BackendProvider()
        {
            _backendCredentialsProvider = DependencyService.Get<IBackendCredentialsProvider>();
        }

        public async Task<Operation> RequestSeed(string countryCodedCellNumber)
        {
            Operation result = new Operation("OTP Seed Request");

            try
            {
                // Send request to backend service here or forward to do so
                HttpClient client = new HttpClient();
                // The Basic authentication header value is the Base64 of the ASCII bytes of
                // "username:password".
                byte[] authenticationBytes = Encoding.ASCII.GetBytes(_backendCredentialsProvider.Username + ":" + _backendCredentialsProvider.Password);
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(authenticationBytes));
                client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                // The cell number is appended to the query string exactly as given, and the POST
                // body is empty.
                HttpResponseMessage response = await client.PostAsync(_backendCredentialsProvider.SeedAddress + "?f=pjson&registrationID=" + countryCodedCellNumber, new StringContent(string.Empty, Encoding.UTF8));
                // A non-2xx status throws here and ends up as a failing Operation through the
                // catch below.
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();

                // Deserialise response accordingly
                SeedResponse seedResponse = JsonConvert.DeserializeObject<SeedResponse>(responseBody);
                result.CreateSuccessfulResult(seedResponse);
            }
            catch (Exception e)
            {
                // Network, HTTP status and JSON errors all become the failing result's message
                // text.
                result.CreateFailingResult("Seed Request failed. More details: " + e.Message);
            }

            return result;
        }
    }
}
