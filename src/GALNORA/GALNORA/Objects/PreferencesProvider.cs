using System;
using GALNORA.Interfaces;
using Xamarin.Forms;

namespace GALNORA.Objects
{
    /// <summary>
    /// Wraps the platform settings file in Operation results, so callers branch on Result instead
    /// of catching exceptions.
    /// </summary>
    public class PreferencesProvider
    {
        private ISettingsFileProvider _settingsFileProvider = null;

        public PreferencesProvider()
        {
            // Resolved once per instance. Every member below reads or writes through this
            // implementation.
            _settingsFileProvider = DependencyService.Get<ISettingsFileProvider>();
        }

        /// <summary>
        /// True once the user has chosen a PIN over being kept signed in
        /// </summary>
        public bool HasKeepMeLoggedInDisabled
        {
            // Inverts the stored flag: a stored true (stay signed in) reads as false here.
            get { return !_settingsFileProvider.ReadKeepMeSignedIn(); }
        }

        /// <summary>
        /// Compare the entered PIN with the saved one
        /// </summary>
        /// <returns>Login operation, its response whether the PINs match</returns>
        public Operation HasMatchingPin(string pin)
        {
            Operation result = new Operation("Login");

            try
            {
                // Response is the bool of an ordinal string comparison, so "0123" and "123" do not
                // match. A read error becomes a Failure result and is never thrown.
                result.CreateSuccessfulResult(pin == _settingsFileProvider.ReadPin());
            }
            catch (Exception e)
            {
                result.CreateFailingResult("PIN could not be checked. More details: " + e.Message);
            }

            return result;
        }

        /// <summary>
        /// Save whether the user stays signed in and the PIN that otherwise guards the app
        /// </summary>
        /// <returns>Update operation</returns>
        public Operation UpdatePinPreference(bool keepMeSignedIn, string pin)
        {
            Operation result = new Operation(ConfigurationProvider.PreferencesOperationName);

            try
            {
                _settingsFileProvider.SavePreferences(keepMeSignedIn, pin);
                // On success Response is null; callers need only Result.
                result.CreateSuccessfulResult(null);
            }
            catch (Exception e)
            {
                result.CreateFailingResult("Preferences could not be saved. More details: " + e.Message);
            }

            return result;
        }
    }
}
