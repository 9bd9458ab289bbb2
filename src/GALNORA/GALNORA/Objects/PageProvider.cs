/*
 * Builds the app's Xamarin.Forms screens and switches between them, sharing one BackendProvider,
 * PreferencesProvider and OtpProvider created in the constructor. The caller reads
 * RequiresRegistrationScreen and RequiresLoginScreen to choose a start screen, and the login and
 * PIN methods pass straight through to the preferences provider. Activation() builds a page whose
 * body is chosen per platform; its submit button combines the stored SeedResponse with the typed
 * code through OtpProvider.CreateToken. On success, Application.Current.MainPage is replaced by
 * Home(), which builds the menu and token screens and keeps the resulting MasterDetailPage in a
 * field.
 */
using System;

using Xamarin.Forms;

namespace GALNORA.Objects
{
    /// <summary>
    /// Pages built here get references back into this instance (PreferencesPage receives the whole
    /// provider, TokenCodePage receives its OtpProvider), so they all work on the same provider
    /// objects.
    /// </summary>
    public class PageProvider
    {
        #region Fields

        private BackendProvider _backendProvider;
        private PreferencesProvider _preferencesProvider;
        private OtpProvider _otpProvider;
        /// <summary>
        /// Stays null until Home() runs, and each Home() call replaces it with a new page.
        /// </summary>
        private MasterDetailPage _masterDetailPage;
        /// <summary>
        /// Held only so the activation button handlers can pass it to CreateToken; they read it
        /// when the button is tapped, not when the page is built, so it can be set after
        /// Activation() returns.
        /// </summary>
        private SeedResponse _seedResponse;

        #endregion

        #region Constructor

