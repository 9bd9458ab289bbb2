/*
 * Implements IBackendCredentialsProvider, registered through the assembly Dependency attribute;
 * each property reads its environment variable on every access and falls back to a fixed default.
 */
using System;
using GALNORA.Objects;
using GALNORA_Native;
using Xamarin.Forms;

[assembly: Dependency(typeof(BackendCredentialsProvider))]

namespace GALNORA_Native
{
    /// <summary>
    /// Backend settings from the environment, defaulting to the SeedServer's defaults on this machine
    /// </summary>
    public class BackendCredentialsProvider : IBackendCredentialsProvider
    {
        public string SeedAddress
        {
            get { return Setting("GALNORA_SEED_ADDRESS", "http://localhost:5080/seed/"); }
        }

        public string Username
        {
            get { return Setting("GALNORA_USERNAME", "galnora"); }
        }

        public string Password
        {
            get { return Setting("GALNORA_PASSWORD", "secure-connect"); }
        }

        private static string Setting(string name, string defaultValue)
        {
            // Only an unset variable, which returns null, gets the default; nothing is cached, so
            // a change to the environment shows at the next read.
            return Environment.GetEnvironmentVariable(name) ?? defaultValue;
        }
    }
}
