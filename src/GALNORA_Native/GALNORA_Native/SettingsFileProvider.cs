/*
 * Implements ISettingsFileProvider, registered for DependencyService, over one JSON file holding a
 * Settings object. Each read reloads the whole file, and each save reads it, changes only its own
 * fields and writes it all back, so saving the token keeps the preferences and saving the
 * preferences keeps the token.
 */
using System;
using System.IO;
using GALNORA.Interfaces;
using GALNORA.Objects;
using GALNORA_Native;
using Newtonsoft.Json;
using Xamarin.Forms;

[assembly: Dependency(typeof(SettingsFileProvider))]

namespace GALNORA_Native
{
    /// <summary>
    /// The token and the preferences, kept in one JSON file under LocalApplicationData/GALNORA
    /// </summary>
    public class SettingsFileProvider : ISettingsFileProvider
    {
        private class Settings
        {
            public Token Token { get; set; }
            /// <summary>
            /// The initializer applies both to new Settings() and to JSON that lacks this property,
            /// since Json.NET sets only the properties it finds.
            /// </summary>
            public bool KeepMeSignedIn { get; set; } = true; // Nothing saved yet means keep me signed in
            public string Pin { get; set; }
        }

        private string SettingsFile
        {
            // SpecialFolderOption.Create makes the LocalApplicationData folder if it is missing;
            // the GALNORA folder under it is made by Write.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GALNORA", "settings.json"); }
        }

        public void AttemptToCreate()
        {
            // An existing file is left as it is, so calling this again keeps the saved data.
            if (!File.Exists(SettingsFile))
                Write(new Settings());
        }

        public Token ReadToken()
        {
            return Read().Token;
        }

        public void Save(Token token)
        {
            Settings settings = Read();
            settings.Token = token;
            Write(settings);
        }

        public bool ReadKeepMeSignedIn()
        {
            return Read().KeepMeSignedIn;
        }

        public string ReadPin()
        {
            return Read().Pin;
        }

        public void SavePreferences(bool keepMeSignedIn, string pin)
        {
            Settings settings = Read();
            settings.KeepMeSignedIn = keepMeSignedIn;
            settings.Pin = pin;
            Write(settings);
        }

        private Settings Read()
        {
            try
            {
                // A missing file reads as defaults without being created: no token and
                // KeepMeSignedIn true.
                return File.Exists(SettingsFile) ? JsonConvert.DeserializeObject<Settings>(File.ReadAllText(SettingsFile)) : new Settings();
            }
            catch (Exception e)
            {
                throw new Exception("Settings file could not be read. More details: " + e.Message);
            }
        }

        private void Write(Settings settings)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
                File.WriteAllText(SettingsFile, JsonConvert.SerializeObject(settings, Formatting.Indented));
            }
            catch (Exception e)
            {
                throw new Exception("Settings file could not be saved. More details: " + e.Message);
            }
        }
    }
}