        /// <summary>
        /// Each PageProvider creates its own three providers here, and nothing in this class
        /// replaces them later.
        /// </summary>
        public PageProvider()
        {
            //Set variables
            this._backendProvider = new BackendProvider();
            this._preferencesProvider = new PreferencesProvider();
            this._otpProvider = new OtpProvider();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns null before the first Home() call, and afterwards the page from the most recent
        /// call.
        /// </summary>
        public MasterDetailPage MasterDetailPage
        {
            get
            {
                return this._masterDetailPage;
            }
        }

        public OtpProvider OtpProvider
        {
            get
            {
                return this._otpProvider;
            }
        }

        /// <summary>
        /// Worked out from the OTP provider on every read rather than cached, so its value follows
        /// whatever token state the provider reports at that moment.
        /// </summary>
        public bool RequiresRegistrationScreen
        {
            get
            {
                return !this._otpProvider.HasValidToken;
            }
        }

        /// <summary>
        /// Also read live from preferences on each access; a login prompt is wanted when the
        /// keep-me-logged-in preference is off.
        /// </summary>
        public bool RequiresLoginScreen
        {
            get
            {
                return this._preferencesProvider.HasKeepMeLoggedInDisabled;
            }
        }

        public BackendProvider BackendProvider
        {
            get
            {
                return this._backendProvider;
            }
        }

        public SeedResponse SeedResponse
        {
            get
            {
                return this._seedResponse;
            }
            set
            {
                this._seedResponse = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Return login operation
        /// </summary>
        /// <returns></returns>
        public Operation AttemptToLoginIsSuccessful(string pin)
        {
            //Create operation 
            return this._preferencesProvider.HasMatchingPin(pin);
        }

        /// <summary>
        /// Update pin prefence
        /// </summary>
        /// <param name="keepMeSignedIn">Should user be signed in?</param>
        /// <param name="pin">Entered pin code</param>
        /// <returns>Update operation</returns>
        public Operation UpdatePinPreference(bool keepMeSignedIn, string pin)
        {
            // Returns the provider's Operation unchanged, so the caller checks its Result itself.
            return this._preferencesProvider.UpdatePinPreference(keepMeSignedIn, pin);
        }

        /// <summary>
        /// Return the activation page
        /// </summary>
        /// <returns></returns>
        public ContentPage Activation()
        {
            // Any exception while the page is built is rethrown as a plain Exception whose text
            // includes only the inner exception's message.
            try
            { 
                //Header text
                CustomLabel lblOtpHeader =  new CustomLabel { Text = ConfigurationProvider.ActivationCodePageHeading, FontAttributes = FontAttributes.Bold, FontSize = 20, TextColor = Color.FromHex(ConfigurationProvider.AppColourGrey), BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.Center };

                //Sub Header text
                CustomLabel lblOTPSubHeader = new CustomLabel { Text = ConfigurationProvider.ActivationCodePageSubHeading, FontSize = 11, TextColor = Color.FromHex(ConfigurationProvider.AppColourGrey), BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.End };

                //Heading section
                var headingLayout = new StackLayout
                {
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    Padding = 15,
                    Spacing = 3,
                    Children = { lblOtpHeader, lblOTPSubHeader }
                };

                //Profile image
                Image profileimage = new Image()
                {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest= 45,
                    Source = ConfigurationProvider.LogoImage
                };
                // Tapping the logo shows the client's contact message in an alert; the lambda is
                // async only to await that alert.
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += async (s, e) => {
                    //Display client contact message
                    await Application.Current.MainPage.DisplayAlert(ConfigurationProvider.ClientName, ConfigurationProvider.ClientContactMessage, ConfigurationProvider.CloseButtonText);  
                };
                // Attaching the recognizer is what makes the image respond to taps at all.
                profileimage.GestureRecognizers.Add(tapGestureRecognizer);

                //App name
                CustomLabel lblHeading = new CustomLabel { Text = ConfigurationProvider.AppName.ToUpper(), TextColor = Color.White,VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };

                //Activation mainContent
                Grid mainContent = new Grid{
                    RowSpacing = 0,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourBlue),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(70, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(52, GridUnitType.Absolute) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                };

                //Add Controls
                mainContent.Children.Add(headingLayout, 0, 0);
                // The platform is checked once, when the page is built: iOS gets the iOS body and
                // every other platform gets the Android body. The body goes into the star row,
                // which takes whatever height is left after the fixed 70-unit heading and 52-unit
                // footer rows.
                mainContent.Children.Add((Device.OS == TargetPlatform.iOS ? ActivationForIos(): ActivationForAndroid()), 0, 1);
                // The logo and the app name share footer cell (0, 2); the logo is aligned to the
                // end and the name centred, so they sit side by side in one cell.
                mainContent.Children.Add(profileimage, 0, 2);
                mainContent.Children.Add(lblHeading, 0, 2);
                
                //Create page wrapper 
                return new ContentPage
                {
                    Content = mainContent
                };
            }
            catch(Exception ex)
            {
                // Same wrapping as the other screens: the message prefix tells which screen
                // failed, and the inner message is appended.
                throw new Exception("Activation screen could not load. More detail: "+ex.Message);
            }
        }
        /// <summary>
        /// Returns the iOS activation body: a three-row grid with the code entry on top, the submit
        /// button in the fixed 48-unit middle row, and the contact text below. The error label
        /// shares the button's cell.
        /// </summary>
        Grid ActivationForIos()
        {
            try
            {
                //Textfield wrapper
                iOSEntry txtActivationCode = new iOSEntry(new EntryParams(10, EntryType.Free, false));
                txtActivationCode.VerticalOptions = LayoutOptions.Center;
                txtActivationCode.HeightRequest = 45;
                txtActivationCode.TextColor = Color.White;
                txtActivationCode.BackgroundColor = Color.Transparent;
                txtActivationCode.Placeholder = ConfigurationProvider.ActivationCodePlaceholder;

                //Submit button
                CustomButton btnRegister = new CustomButton
                {
                    Text = ConfigurationProvider.SubmitButtonText,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourLightBlue),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = 48,
                    TextColor = Color.White,
                    BorderRadius = 10
                };

                //Contact info
                CustomLabel lblContactInfo =  new CustomLabel { Text = ConfigurationProvider.ClientContactMessage1, TextColor = Color.White, VerticalOptions = LayoutOptions.Center};
                // The 5-unit downward shift of the version text is applied only on iOS; the
                // Android body leaves it in place.
                CustomLabel lblVersionInfo = new CustomLabel { Text = ConfigurationProvider.ClientContactMessage2, TextColor = Color.White, VerticalOptions = LayoutOptions.End, TranslationY = 5};
                // Scale 0 keeps the error label invisible until a handler scales it to 1. Because
                // it is centred in the 48-unit row, its own centre is 24 units from the button's
                // bottom edge; shifting it down 37 puts its top edge at 37 - 12.5 = 24.5, just
                // below the button.
                CustomLabel lblerror = new CustomLabel { Text = "INVALID ACTIVATION CODE HAS BEEN ENTERED", HeightRequest = 25, YAlign = TextAlignment.Center, BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourPurple), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, WidthRequest = 300, FontSize = 10, TranslationY = 37, XAlign = TextAlignment.Center, TextColor = Color.White, Scale = 0 };
          
                // Blank or whitespace-only input never reaches the OTP provider; it only reveals
                // the error label. Otherwise the trimmed code and the stored seed go to
                // CreateToken. A failed Operation is shown with its own name and message, and the
                // user stays on this page to try again.
                btnRegister.Clicked += (sender, e) =>
                {
                    //Check
                    if (String.IsNullOrWhiteSpace(txtActivationCode.Text))
                    {
                        // The contact text slides 25 units down over 350 ms so there is room for
                        // the error label that appears under the button. Neither animation is
                        // awaited, so both run at the same time.
                        lblContactInfo.TranslateTo(0, 25, 350, Easing.CubicIn);
                        lblerror.ScaleTo(1, 450, Easing.CubicIn);
                    }
                    else
                    {
                        //Create token
                        Operation tokenResponse = this._otpProvider.CreateToken(this._seedResponse,txtActivationCode.Text.Trim());

                            //Check for success
                        if(tokenResponse.Result == OperationResult.Failure)
                        {
                            // The alert is not awaited, so the handler returns while it is still
                            // showing.
                            Application.Current.MainPage.DisplayAlert(tokenResponse.Name, tokenResponse.Message, ConfigurationProvider.CloseButtonText);
                        }
                        else
                        {
                            // These animations are started without awaiting. The assignment that
                            // follows replaces the entire root page with a newly built Home(), so
                            // the activation page is dropped from the screen.
                            lblContactInfo.TranslateTo(0, 0, 350, Easing.CubicIn);
                            lblerror.ScaleTo(1, 450, Easing.CubicIn);

                            //Navigate to home page 
                            Application.Current.MainPage = this.Home();
                        }
                    }
                };

                //Main wrapper 
                return (new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourBlue),
                    Padding = 20,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(48, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    Children =
                    {
                        {txtActivationCode, 0,0},
                    
                        {btnRegister, 0, 1},
                        {lblerror, 0, 1},

                        {lblContactInfo, 0, 2},
                        {lblVersionInfo, 0, 2}
                    }
                });
            }
            catch (Exception ex)
            {
                // Wrapped with the same message as Activation(), so a failure in either method
                // reads the same to the caller.
                throw new Exception("Activation screen could not load. More detail: " + ex.Message);
            }
        }

