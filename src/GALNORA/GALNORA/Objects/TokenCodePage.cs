/*
 * Builds the page that shows a one-time code. It has a white header with a heading, and a blue
 * container holding a tappable logo, the code label and a generate button. A footer holds a logo,
 * the app name and a settings icon. Each press of the button asks the supplied OtpProvider for a
 * new code, then shows it split into two groups of three or shows an alert and blanks the label.
 * The footer icons open a contact alert and the master-detail menu. On iOS the heading is cleared
 * while that menu is shown.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace GALNORA.Objects
{
    public class TokenCodePage : ContentPage
    {
        static EventHandler handle;
        static EventHandler handleSettings;
        /// <summary>
        /// masterDetailPage is used twice: the settings icon opens its menu, and its
        /// IsPresentedChanged event drives the iOS heading change. otpProvider is captured by the
        /// button handler, so a code is generated only when the button is clicked, never during
        /// construction.
        /// </summary>
        public TokenCodePage(MasterDetailPage masterDetailPage, OtpProvider otpProvider)
        {
            try
            {
                // Hiding the navigation bar lets the custom header in row 0 of masterGrid sit at
                // the top of the page.
                NavigationPage.SetHasNavigationBar(this, false);

                var lblPageHeading = new CustomLabel
                {
                    Text = ConfigurationProvider.TokenCodePageHeading,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 20,
                    TextColor = Color.FromHex(ConfigurationProvider.AppColourGrey),
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center,
                    YAlign = TextAlignment.Center
                };

                var header = new StackLayout
                {
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(15, 25, 15, 0),
                    Spacing = 0,
                    Children = { lblPageHeading }
                };

                // The label starts with no text and is set only by the button handler. The -20
                // offset lifts it toward the logo above.
                var lblOtp = new CustomLabel
                {
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = 45,
                    TextColor = Color.White,
                    BackgroundColor = Color.Transparent,
                    FontSize = 40,
                    HorizontalOptions = LayoutOptions.Center,
                    TranslationY = -20
                };

                var otpButton = new CustomButton
                {
                    Text = ConfigurationProvider.GenerateButtonText,
                    FontAttributes = FontAttributes.Bold,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourLightBlue),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = 48,
                    TextColor = Color.White,
                    FontSize = 15,
                    BorderRadius = 10
                };

                otpButton.Clicked += (sender, e) =>
                {
                    // GenerateNewOtp is called synchronously inside the click handler. Its Result
                    // picks the branch, and on success Response is cast to string before it is
                    // formatted.
                    var operation = otpProvider.GenerateNewOtp();
                    if(operation.Result == OperationResult.Failure)
                    {
                        // DisplayAlert is not awaited, so the label is cleared at once while the
                        // alert is still on screen.
                        Application.Current.MainPage.DisplayAlert(operation.Name, operation.Message, ConfigurationProvider.CloseButtonText);
                        lblOtp.Text = string.Empty;                        
                    }
                    else
                        lblOtp.Text = FormatTokenCode((string)operation.Response);
                };

                var imgLogoTag = new Image
                {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 45,
                    Source = ConfigurationProvider.LogoImage
                };

                var showContactMessage = new TapGestureRecognizer();
                // The alert uses the configured client name as its title and the client contact
                // message as its body.
                showContactMessage.Tapped += async (sender, e) => await Application.Current.MainPage.DisplayAlert(ConfigurationProvider.ClientName, ConfigurationProvider.ClientContactMessage, ConfigurationProvider.CloseButtonText);
                imgLogoTag.GestureRecognizers.Add(showContactMessage);

                var imgSettingsGear = new Image
                {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 45,
                    Source = ConfigurationProvider.CogImage
                };

                var showPreferences = new TapGestureRecognizer();
                // Setting IsPresented to true slides out the menu pane of the MasterDetailPage.
                // That pane is closed elsewhere, not by this handler.
                showPreferences.Tapped += (sender, e) => masterDetailPage.IsPresented = true;
                imgSettingsGear.GestureRecognizers.Add(showPreferences);

                var lblAppName = new CustomLabel
                {
                    Text = ConfigurationProvider.AppName.ToUpper(),
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };

                var imgIsLogo = new Image
                {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 140,
                    Source = ConfigurationProvider.IsLogo
                };
                                
                var openIsWebsite = new TapGestureRecognizer();
                // Device.OpenUri passes the fixed address to the platform, which opens it outside
                // the app.
                openIsWebsite.Tapped += (sender, e) => Device.OpenUri(new Uri("https://www.company.example/"));
                imgIsLogo.GestureRecognizers.Add(openIsWebsite);

                // The rows are 200 for the logo, the remaining space for the code, and 48 for the
                // button, which matches the button's HeightRequest. Scale 0.5 makes the container
                // start at half size until the ScaleTo call below grows it.
                var containerGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourBlue),
                    Padding = new Thickness(20),
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = new GridLength(200, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(48, GridUnitType.Absolute) }
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    Scale = 0.5
                };
                containerGrid.Children.Add(imgIsLogo, 0, 0);
                containerGrid.Children.Add(lblOtp, 0, 1);
                containerGrid.Children.Add(otpButton, 0, 2);

                var masterGrid = new Grid
                {
                    RowSpacing = 0,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourBlue),
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition {Height = new GridLength(70, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(52, GridUnitType.Absolute) }
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };
                masterGrid.Children.Add(header, 0, 0);
                masterGrid.Children.Add(containerGrid, 0, 1);
                // All three footer items share row 2. Their horizontal options are End, Center and
                // Start, which place the tag logo on the right, the name in the middle and the
                // gear on the left.
                masterGrid.Children.Add(imgLogoTag, 0, 2);
                masterGrid.Children.Add(lblAppName, 0, 2);
                masterGrid.Children.Add(imgSettingsGear, 0, 2);                

                // This animation is not awaited, so the constructor finishes while the container
                // grows from 0.5 to full size over 400 ms.
                containerGrid.ScaleTo(1, 400, Easing.CubicIn);

                masterDetailPage.IsPresentedChanged += (sender, e) =>
                {
                    // The check is made each time the event fires. On other platforms the heading
                    // stays as it is whether the menu is open or closed.
                    if(Device.OS == TargetPlatform.iOS)
                    {
                        if (masterDetailPage.IsPresented)
                            lblPageHeading.Text = string.Empty;
                        else
                            lblPageHeading.Text = ConfigurationProvider.TokenCodePageHeading;
                    }
                };             

                Content = masterGrid;
            }
            catch(Exception ex)
            {
                // Any error while building the page is rethrown with a prefix naming this view.
                // Only the original message is kept.
                throw new Exception("Token Code view could not load. More details: " + ex.Message);
            }
        }
        /// <summary>
        /// Turns the code into two groups of three characters by first splitting it into
        /// one-character strings. For example, "123456" becomes "123 456". Null, empty or
        /// whitespace-only input returns an empty string.
        /// </summary>
        string FormatTokenCode(string value)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(value))
                    return string.Empty;

                List<string> chars = new List<string>();
                for (int i = 0; i < value.Length; i++)
                    chars.Add(value.Substring(i, 1));

                // Only the first six characters are used, so anything after them is dropped. Input
                // shorter than six characters makes the indexing throw, and the catch below
                // rethrows that error with its message.
                return string.Format("{0}{1}{2} {3}{4}{5}", chars[0], chars[1], chars[2], chars[3], chars[4], chars[5]);
            }
            catch(Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
