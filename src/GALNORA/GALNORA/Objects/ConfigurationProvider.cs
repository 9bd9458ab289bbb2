/*
 * Groups the app's fixed display texts, colour codes, image file names and preference messages as
 * compile-time constants.
 */
namespace GALNORA.Objects
{
    public static class ConfigurationProvider
    {
        #region App

        /// <summary>
        /// Being const, these values are copied into each calling assembly at compile time, so a
        /// change needs that assembly rebuilt too.
        /// </summary>
        public const string AppName = "Secure Connect";
        public const string ClientName = "GALNORA";
        public const string ClientContactMessage = "For assistance with your token please contact your administrator.";
        public const string ClientContactMessage1 = "No activation code? Contact your administrator.";
        public const string ClientContactMessage2 = "Version 1.0";

        #endregion

        #region Colours

        /// <summary>
        /// Colours are kept as #RRGGBB hex strings, since a C# const cannot hold a Color struct;
        /// they become colours through a hex parser.
        /// </summary>
        public const string AppColourGrey = "#58595B";
        public const string AppColourBlue = "#0077A8";
        public const string AppColourLightBlue = "#00A3E0";
        public const string AppColourPurple = "#6F2C91";
        public const string AppColorDarkBlue = "#005A80";

        #endregion

        #region Images

        /// <summary>
        /// Image names are bare file names; a string converts to an ImageSource through its
        /// implicit operator, so each can be assigned as an image source directly.
        /// </summary>
        public const string LogoImage = "logoTag.png";
        public const string CogImage = "cog.png";
        public const string IsLogo = "isLogo.png";

        #endregion

        #region Pages

        public const string ActivationCodePageHeading = "Activation";
        public const string ActivationCodePageSubHeading = "ENTER THE ACTIVATION CODE YOU RECEIVED";
        public const string ActivationCodePlaceholder = "Activation Code";
        public const string TokenCodePageHeading = "Token Code";
        public const string PreferencesPageHeading = "Preferences";
        public const string PreferencesPinPlaceholder = "PIN";
        public const string PreferencesPinConfirmPlaceholder = "Confirm PIN";
        public const string RequiresPinSwitchText = "Require a PIN to log in";

        #endregion

        #region Buttons

        public const string SubmitButtonText = "SUBMIT";
        public const string GenerateButtonText = "GENERATE";
        public const string OkButtonText = "OK";
        public const string CloseButtonText = "Close";

        #endregion

        #region Preferences

        public const string PreferencesOperationName = "Preferences";
        public const string PreferencesPinMissingMessage = "Please enter and confirm your 4 digit PIN.";
        public const string PreferencesPinMismatchMessage = "The PINs entered do not match.";
        public const string PreferencesSuccessfulSaveMessage = "Your preferences have been saved.";

        #endregion
    }
}