        /// <summary>
        /// Android counterpart of ActivationForIos with the same grid and click flow. It differs in
        /// these ways: a DroidEntry built with true as the last EntryParams argument, a white
        /// placeholder, a 2-unit divider under the entry, no offset on the version text, and a 650
        /// ms error reveal on blank input.
        /// </summary>
        Grid ActivationForAndroid()
        {
            try
            {
                //Textfield wrapper
                DroidEntry txtActivationCode = new DroidEntry(new EntryParams(10, EntryType.Free, true));
                txtActivationCode.VerticalOptions = LayoutOptions.Center;
                txtActivationCode.HeightRequest = 45;
                txtActivationCode.TextColor = Color.White;
                txtActivationCode.BackgroundColor = Color.Transparent;
                txtActivationCode.Placeholder = ConfigurationProvider.ActivationCodePlaceholder;
                // Set here because the entry's background is transparent over the blue grid; the
                // iOS body does not set this colour.
                txtActivationCode.PlaceholderTextColor = Color.White;

                //Submit button
                CustomButton btnRegister = new CustomButton
                {
                    Text = ConfigurationProvider.SubmitButtonText,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourLightBlue),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = 48,
                    TextColor = Color.White,
                    BorderRadius = 10
                };

                //Contact info
                CustomLabel lblContactInfo = new CustomLabel { Text = ConfigurationProvider.ClientContactMessage1, TextColor = Color.White, VerticalOptions = LayoutOptions.Center };
                CustomLabel lblVersionInfo = new CustomLabel { Text = ConfigurationProvider.ClientContactMessage2, TextColor = Color.White, VerticalOptions = LayoutOptions.End};
                CustomLabel lblerror = new CustomLabel { Text = "INVALID ACTIVATION CODE HAS BEEN ENTERED", HeightRequest = 25, YAlign = TextAlignment.Center, BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourPurple), VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, WidthRequest = 300, FontSize = 10, TranslationY = 37, XAlign = TextAlignment.Center, TextColor = Color.White, Scale = 0 };

