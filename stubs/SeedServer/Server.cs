// Stand-in for GALNORA's OTP backend, which cannot be had here. It answers a seed request with the registration's
// Base32 HOTP seed, encrypted for real with its activation code: Base64(IV + AES-256-CBC/PKCS7(UTF-8 seed)),
// key SHA-256(UTF-8 activation code), a new random IV each time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace SeedServer
{
    public class Registration
    {
        public string RegistrationID { get; set; }
        public string Seed { get; set; }
        public string ActivationCode { get; set; }
    }

    public class RegistrationsFile
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public List<Registration> Registrations { get; set; }
    }

    public class Server : IDisposable
    {
        private readonly RegistrationsFile _registrations;
        private readonly HttpListener _listener = new HttpListener();

        public Server(string registrationsFile, string prefix)
        {
            _registrations = JsonSerializer.Deserialize<RegistrationsFile>(File.ReadAllText(registrationsFile));
            _listener.Prefixes.Add(prefix);
            _listener.Start();
        }

        /// <summary>
        /// Answers requests one at a time until disposed
        /// </summary>
        public void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Request not answered: " + e.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string registrationID = context.Request.QueryString["registrationID"];
            string credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(_registrations.Username + ":" + _registrations.Password));
            Registration registration = _registrations.Registrations.FirstOrDefault(r => r.RegistrationID == registrationID);

            if (context.Request.Headers["Authorization"] != "Basic " + credentials)
                Reply(context, 401, "text/plain", "Unauthorised: wrong username or password");
            else if (registration == null)
                Reply(context, 404, "text/plain", "Registration " + registrationID + " has not been provisioned");
            else
                Reply(context, 200, "application/json", JsonSerializer.Serialize(new { EncryptedSeed = Encrypt(registration.Seed, registration.ActivationCode) }));
        }

        public static string Encrypt(string seed, string activationCode)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(activationCode));
                byte[] iv = RandomNumberGenerator.GetBytes(16);
                byte[] encrypted = aes.EncryptCbc(Encoding.UTF8.GetBytes(seed), iv, PaddingMode.PKCS7);
                return Convert.ToBase64String(iv.Concat(encrypted).ToArray());
            }
        }

        private static void Reply(HttpListenerContext context, int statusCode, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = statusCode;
            context.Response.ContentType = contentType;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
