/*
 * Builds a settings screen where the user either saves with the PIN switch off or enters and
 * confirms a PIN, then stores that choice through PageProvider.UpdatePinPreference. The
 * constructor stacks a fixed heading band and subheading band above a form built by one of two
 * private builders, picked by the running platform. Each builder makes its own entries, switch and
 * OK button. It wires the switch to expand or collapse the PIN fields, and the button to validate
 * and save. Both builders return the same five-row grid shape and rethrow construction errors with
 * one fixed prefix.
 */
using System;
using Xamarin.Forms;

namespace GALNORA.Objects
{
    /// <summary>
    /// A page needs only its constructor to be built. Every control and event handler is created
    /// there and held by closures, not fields, so each instance owns its own set.
    /// </summary>
    public class PreferencesPage : ContentPage
    {
        /// <summary>
        /// The caller supplies the provider that saves the preference and the master-detail page
        /// whose menu pane is closed after a successful save. Both are captured by the button
        /// handler and used on every click, not just during construction.
        /// </summary>
        public PreferencesPage(PageProvider pageprovider, MasterDetailPage masterDetailPage)
        {
            // The try covers only building the controls. Exceptions thrown later inside the async
            // click or toggle handlers happen outside this block and are not wrapped by it.
            try
            {

                // The page draws its own heading band, so the navigation bar is hidden before any
                // content is set.
                NavigationPage.SetHasNavigationBar(this, false);

                CustomLabel lblHeading = new CustomLabel
                {
                    Text = ConfigurationProvider.PreferencesPageHeading,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 20,
                    TextColor = Color.FromHex(ConfigurationProvider.AppColourGrey),
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center
                };

                CustomLabel lblSubHeading = new CustomLabel
                {
                    Text = "Create a 4 digit pin for future log in",
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center
                };

                // The white background here makes the heading row a white band above the dark blue
                // grid. The transparent label background lets that white show through, and the 25
                // top padding pushes the text down within the 70-unit row.
                StackLayout headingLayout = new StackLayout { BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill, Padding = new Thickness(15, 25, 15, 0), Spacing = 0, Children = {
                    lblHeading } };

                StackLayout subHeadingLayout = new StackLayout { VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill, Padding = new Thickness(15), Spacing = 0, Children = {
                    lblSubHeading } };


                // The first two rows are fixed at 70 units each for the heading and subheading.
                // The star row takes whatever height is left, so on a 600-unit-tall page the form
                // gets 460 units.
                Grid grid = new Grid
                {
                    RowSpacing = 0,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColorDarkBlue),
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength(70, GridUnitType.Absolute)},
                        new RowDefinition {Height = new GridLength(70, GridUnitType.Absolute)},
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
                    },
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },

                };



                grid.Children.Add(headingLayout, 0, 0);
                grid.Children.Add(subHeadingLayout, 0, 1);

                // Any platform other than iOS gets the Android form, because the test checks only
                // for iOS. Both builders take the same two arguments and return a Grid typed here
                // as View.
                View layout = Device.OS == TargetPlatform.iOS ? PreferencesForIos(pageprovider, masterDetailPage) : PreferencesForAndroid(pageprovider, masterDetailPage);

                grid.Children.Add(layout, 0, 2);


                // Content is assigned only after all three rows are filled, so a builder exception
                // leaves the page without content and falls to the catch.
                Content = grid;
            }
            catch (Exception ex)
            {

                // The rethrown exception carries the inner message text after a fixed prefix.
                // Callers see a plain Exception whatever the original type was.
                throw new Exception("Preferences page could not load. More details: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the iOS form. It places two PIN entries, two contact labels, the switch row and
        /// an OK button in a five-row grid, then hooks the switch and button events to those same
        /// local controls.
        /// </summary>
        Grid PreferencesForIos(PageProvider pageprovider, MasterDetailPage masterDetailPage)
        {
            try
            {
                // Both entries start with HeightRequest 0, so they take no height until the switch
                // is turned on and the toggle handler sets them to 48.
                iOSEntry txtPin = new iOSEntry(new EntryParams(4, EntryType.Numbers, false))
                {
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    BackgroundColor = Color.Transparent,
                    Placeholder = ConfigurationProvider.PreferencesPinPlaceholder,
                    HeightRequest = 0
                };

                iOSEntry txtPinConfirm = new iOSEntry(new EntryParams(4, EntryType.Numbers, false))
                {
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    BackgroundColor = Color.Transparent,
                    Placeholder = ConfigurationProvider.PreferencesPinConfirmPlaceholder,
                    HeightRequest = 0
                };

                CustomLabel lblContactInfo = new CustomLabel
                {
                    Text = ConfigurationProvider.ClientContactMessage1,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 0
                };
                // The label is created at full scale, so it is animated to scale 0 at once to
                // start hidden. The returned task is not awaited, so the constructor goes on while
                // the 350 ms animation runs.
                lblContactInfo.ScaleTo(0, 350, Easing.SpringOut);
                lblContactInfo.FontSize = 11;

                CustomLabel lblContactInfo2 = new CustomLabel
                {
                    Text = ConfigurationProvider.ClientContactMessage2,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.End,
                    HeightRequest = 0
                };
                lblContactInfo2.ScaleTo(0, 350, Easing.SpringOut);

                // Both contact labels share grid row 2. This one is End-aligned and shifted 18
                // units down so it sits below the Center-aligned first label instead of on top of
                // it.
                lblContactInfo2.TranslationY = 18;
                lblContactInfo2.FontSize = 11;

                CustomLabel lblRequiresPin = new CustomLabel
                {
                    Text = ConfigurationProvider.RequiresPinSwitchText,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 11
                };

                // The switch starts off. This matches the collapsed PIN fields, and with it off a
                // click on OK saves without reading the entries.
                Switch switchRequiresPin = new Switch
                {
                    IsToggled = false,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };

                // Each toggle first starts scale animations toward 1 or 0, then sets heights to 48
                // or 0 at once. The animations are not awaited, so the layout change happens right
                // away while the scaling plays over 350 ms.
                switchRequiresPin.Toggled += (sender, e) =>
                {
                    if (switchRequiresPin.IsToggled)
                    {
                        txtPin.ScaleTo(1, 350, Easing.SpringOut);
                        txtPinConfirm.ScaleTo(1, 350, Easing.SpringOut);
                        lblContactInfo.ScaleTo(1, 350, Easing.SpringOut);
                        lblContactInfo2.ScaleTo(1, 350, Easing.SpringOut);
                        // The value 48 matches the fixed 48-unit rows the entries and labels sit
                        // in. Setting it back to 0 in the else branch collapses them again.
                        txtPin.HeightRequest = 48;
                        txtPinConfirm.HeightRequest = 48;
                        lblContactInfo.HeightRequest = 48;
                        lblContactInfo2.HeightRequest = 48;
                    }
                    else
                    {
                        txtPin.ScaleTo(0, 350, Easing.SpringOut);
                        txtPinConfirm.ScaleTo(0, 350, Easing.SpringOut);
                        lblContactInfo.ScaleTo(0, 350, Easing.SpringOut);
                        lblContactInfo2.ScaleTo(0, 350, Easing.SpringOut);
                        txtPin.HeightRequest = 0;
                        txtPinConfirm.HeightRequest = 0;
                        lblContactInfo.HeightRequest = 0;
                        lblContactInfo2.HeightRequest = 0;
                    }
                };

                CustomButton btnUpdate = new CustomButton
                {
                    Text = ConfigurationProvider.OkButtonText,
                    FontAttributes = FontAttributes.Bold,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourLightBlue),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = 48,
                    TextColor = Color.White,
                    BorderRadius = 10,
                    FontSize = 15
                };

                // The async handler reads the switch state at click time to choose its path. Every
                // failure path shows an alert and returns early, so the menu pane is closed only
                // after a successful save.
                btnUpdate.Clicked += async (sender, e) =>
                {

                    Operation opPreference;

                    // When the switch is off, the entry contents are ignored entirely, even if the
                    // user typed a PIN earlier and then turned the switch off.
                    if (!switchRequiresPin.IsToggled)
                    {
                        // The first argument is the inverse of the switch state, true here and
                        // false in the PIN path. No PIN is supplied, so the second argument is an
                        // empty string.
                        opPreference = pageprovider.UpdatePinPreference(true, string.Empty);

                        // On failure, the alert shows the Name and Message taken from the returned
                        // Operation rather than the page's own texts. The return leaves the
                        // switch, entries and menu as they are.
                        if (opPreference.Result == OperationResult.Failure)
                        {
                            await App.Current.MainPage.DisplayAlert(opPreference.Name, opPreference.Message, ConfigurationProvider.CloseButtonText);
                            return;
                        }

                        await App.Current.MainPage.DisplayAlert(ConfigurationProvider.PreferencesOperationName, ConfigurationProvider.PreferencesSuccessfulSaveMessage, ConfigurationProvider.CloseButtonText);
                        // This runs only after the success alert is dismissed, because the alert
                        // is awaited. Setting IsPresented to false then hides the master pane.
                        masterDetailPage.IsPresented = false;

                    }
                    else
                    {

                        // Null, empty or whitespace-only text in either entry stops the save. For
                        // example, "1234" with a blank confirmation shows the missing-PIN alert.
                        // The handler itself checks no length or digit rule.
                        if (string.IsNullOrWhiteSpace(txtPin.Text) || string.IsNullOrWhiteSpace(txtPinConfirm.Text))
                        {
                            await App.Current.MainPage.DisplayAlert(ConfigurationProvider.PreferencesOperationName, ConfigurationProvider.PreferencesPinMissingMessage, ConfigurationProvider.CloseButtonText);
                            return;
                        }

                        // The comparison is an exact, ordinal string comparison. "1234" and "1243"
                        // differ here and show the mismatch alert, and nothing is saved.
                        if (txtPin.Text != txtPinConfirm.Text)
                        {
                            await App.Current.MainPage.DisplayAlert(ConfigurationProvider.PreferencesOperationName, ConfigurationProvider.PreferencesPinMismatchMessage, ConfigurationProvider.CloseButtonText);
                            return;
                        }

                        // Only the first entry's text is sent. The equality check above guarantees
                        // the confirmation holds the same value.
                        opPreference = pageprovider.UpdatePinPreference(false, txtPin.Text);

                        if (opPreference.Result == OperationResult.Failure)
                        {
                            await App.Current.MainPage.DisplayAlert(opPreference.Name, opPreference.Message, ConfigurationProvider.CloseButtonText);
                            return;
                        }

                        await App.Current.MainPage.DisplayAlert(ConfigurationProvider.PreferencesOperationName, ConfigurationProvider.PreferencesSuccessfulSaveMessage, ConfigurationProvider.CloseButtonText);
                        masterDetailPage.IsPresented = false;
                    }

                };





                // The rows are star, 48, 48, 48, star. The PIN entry and the OK button sit in the
                // two flexible rows, and the confirmation, contact labels and switch row get fixed
                // 48-unit rows. The grid is vertically centred inside the page's remaining star
                // row.
                Grid layout = new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColorDarkBlue),
                    Padding = new Thickness(20),
                    RowDefinitions =
                    {

                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                        new RowDefinition {Height = new GridLength(48, GridUnitType.Absolute)},
                        new RowDefinition {Height = new GridLength(48, GridUnitType.Absolute)},
                        new RowDefinition {Height = new GridLength(48, GridUnitType.Absolute)},
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}

                    },
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
                };

                // Each Add call passes the column first and then the row, so every control sits in
                // the single column and only the row index changes.
                layout.Children.Add(txtPin, 0, 0);
                layout.Children.Add(txtPinConfirm, 0, 1);
                layout.Children.Add(lblContactInfo, 0, 2);
                // Both contact labels go into row 2 and are kept apart only by their vertical
                // alignment and the 18-unit translation set earlier.
                layout.Children.Add(lblContactInfo2, 0, 2);
                // The label and switch share row 3, kept apart horizontally by Start and End
                // alignment.
                layout.Children.Add(lblRequiresPin, 0, 3);
                layout.Children.Add(switchRequiresPin, 0, 3);
                layout.Children.Add(btnUpdate, 0, 4);

                return layout;

            }
            catch (Exception ex)
            {

                throw new Exception("Preferences page could not load. More details: " + ex.Message);
            }

        }

        /// <summary>
        /// Builds the Android form with the same rows, toggle logic and save logic as the iOS
        /// builder. It uses Droid entries with white placeholders and adds a thin bar under each
        /// PIN entry that grows and collapses with the fields.
        /// </summary>
        Grid PreferencesForAndroid(PageProvider pageprovider, MasterDetailPage masterDetailPage)
        {
            try
            {
                // As on iOS, the entry starts at height 0 and is given 48 only when the switch
                // turns on. PlaceholderTextColor is set here, which the iOS builder does not do.
                DroidEntry txtPin = new DroidEntry(new EntryParams(4, EntryType.Numbers, false))
                {
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    BackgroundColor = Color.Transparent,
                    Placeholder = ConfigurationProvider.PreferencesPinPlaceholder,
                    HeightRequest = 0,
                    PlaceholderTextColor = Color.White
                };



                DroidEntry txtPinConfirm = new DroidEntry(new EntryParams(4, EntryType.Numbers, false))
                {
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    BackgroundColor = Color.Transparent,
                    Placeholder = ConfigurationProvider.PreferencesPinConfirmPlaceholder,
                    HeightRequest = 0,
                    PlaceholderTextColor = Color.White
                };

                CustomLabel lblContactInfo = new CustomLabel
                {
                    Text = ConfigurationProvider.ClientContactMessage1,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 0
                };
                lblContactInfo.ScaleTo(0, 350, Easing.SpringOut);


                CustomLabel lblContactInfo2 = new CustomLabel
                {
                    Text = ConfigurationProvider.ClientContactMessage2,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.End,
                    HeightRequest = 0
                };
                lblContactInfo2.ScaleTo(0, 350, Easing.SpringOut);

                // The shift is 15 units here rather than 18 as on iOS, which places the second
                // contact label under the first within the shared row. These labels keep their
                // default font size, with no override to 11.
                lblContactInfo2.TranslationY = 15;


                // This is a plain Label, not a CustomLabel. Its Start alignment and 5-unit
                // downward shift line it up with the Start-aligned switch beside it.
                Label lblRequiresPin = new Label
                {
                    Text = ConfigurationProvider.RequiresPinSwitchText,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    FontSize = 11,
                    TranslationY = 5
                };

                // This bar starts at height 0 and shares its grid row with its entry. End
                // alignment puts it at the bottom of the cell, and the -4 translation lifts it 4
                // units onto the entry's lower edge.
                BoxView droidBottomBorderPin = new BoxView
                {
                    BackgroundColor = Color.FromHex("#80c3dc"),
                    HeightRequest = 0,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    TranslationY = -4
                };

                BoxView droidBottomBorderConfPin = new BoxView
                {
                    BackgroundColor = Color.FromHex("#80c3dc"),
                    HeightRequest = 0,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    TranslationY = -4
                };

                Switch switchRequiresPin = new Switch
                {
                    IsToggled = false,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start
                };

                // This does the same as the iOS toggle handler and also sets both underline bars
                // to 2 units or 0. The bars are only resized, not scaled.
                switchRequiresPin.Toggled += (sender, e) =>
                {
                    if (switchRequiresPin.IsToggled)
                    {
                        txtPin.ScaleTo(1, 350, Easing.SpringOut);
                        txtPinConfirm.ScaleTo(1, 350, Easing.SpringOut);
                        lblContactInfo.ScaleTo(1, 350, Easing.SpringOut);
                        lblContactInfo2.ScaleTo(1, 350, Easing.SpringOut);
                        txtPin.HeightRequest = 48;
                        txtPinConfirm.HeightRequest = 48;
                        lblContactInfo.HeightRequest = 48;
                        lblContactInfo2.HeightRequest = 48;
                        droidBottomBorderConfPin.HeightRequest = 2;
                        droidBottomBorderPin.HeightRequest = 2;

                    }
                    else
                    {
                        txtPin.ScaleTo(0, 350, Easing.SpringOut);
                        txtPinConfirm.ScaleTo(0, 350, Easing.SpringOut);
                        lblContactInfo.ScaleTo(0, 350, Easing.SpringOut);
                        lblContactInfo2.ScaleTo(0, 350, Easing.SpringOut);
                        txtPin.HeightRequest = 0;
                        txtPinConfirm.HeightRequest = 0;
                        lblContactInfo.HeightRequest = 0;
                        lblContactInfo2.HeightRequest = 0;
                        droidBottomBorderConfPin.HeightRequest = 0;
                        droidBottomBorderPin.HeightRequest = 0;

                    }
                };


                CustomButton btnUpdate = new CustomButton
                {
                    Text = ConfigurationProvider.OkButtonText,
                    FontAttributes = FontAttributes.Bold,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourLightBlue),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = 48,
                    TextColor = Color.White,
                    BorderRadius = 10,
                    FontSize = 15
                };

                // Mirrors the iOS click handler step for step. It saves with no PIN when the
                // switch is off, and otherwise checks both entries are filled and equal before
                // saving the first entry's text.
                btnUpdate.Clicked += async (sender, e) =>
                {

                    Operation opPreference;

                    if (!switchRequiresPin.IsToggled)
                    {
                        // The flag is again the inverse of the switch, and the PIN argument is an
                        // empty string because no entry is read on this path.
                        opPreference = pageprovider.UpdatePinPreference(true, string.Empty);

                        if (opPreference.Result == OperationResult.Failure)
                        {
                            await App.Current.MainPage.DisplayAlert(opPreference.Name, opPreference.Message, ConfigurationProvider.CloseButtonText);
                            return;
                        }

                        await App.Current.MainPage.DisplayAlert(ConfigurationProvider.PreferencesOperationName, ConfigurationProvider.PreferencesSuccessfulSaveMessage, ConfigurationProvider.CloseButtonText);
                        masterDetailPage.IsPresented = false;

                    }
                    else
                    {

                        // Whitespace-only input counts as missing, so "   " in either entry gives
                        // the missing-PIN alert rather than a call to the provider.
                        if (string.IsNullOrWhiteSpace(txtPin.Text) || string.IsNullOrWhiteSpace(txtPinConfirm.Text))
                        {
                            await App.Current.MainPage.DisplayAlert(ConfigurationProvider.PreferencesOperationName, ConfigurationProvider.PreferencesPinMissingMessage, ConfigurationProvider.CloseButtonText);
                            return;
                        }

                        if (txtPin.Text != txtPinConfirm.Text)
                        {
                            await App.Current.MainPage.DisplayAlert(ConfigurationProvider.PreferencesOperationName, ConfigurationProvider.PreferencesPinMismatchMessage, ConfigurationProvider.CloseButtonText);
                            return;
                        }

                        opPreference = pageprovider.UpdatePinPreference(false, txtPin.Text);

                        if (opPreference.Result == OperationResult.Failure)
                        {
                            await App.Current.MainPage.DisplayAlert(opPreference.Name, opPreference.Message, ConfigurationProvider.CloseButtonText);
                            return;
                        }

                        await App.Current.MainPage.DisplayAlert(ConfigurationProvider.PreferencesOperationName, ConfigurationProvider.PreferencesSuccessfulSaveMessage, ConfigurationProvider.CloseButtonText);
                        // The success alert is awaited before the master pane is hidden, so the
                        // menu closes only after the user dismisses it.
                        masterDetailPage.IsPresented = false;
                    }

                };





                // This uses the same star, 48, 48, 48, star row layout as iOS. That keeps the two
                // platforms' forms the same height for a given page size.
                Grid layout = new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColorDarkBlue),
                    Padding = new Thickness(20),
                    RowDefinitions =
                    {

                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                        new RowDefinition {Height = new GridLength(48, GridUnitType.Absolute)},
                        new RowDefinition {Height = new GridLength(48, GridUnitType.Absolute)},
                        new RowDefinition {Height = new GridLength(48, GridUnitType.Absolute)},
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}

                    },
                    ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } },
                };

                layout.Children.Add(txtPin, 0, 0);
                // Each underline is added right after its entry in the same cell. Being added
                // later puts it above the entry, which keeps the lifted bar visible over the
                // entry's bottom edge.
                layout.Children.Add(droidBottomBorderPin, 0, 0);
                layout.Children.Add(txtPinConfirm, 0, 1);
                layout.Children.Add(droidBottomBorderConfPin, 0, 1);
                layout.Children.Add(lblContactInfo, 0, 2);
                layout.Children.Add(lblContactInfo2, 0, 2);
                layout.Children.Add(lblRequiresPin, 0, 3);
                layout.Children.Add(switchRequiresPin, 0, 3);
                layout.Children.Add(btnUpdate, 0, 4);

                return layout;

            }
            catch (Exception ex)
            {

                // Any failure while building the Android form is rethrown with the same prefix as
                // the constructor uses. Reaching the constructor's catch, it gets wrapped once
                // more, so the final message repeats the prefix.
                throw new Exception("Preferences page could not load. More details: " + ex.Message);
            }
        }


    }
}