                // Same logic as the iOS handler: blank input shows the error, a failed token shows
                // an alert, and a success swaps the root page to Home().
                btnRegister.Clicked += (sender, e) =>
                {
                    //Check
                    if (String.IsNullOrWhiteSpace(txtActivationCode.Text))
                    {
                        lblContactInfo.TranslateTo(0, 25, 350, Easing.CubicIn);
                        // On Android the error label grows in over 650 ms, while on iOS it takes
                        // 450 ms.
                        lblerror.ScaleTo(1, 650, Easing.CubicIn);
                    }
                    else
                    {
                        //Create token
                        Operation tokenResponse = this._otpProvider.CreateToken(this._seedResponse,txtActivationCode.Text.Trim());

                        //Check for success
                        if (tokenResponse.Result == OperationResult.Failure)
                        {
                            // The alert is not awaited here either, and the activation page stays
                            // on screen behind it.
                            Application.Current.MainPage.DisplayAlert(tokenResponse.Name, tokenResponse.Message, ConfigurationProvider.CloseButtonText);
                        }
                        else
                        {
                            // The MainPage assignment after these animations takes effect at once,
                            // so they may not finish visibly before the page is replaced.
                            lblContactInfo.TranslateTo(0, 0, 350, Easing.CubicIn);
                            lblerror.ScaleTo(1, 450, Easing.CubicIn);

                            //Navigate to home page 
                            Application.Current.MainPage = this.Home();
                        }
                    }
                };


                //Text divider
                BoxView divider = new BoxView { BackgroundColor = Color.FromHex("#80c3dc"),HeightRequest = 2, VerticalOptions = LayoutOptions.End, HorizontalOptions = LayoutOptions.Fill, TranslationY = -4 };

                //Main wrapper 
                return (new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourBlue),
                    Padding = 20,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(48, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    Children =
                    {
                        {txtActivationCode, 0,0},
                        {divider, 0,0},
                    
                        {btnRegister, 0, 1},
                        {lblerror, 0, 1},

                        {lblContactInfo, 0, 2},
                        {lblVersionInfo, 0, 2}
                    }
                });
            }
            catch (Exception ex)
            {
                // The Android body reports failures with the same message text as the iOS body.
                throw new Exception("Activation screen could not load. More detail: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns home page
        /// </summary>
        /// <returns></returns>
        public MasterDetailPage Home()
        {
            // Each call builds a new MasterDetailPage and stores it in the field before returning
            // it. Split behaviour asks the platform to show the menu and the detail side by side.
            try
            {
                //Set view
                this._masterDetailPage = new MasterDetailPage();
                this._masterDetailPage.MasterBehavior = MasterBehavior.Split;

                //Menu view
                NavigationPage preferencesPage = new NavigationPage(new PreferencesPage(this, this._masterDetailPage));
                // Xamarin.Forms requires a Title on a MasterDetailPage's Master page and throws
                // without one, so the title is set before the page is assigned.
                preferencesPage.Title = ConfigurationProvider.PreferencesOperationName;
                this._masterDetailPage.Master = preferencesPage;

                //Main view
                NavigationPage tokenCodePage = new NavigationPage(new TokenCodePage(this._masterDetailPage, this._otpProvider));
                // The token screen receives the same master-detail page and the same OtpProvider
                // that activation used, so it works with whatever token state CreateToken left
                // behind.
                this._masterDetailPage.Detail = tokenCodePage;

                //return result
                return this._masterDetailPage;
            }
            catch (Exception ex)
            {
                // Anything that fails while the menu or token pages are constructed is reported as
                // a menu failure, with the inner message appended.
                throw new Exception("Menu could not load. More details: " + ex.Message);
            }
        }
        #endregion
    }
}
