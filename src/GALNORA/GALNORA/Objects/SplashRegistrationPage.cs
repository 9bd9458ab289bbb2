/*
 * Builds a two-stage start screen: a white splash banner with a fading logo and progress bar,
 * layered over a blue registration form that asks for a country and a cellphone number. The
 * constructor builds both layers in one root grid, and the banner is added last so it covers the
 * form at first. A caller then awaits Transition, which fills the progress bar and slides the
 * banner up and the form into view. On submit, the click handler joins the picker's dialling code
 * to the typed number, disables the form, and asks PageProvider's backend for a seed through
 * RequestSeed. On success it stores the SeedResponse on PageProvider and replaces the
 * application's main page with the activation page; on failure it clears that value and shows an
 * alert.
 */
using System;
using System.Threading.Tasks;
using ExtendedEntryControl.Forms.Plugin.Abstractions;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace GALNORA.Objects {
    /// <summary>
    /// The page keeps the controls that Transition, SetControlsEnableability and the submit handler
    /// reach after the constructor has returned; every other view stays a local in the constructor.
    /// </summary>
    public class SplashRegistrationPage : ContentPage    {        
        /// <summary>
        /// Starts at 0 in the constructor; Transition animates it to 1, and only after that
        /// finishes do the two layers start to move.
        /// </summary>
        ProgressBar _progress;
        /// <summary>
        /// Splash banner layer, the last child added to the root grid so it sits over the form
        /// until Transition moves it up by 800 units.
        /// </summary>
        Grid _grid;
        /// <summary>
        /// Registration layer: it starts with TranslationY 800, below the visible area, and
        /// Transition brings it back to 0.
        /// </summary>
        Grid _outerGrid;
        /// <summary>
        /// Built by CountryDropDownList; the click handler reads the selected item's text to get
        /// the dialling code.
        /// </summary>
        CustomPicker _country;
        /// <summary>
        /// Only one of the two cellphone fields is created, chosen by Device.OS, so the other stays
        /// null; every later use branches on Device.OS the same way to avoid touching the null one.
        /// </summary>
        ExtendedEntry _cellNumber_Droid;
        /// <summary>
        /// Set only when Device.OS is iOS; mirrors _cellNumber_Droid for that platform.
        /// </summary>
        iOSEntry _cellNumber_IOS;
        /// <summary>
        /// Disabled while a seed request is pending so the form cannot be sent twice.
        /// </summary>
        Button _btnSubmit;
        
        /// <summary>
        /// The whole build runs inside try/catch, and any failure is rethrown as a plain Exception
        /// whose message starts with "Splash page could not load" followed by the inner message.
        /// </summary>
        public SplashRegistrationPage(PageProvider pageProvider)
        {
            // Splash banner first, then the registration form, then both layers go into one root
            // grid.
            try
            {
                //create the image for the logo in the grid
                var logo = new Image
                {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Fill,
                    WidthRequest = 109,
                    TranslationY = 48,
                    Opacity = 0
                };

                // Starts at opacity 0 and TranslationY 48 (set above) and fades in over 800 ms;
                // FadeTo is not awaited, so the constructor does not wait for the fade.
                logo.Source = ImageSource.FromFile("logo.png");
                // The animation call returns at once, so the logo fades in as the page appears.
                logo.FadeTo(1, 800, Easing.CubicInOut);

                // The vertical offset is 48 on iOS and 22.8 on other platforms, which places the
                // bar lower in the banner's bottom row.
                _progress = new ProgressBar()
                {
                    Progress = 0,
                    VerticalOptions = LayoutOptions.End,
                    TranslationY = (Device.OS == TargetPlatform.iOS) ? 48 : 22.8,
                    HeightRequest = 50,
                    MinimumHeightRequest = 50
                };
                
                // Top half of the two-line "SECURE / CONNECT" tag under the logo; its width
                // matches the 160 set on the stack that holds it.
                CustomLabel lblSecure = new CustomLabel
                {
                    Text = "SECURE",
                    FontSize = 17,
                    TextColor = Color.FromHex(ConfigurationProvider.AppColourGrey),
                    XAlign = TextAlignment.Center,
                    WidthRequest = 160,
                    FontFamily = "modena_regular-webfont",
                    HorizontalOptions = LayoutOptions.Center,                    
                    VerticalOptions = LayoutOptions.Center,
                };

                // Lower label of the tag; it uses a different FontFamily string from lblSecure.
                CustomLabel lblConnect = new CustomLabel()
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Text = "CONNECT",
                    FontSize = 17,
                    FontFamily = "modenaRegular",
                    TextColor = Color.FromHex(ConfigurationProvider.AppColourGrey)
                };

                // Both labels share row 0 with the logo; TranslationY 147 pushes the tag below the
                // logo so the two do not overlap.
                var secureConnectLayout = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    TranslationY = 147,
                    Opacity = 0,
                    WidthRequest = 160,
                    Children = { lblSecure, lblConnect },
                    Spacing = 0
                };

                // Fades in together with the logo, 800 ms with the same easing, so the two appear
                // as one.
                secureConnectLayout.FadeTo(1, 800, Easing.CubicInOut);

                //create the grid which we will use to position our objects in the
                _grid = new Grid()
                {
                    RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition { Height = new GridLength(2,GridUnitType.Star)},
                        new RowDefinition { Height = new GridLength(1,GridUnitType.Star)}
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition() { Width = new GridLength(1,GridUnitType.Star)}
                    },
                };
                // Row 0 takes two thirds of the banner's height (2* against 1*); the logo and the
                // tag share it, kept apart only by their TranslationY values.
                _grid.Children.Add(logo, 0, 0);                
                // Added after the logo, so it draws over it wherever the two meet.
                _grid.Children.Add(secureConnectLayout, 0, 0);
                // Row 1, the lower third, holds only the progress bar, aligned to the end of the
                // row.
                _grid.Children.Add(_progress, 0, 1);

                //Creation of the labels and the stack panel for it
                CustomLabel lblRegistration = new CustomLabel
                {
                    Text = "Register",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 20,
                    TextColor = Color.FromHex(ConfigurationProvider.AppColourGrey),
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center
                };

                // Sits under the "Register" heading; VerticalOptions.End keeps it at the bottom of
                // its slot.
                CustomLabel lblRequiredFields = new CustomLabel
                {
                    Text = "ALL FIELDS ARE REQUIRED",
                    FontSize = 11,
                    TextColor = Color.FromHex(ConfigurationProvider.AppColourGrey),
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.End
                };

                // White header strip for the form, placed in the 70-unit first row of _outerGrid;
                // padding 15 and spacing 3 keep both labels inside it.
                StackLayout _registration = new StackLayout()
                {
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(15),
                    Spacing = 3,
                    Children = { lblRegistration, lblRequiredFields }
                };

                //Creation of the cellphone number textbox.
                //The numeric number pad
                if(Device.OS == TargetPlatform.iOS)
                {
					// EntryParams(20, EntryType.Numbers, true) is passed the same way on both
					// platforms, so the two fields are configured alike; only the platform class
					// differs.
					_cellNumber_IOS = new iOSEntry(new EntryParams(20, EntryType.Numbers, true));
                    // White text on a transparent background, so the blue registration grid shows
                    // through.
                    _cellNumber_IOS.VerticalOptions = LayoutOptions.Center;
                    _cellNumber_IOS.HeightRequest = 45;
                    _cellNumber_IOS.TextColor = Color.White;
                    _cellNumber_IOS.BackgroundColor = Color.Transparent;
                    // The iOS branch sets no placeholder colour; only the Android branch sets
                    // PlaceholderTextColor.
                    _cellNumber_IOS.Placeholder = "Cellphone Number";
                }
                else
                {
					// The field is typed ExtendedEntry but holds a DroidEntry; later code reads
					// only Text, IsEnabled and layout values.
					_cellNumber_Droid = new DroidEntry(new EntryParams(20, EntryType.Numbers, true));
					_cellNumber_Droid.VerticalOptions = LayoutOptions.Center;
					_cellNumber_Droid.HeightRequest = 45;
					_cellNumber_Droid.TextColor = Color.White;
					_cellNumber_Droid.BackgroundColor = Color.Transparent;
					// Same placeholder text as on iOS.
					_cellNumber_Droid.Placeholder = "Cellphone Number";
                    // White so the placeholder shows against the blue background, like the typed
                    // text.
                    _cellNumber_Droid.PlaceholderTextColor = Color.White;
                }

                //Country picker
                _country = CountryDropDownList();

                //Create the buttons
                _btnSubmit = new CustomButton();
                // White text on the light-blue theme colour, 48 units high, which matches the
                // 48-unit row in the register grid.
                _btnSubmit.Text = "REGISTER";
                _btnSubmit.BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourLightBlue);
                _btnSubmit.VerticalOptions = LayoutOptions.End;
                _btnSubmit.HorizontalOptions = LayoutOptions.Fill;
                _btnSubmit.HeightRequest = 48;
                _btnSubmit.TextColor = Color.White;
                // The button fills the width of its row and rests at the bottom because of
                // VerticalOptions.End.
                _btnSubmit.BorderRadius = 10;

                // Placed in the last 40-unit row of the register grid, moved down 10 units.
                var activityIndicator = new ActivityIndicator()
                {
                    VerticalOptions = LayoutOptions.End,
                    TranslationY = 10
                };
                // Called with false once before the page shows; the click handler passes true
                // before the request and false after it returns.
                UtilProvider.SetActivityIndicator(activityIndicator, false);

                // Starts at Scale 0, so it takes no visible space; the click handler scales it to
                // 1 when input is missing. It shares row 3 with the button, and TranslationY 37
                // moves it under the button.
                var lblerror = new CustomLabel()
                {
                    Text = "INVALID CELLNUMBER ENTERED",
                    HeightRequest = 25,
                    YAlign = TextAlignment.Center,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourPurple),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 300,
                    FontSize = 10,
                    TranslationY = 37,
                    XAlign = TextAlignment.Center,
                    TextColor = Color.White,
                    Scale = 0
                };

                //Event handler for the submit button
                _btnSubmit.Clicked += async (sender, e) =>
                {
                    // Reads the platform field that was created; Text can be null or empty, which
                    // the next check catches.
                    string countryCodedCellNumber = (Device.OS == TargetPlatform.iOS) ? _cellNumber_IOS.Text : _cellNumber_Droid.Text;

                    // Stops if no country is chosen (SelectedIndex -1) or the number is null,
                    // empty or whitespace only, and shows the error label over 250 ms without
                    // contacting the backend.
                    if (_country.SelectedIndex == -1 || string.IsNullOrWhiteSpace(countryCodedCellNumber))
                    {
                        // The handler waits for the scale animation to finish before it returns.
                        await lblerror.ScaleTo(1, 250, Easing.CubicIn);
                        return;
                    }

                    // Items are "Name - code" strings, so the code is taken from the text and not
                    // from a separate table.
                    string countryEntry = _country.Items[_country.SelectedIndex];
                    // LastIndexOf finds the final hyphen, so "Guinea-Bissau - 245" gives " 245"
                    // and Trim leaves "245"; the extra space in "Puerto Rico -  1939" is removed
                    // the same way. "South Africa - 27" gives "27".
                    string countryCode = countryEntry.Substring(countryEntry.LastIndexOf('-') + 1).Trim();
                    // Leading zeros of the local number are dropped before the code is prefixed:
                    // "27" and "0821234567" give "27821234567". No '+' or separator is added.
                    countryCodedCellNumber = countryCode + countryCodedCellNumber.TrimStart('0').Trim();
                    
                    // The button, picker and cellphone field are disabled before the await, so
                    // they cannot change or be clicked again while the request runs.
                    SetControlsEnableability(false);
                    
					// The indicator shows only after validation has passed.
					UtilProvider.SetActivityIndicator(activityIndicator, true); 

                    // Waits for the backend call; the UI is re-enabled only after it returns.
                    Operation operation = await RequestSeed(pageProvider,countryCodedCellNumber);
                    // Controls come back on for both outcomes, so a failed attempt can be retried.
                    SetControlsEnableability(true);
                    UtilProvider.SetActivityIndicator(activityIndicator, false);

                    // Only OperationResult.Failure takes this branch; any other result is treated
                    // as success below.
                    if(operation.Result == OperationResult.Failure) // Seed request failed
                    {
                        // Cleared so no SeedResponse from an earlier request stays on PageProvider
                        // after a failure.
                        pageProvider.SeedResponse = null;
                        // operation.Name becomes the alert title; the close text comes from
                        // ConfigurationProvider. The handler then returns and the user stays on
                        // this page.
                        await Application.Current.MainPage.DisplayAlert(operation.Name,"Your token has not been provisioned yet. Please contact your administrator",ConfigurationProvider.CloseButtonText);   
                        return;
                    }

                    // A direct cast, so on success Response must hold a SeedResponse.
                    pageProvider.SeedResponse = (SeedResponse)operation.Response;
                    
                    
                    //if successful transition over to the main menu screen
                    Application.Current.MainPage = pageProvider.Activation();

                };   

                // Small logo for the blue footer row, aligned to the right end.
                var imgLogoTag = new Image
                {
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 45,
                    Source = ConfigurationProvider.LogoImage
                };

                // Shares footer row 2 with imgLogoTag; it is centred while the logo sits at the
                // end, so they fit side by side.
                CustomLabel system_name_label = new CustomLabel()
                {
                    Text = ConfigurationProvider.AppName.ToUpper(),
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };

                //all the elements that appear in the blue grid are for the register screen
                var _registerGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourBlue),
                    Padding = new Thickness(20),
                    RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition{Height = new GridLength(1,GridUnitType.Star)},
                        new RowDefinition{Height = new GridLength(1,GridUnitType.Star)},
                        new RowDefinition{Height = new GridLength(48,GridUnitType.Absolute)},
                        new RowDefinition{Height = new GridLength(1,GridUnitType.Star)},
                        new RowDefinition{Height = new GridLength(40,GridUnitType.Absolute)}
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star)}
                    }
                };
                
                // iOS-only 1-unit white line placed at the bottom of the picker's row and lifted 5
                // units.
                var _country_hr = new BoxView()
                {
                    BackgroundColor = Color.White,
                    HeightRequest = 1,
                    TranslationY = -5,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill
                };

                // Android-only 2-unit line under the cellphone field, also lifted 5 units.
                var _cellphone_hr = new BoxView()
                {
                    BackgroundColor = Color.FromHex("#80c3dc"),
                    HeightRequest = 2,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    TranslationY = -5
                };

                // Android-only underline for the picker; same colour and height as _cellphone_hr
                // but lifted 4 units.
                var _country_droid_hr = new BoxView()
                {
                    BackgroundColor = Color.FromHex("#80c3dc"),
                    HeightRequest = 2,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    TranslationY = -4
                };

                // Row 0 gets the picker plus one underline picked by platform; any error here is
                // rewrapped with the same "Splash page could not load" prefix.
                try
                {
                    //We hide the Uderline on the country selection list that is found on iOS    
                    if (Device.OS == TargetPlatform.iOS)
                    {                        
                        // On iOS the picker is paired with the thin white line.
                        _registerGrid.Children.Add(_country, 0, 0);
                        _registerGrid.Children.Add(_country_hr, 0, 0);                            
                    }else
                    {
                        // On Android the picker is paired with the thicker coloured line.
                        _registerGrid.Children.Add(_country, 0, 0);
                        _registerGrid.Children.Add(_country_droid_hr, 0, 0);                           
                    }
                }catch(Exception e)
                {
                    throw new Exception("Splash page could not load. More details: " + e.Message);
                }

                              

                // Row 1 holds the cellphone field; only Android gets a separate underline view
                // there.
                if (Device.OS == TargetPlatform.iOS)
                {
                    _registerGrid.Children.Add(_cellNumber_IOS, 0, 1);                    
                }else
                {
                    _registerGrid.Children.Add(_cellNumber_Droid, 0, 1);
                    _registerGrid.Children.Add(_cellphone_hr, 0, 1);                    
                }
                // Row 2, 48 units, stays empty as a gap; the button is in row 3.
                _registerGrid.Children.Add(_btnSubmit, 0, 3);
                // Added after the button, so the error label draws over it where they overlap.
                _registerGrid.Children.Add(lblerror, 0, 3);
                // Row 4, the fixed 40-unit bottom row, holds only the activity indicator.
                _registerGrid.Children.Add(activityIndicator, 0, 4);

                // Rows are the 70-unit white header, the register grid in the star row, and a
                // 52-unit footer; RowSpacing 0 keeps them touching.
                _outerGrid = new Grid()
                {
                    RowSpacing = 0,
                    BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourBlue),
                    RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition{Height = new GridLength(70,GridUnitType.Absolute)},
                        new RowDefinition{Height = new GridLength(1,GridUnitType.Star)},
                        new RowDefinition{Height = new GridLength(52,GridUnitType.Absolute)}
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star)}
                    }
                };

                // The header goes in row 0, above the register grid.
                _outerGrid.Children.Add(_registration, 0, 0);
                // Starts 800 units down, out of view; Transition moves it to 0. The move must come
                // before Transition runs, or it would overwrite the animated position.
                _outerGrid.TranslationY = 800;
                // The blue register grid fills the star row between header and footer.
                _outerGrid.Children.Add(_registerGrid, 0, 1);
                _outerGrid.Children.Add(imgLogoTag, 0, 2);
                _outerGrid.Children.Add(system_name_label, 0, 2);

                // Holds both layers in a vertical stack.
                var cover = new StackLayout()
                {
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill
                };

                cover.Children.Add(_grid);
                cover.Children.Add(_outerGrid);
                // Sets the banner's start position as the origin; Transition moves it from here to
                // -800.
                _grid.TranslationY = 0;
                // White backing so the form underneath cannot be seen through the banner.
                _grid.BackgroundColor = Color.White;
                
                //The root grid that contains each part of the UI
                var rootGrid = new Grid()
                {
                    RowDefinitions = new RowDefinitionCollection()
                    {
                        new RowDefinition { Height = new GridLength(1,GridUnitType.Star)}
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection()
                    {
                        new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star)}
                    }
                };

                // Both layers share the root grid's single cell; the form goes in first so it sits
                // underneath.
                try
                {
                    // Failures are rewrapped with the same message prefix as the other catch
                    // blocks.
                    rootGrid.Children.Add(_outerGrid, 0, 0);
                }
                catch (Exception e)
                {
                    throw new Exception("Splash page could not load. More details: " + e.Message);
                }

                // Added second, so the splash banner draws over the registration form until
                // Transition moves it away.
                rootGrid.Children.Add(_grid, 0, 0);

                // Sets the root grid as the page's only content.
                Content = rootGrid;
            }
            catch(Exception e)
            {
                // Outer catch for the whole build; the message keeps the inner exception's text
                // after a fixed prefix.
                throw new Exception("Splash page could not load. More details: " + e.Message);
            }
		}
                
        // Logo animation and loading progress bar tween       
        public async Task Transition()
        {
            // Run once after the page is shown; it relies on _progress, _grid and _outerGrid set
            // in the constructor.
            try
            {
                //transition the progress bar to 100% over 4 seconds
                await _progress.ProgressTo(1, 4000, Easing.SpringIn);

                //move the splash banner upwards off the screen
                _grid.TranslateTo(0, -800, 800, Easing.CubicInOut);
                // Neither TranslateTo call is awaited: the banner moves out over 800 ms while the
                // form moves up over 700 ms. The returned Task completes once the 4-second
                // progress animation ends, before these moves finish.
                _outerGrid.TranslateTo(0, 0, 700, Easing.CubicInOut);
            }
            catch(Exception e)
            {
                // Errors are rewrapped with a transition-specific prefix and the inner message.
                throw new Exception("Splash page could not transition to registration screen. More details: " + e.Message);
            }
		}


        /// <summary>
        /// Builds the country picker; each item is "Name - dialling code", and the click handler
        /// takes everything after the last hyphen as the code.
        /// </summary>
        CustomPicker CountryDropDownList() {
            // Any failure while building is rethrown with a "Country drop down list failed"
            // prefix.
            try
            {
                // SelectedIndex 0 is set in the initializer, before any item is added.
                CustomPicker pickerCountry = new CustomPicker
                {
                    Title = "Country",
                    SelectedIndex = 0                    
                };
                // South Africa is listed first, at index 0, ahead of the alphabetical list.
                pickerCountry.Items.Add("South Africa - 27");
                // The rest of the list is alphabetical from here; the text after the last hyphen
                // must stay numeric, because the click handler joins it to the number as it
                // stands.
                pickerCountry.Items.Add("Afghanistan - 93");
                pickerCountry.Items.Add("Albania - 355");
                pickerCountry.Items.Add("Algeria - 213");
                pickerCountry.Items.Add("American Samoa - 1684");
                pickerCountry.Items.Add("Andorra - 376");
                pickerCountry.Items.Add("Angola - 244");
                pickerCountry.Items.Add("Anguilla - 1264");
                pickerCountry.Items.Add("Antarctica - 672");
                pickerCountry.Items.Add("Antigua and Barbuda - 1268");
                pickerCountry.Items.Add("Argentina - 54");
                pickerCountry.Items.Add("Armenia - 374");
                pickerCountry.Items.Add("Aruba - 297");
                pickerCountry.Items.Add("Australia - 61");
                pickerCountry.Items.Add("Austria - 43");
                pickerCountry.Items.Add("Azerbaijan - 994");
                pickerCountry.Items.Add("Bahamas - 1242");
                pickerCountry.Items.Add("Bahrain - 973");
                pickerCountry.Items.Add("Bangladesh - 880");
                pickerCountry.Items.Add("Barbados - 1246");
                pickerCountry.Items.Add("Belarus - 375");
                pickerCountry.Items.Add("Belgium - 32");
                pickerCountry.Items.Add("Belize - 501");
                pickerCountry.Items.Add("Benin - 229");
                pickerCountry.Items.Add("Bermuda - 1441");
                pickerCountry.Items.Add("Bhutan - 975");
                pickerCountry.Items.Add("Bolivia - 591");
                pickerCountry.Items.Add("Bosnia and Herzegovina - 387");
                pickerCountry.Items.Add("Botswana - 267");
                pickerCountry.Items.Add("Brazil - 55");
                pickerCountry.Items.Add("British Indian Ocean Territory - 246");
                pickerCountry.Items.Add("British Virgin Islands - 1284");
                pickerCountry.Items.Add("Brunei - 673");
                pickerCountry.Items.Add("Bulgaria - 359");
                pickerCountry.Items.Add("Burkina Faso - 226");
                pickerCountry.Items.Add("Burundi - 257");
                pickerCountry.Items.Add("Cambodia - 855");
                pickerCountry.Items.Add("Cameroon - 237");
                // Some codes appear on more than one entry, such as 1 here and for United States;
                // the picker keeps them as separate items.
                pickerCountry.Items.Add("Canada - 1");
                pickerCountry.Items.Add("Cape Verde - 238");
                pickerCountry.Items.Add("Cayman Islands - 1345");
                pickerCountry.Items.Add("Central African Republic - 236");
                pickerCountry.Items.Add("Chad - 235");
                pickerCountry.Items.Add("Chile - 56");
                pickerCountry.Items.Add("China - 86");
                // Shares 61 with Australia and Cocos Islands; each is still its own picker item.
                pickerCountry.Items.Add("Christmas Island - 61");
                pickerCountry.Items.Add("Cocos Islands - 61");
                pickerCountry.Items.Add("Colombia - 57");
                pickerCountry.Items.Add("Comoros - 269");
                pickerCountry.Items.Add("Cook Islands - 682");
                pickerCountry.Items.Add("Costa Rica - 506");
                pickerCountry.Items.Add("Croatia - 385");
                pickerCountry.Items.Add("Cuba - 53");
                pickerCountry.Items.Add("Curacao - 599");
                pickerCountry.Items.Add("Cyprus - 357");
                pickerCountry.Items.Add("Czech Republic - 420");
                pickerCountry.Items.Add("Democratic Republic of the Congo - 243");
                pickerCountry.Items.Add("Denmark - 45");
                pickerCountry.Items.Add("Djibouti - 253");
                pickerCountry.Items.Add("Dominica - 1767");
                // The text after the last hyphen is prefixed as is, so this item sends all four
                // digits.
                pickerCountry.Items.Add("Dominican Republic - 1849");
                pickerCountry.Items.Add("East Timor - 670");
                pickerCountry.Items.Add("Ecuador - 593");
                pickerCountry.Items.Add("Egypt - 20");
                pickerCountry.Items.Add("El Salvador - 503");
                pickerCountry.Items.Add("Equatorial Guinea - 240");
                pickerCountry.Items.Add("Eritrea - 291");
                pickerCountry.Items.Add("Estonia - 372");
                pickerCountry.Items.Add("Ethiopia - 251");
                pickerCountry.Items.Add("Falkland Islands - 500");
                pickerCountry.Items.Add("Faroe Islands - 298");
                pickerCountry.Items.Add("Fiji - 679");
                pickerCountry.Items.Add("Finland - 358");
                pickerCountry.Items.Add("France - 33");
                pickerCountry.Items.Add("French Polynesia - 689");
                pickerCountry.Items.Add("Gabon - 241");
                pickerCountry.Items.Add("Gambia - 220");
                pickerCountry.Items.Add("Georgia - 995");
                pickerCountry.Items.Add("Germany - 49");
                pickerCountry.Items.Add("Ghana - 233");
                pickerCountry.Items.Add("Gibraltar - 350");
                pickerCountry.Items.Add("Greece - 30");
                pickerCountry.Items.Add("Greenland - 299");
                pickerCountry.Items.Add("Grenada - 1473");
                pickerCountry.Items.Add("Guam - 1671");
                pickerCountry.Items.Add("Guatemala - 502");
                // Codes of any length are taken in full; this one is six digits.
                pickerCountry.Items.Add("Guernsey - 441481");
                pickerCountry.Items.Add("Guinea - 224");
                // The name has its own hyphen, but LastIndexOf('-') in the click handler still
                // picks the one before the code.
                pickerCountry.Items.Add("Guinea-Bissau - 245");
                pickerCountry.Items.Add("Guyana - 592");
                pickerCountry.Items.Add("Haiti - 509");
                pickerCountry.Items.Add("Honduras - 504");
                pickerCountry.Items.Add("Hong Kong - 852");
                pickerCountry.Items.Add("Hungary - 36");
                pickerCountry.Items.Add("Iceland - 354");
                pickerCountry.Items.Add("India - 91");
                pickerCountry.Items.Add("Iran - 98");
                pickerCountry.Items.Add("Iraq - 964");
                pickerCountry.Items.Add("Ireland - 353");
                pickerCountry.Items.Add("Isle of Man - 441624");
                pickerCountry.Items.Add("Israel - 972");
                pickerCountry.Items.Add("Italy - 39");
                pickerCountry.Items.Add("Ivory Coast - 225");
                pickerCountry.Items.Add("Jamaica - 1876");
                pickerCountry.Items.Add("Japan - 81");
                pickerCountry.Items.Add("Jersey - 441534");
                pickerCountry.Items.Add("Jordan - 962");
                pickerCountry.Items.Add("Kazakhstan - 7");
                pickerCountry.Items.Add("Kenya - 254");
                pickerCountry.Items.Add("Kiribati - 686");
                pickerCountry.Items.Add("Kosovo - 383");
                pickerCountry.Items.Add("Kuwait - 965");
                pickerCountry.Items.Add("Kyrgyzstan - 996");
                pickerCountry.Items.Add("Laos - 856");
                pickerCountry.Items.Add("Latvia - 371");
                pickerCountry.Items.Add("Lebanon - 961");
                pickerCountry.Items.Add("Lesotho - 266");
                pickerCountry.Items.Add("Liberia - 231");
                pickerCountry.Items.Add("Libya - 218");
                pickerCountry.Items.Add("Liechtenstein - 423");
                pickerCountry.Items.Add("Lithuania - 370");
                pickerCountry.Items.Add("Luxembourg - 352");
                pickerCountry.Items.Add("Macao - 853");
                pickerCountry.Items.Add("Macedonia - 389");
                pickerCountry.Items.Add("Madagascar - 261");
                pickerCountry.Items.Add("Malawi - 265");
                pickerCountry.Items.Add("Malaysia - 60");
                pickerCountry.Items.Add("Maldives - 960");
                pickerCountry.Items.Add("Mali - 223");
                pickerCountry.Items.Add("Malta - 356");
                pickerCountry.Items.Add("Marshall Islands - 692");
                pickerCountry.Items.Add("Mauritania - 222");
                pickerCountry.Items.Add("Mauritius - 230");
                pickerCountry.Items.Add("Mayotte - 262");
                pickerCountry.Items.Add("Mexico - 52");
                pickerCountry.Items.Add("Micronesia - 691");
                pickerCountry.Items.Add("Moldova - 373");
                pickerCountry.Items.Add("Monaco - 377");
                pickerCountry.Items.Add("Mongolia - 976");
                pickerCountry.Items.Add("Montenegro - 382");
                pickerCountry.Items.Add("Montserrat - 1664");
                pickerCountry.Items.Add("Morocco - 212");
                pickerCountry.Items.Add("Mozambique - 258");
                pickerCountry.Items.Add("Myanmar - 95");
                pickerCountry.Items.Add("Namibia - 264");
                pickerCountry.Items.Add("Nauru - 674");
                pickerCountry.Items.Add("Nepal - 977");
                pickerCountry.Items.Add("Netherlands - 31");
                pickerCountry.Items.Add("Netherlands Antilles - 599");
                pickerCountry.Items.Add("New Caledonia - 687");
                pickerCountry.Items.Add("New Zealand - 64");
                pickerCountry.Items.Add("Nicaragua - 505");
                pickerCountry.Items.Add("Niger - 227");
                pickerCountry.Items.Add("Nigeria - 234");
                pickerCountry.Items.Add("Niue - 683");
                pickerCountry.Items.Add("North Korea - 850");
                pickerCountry.Items.Add("Northern Mariana Islands - 1670");
                pickerCountry.Items.Add("Norway - 47");
                pickerCountry.Items.Add("Oman - 968");
                pickerCountry.Items.Add("Pakistan - 92");
                pickerCountry.Items.Add("Palau - 680");
                pickerCountry.Items.Add("Palestine - 970");
                pickerCountry.Items.Add("Panama - 507");
                pickerCountry.Items.Add("Papua New Guinea - 675");
                pickerCountry.Items.Add("Paraguay - 595");
                pickerCountry.Items.Add("Peru - 51");
                pickerCountry.Items.Add("Philippines - 63");
                pickerCountry.Items.Add("Pitcairn - 64");
                pickerCountry.Items.Add("Poland - 48");
                pickerCountry.Items.Add("Portugal - 351");
                // Has two spaces after the hyphen; the Trim in the click handler removes them.
                pickerCountry.Items.Add("Puerto Rico -  1939");
                pickerCountry.Items.Add("Qatar - 974");
                pickerCountry.Items.Add("Republic of the Congo - 242");
                pickerCountry.Items.Add("Reunion - 262");
                pickerCountry.Items.Add("Romania - 40");
                pickerCountry.Items.Add("Russia - 7");
                pickerCountry.Items.Add("Rwanda - 250");
                pickerCountry.Items.Add("Saint Barthelemy - 590");
                pickerCountry.Items.Add("Saint Helena - 290");
                pickerCountry.Items.Add("Saint Kitts and Nevis - 1869");
                pickerCountry.Items.Add("Saint Lucia - 1758");
                pickerCountry.Items.Add("Saint Martin - 590");
                pickerCountry.Items.Add("Saint Pierre and Miquelon - 508");
                pickerCountry.Items.Add("Saint Vincent and the Grenadines - 1784");
                pickerCountry.Items.Add("Samoa - 685");
                pickerCountry.Items.Add("San Marino - 378");
                pickerCountry.Items.Add("Sao Tome and Principe - 239");
                pickerCountry.Items.Add("Saudi Arabia - 966");
                pickerCountry.Items.Add("Senegal - 221");
                pickerCountry.Items.Add("Serbia - 381");
                pickerCountry.Items.Add("Seychelles - 248");
                pickerCountry.Items.Add("Sierra Leone - 232");
                pickerCountry.Items.Add("Singapore - 65");
                pickerCountry.Items.Add("Sint Maarten - 1721");
                pickerCountry.Items.Add("Slovakia - 421");
                pickerCountry.Items.Add("Slovenia - 386");
                pickerCountry.Items.Add("Solomon Islands - 677");
                pickerCountry.Items.Add("Somalia - 252");
                pickerCountry.Items.Add("South Korea - 82");
                pickerCountry.Items.Add("South Sudan - 211");
                pickerCountry.Items.Add("Spain - 34");
                pickerCountry.Items.Add("Sri Lanka - 94");
                pickerCountry.Items.Add("Sudan - 249");
                pickerCountry.Items.Add("Suriname - 597");
                pickerCountry.Items.Add("Svalbard and Jan Mayen - 47");
                pickerCountry.Items.Add("Swaziland - 268");
                pickerCountry.Items.Add("Sweden - 46");
                pickerCountry.Items.Add("Switzerland - 41");
                pickerCountry.Items.Add("Syria - 963");
                pickerCountry.Items.Add("Taiwan - 886");
                pickerCountry.Items.Add("Tajikistan - 992");
                pickerCountry.Items.Add("Tanzania - 255");
                pickerCountry.Items.Add("Thailand - 66");
                pickerCountry.Items.Add("Togo - 228");
                pickerCountry.Items.Add("Tokelau - 690");
                pickerCountry.Items.Add("Tonga - 676");
                pickerCountry.Items.Add("Trinidad and Tobago - 1868");
                pickerCountry.Items.Add("Tunisia - 216");
                pickerCountry.Items.Add("Turkey - 90");
                pickerCountry.Items.Add("Turkmenistan - 993");
                pickerCountry.Items.Add("Turks and Caicos Islands - 1649");
                pickerCountry.Items.Add("Tuvalu - 688");
                pickerCountry.Items.Add("U.S. Virgin Islands - 1340");
                pickerCountry.Items.Add("Uganda - 256");
                pickerCountry.Items.Add("Ukraine - 380");
                pickerCountry.Items.Add("United Arab Emirates - 971");
                pickerCountry.Items.Add("United Kingdom - 44");
                pickerCountry.Items.Add("United States - 1");
                pickerCountry.Items.Add("Uruguay - 598");
                pickerCountry.Items.Add("Uzbekistan - 998");
                pickerCountry.Items.Add("Vanuatu - 678");
                pickerCountry.Items.Add("Vatican - 379");
                pickerCountry.Items.Add("Venezuela - 58");
                pickerCountry.Items.Add("Vietnam - 84");
                pickerCountry.Items.Add("Wallis and Futuna - 681");
                pickerCountry.Items.Add("Western Sahara - 212");
                pickerCountry.Items.Add("Yemen - 967");
                pickerCountry.Items.Add("Zambia - 260");
                pickerCountry.Items.Add("Zimbabwe - 263");
                // Returned to the constructor, which stores it in _country and puts it in row 0 of
                // the register grid.
                return pickerCountry;
            }
            catch(Exception e)
            {
                // The original exception's message is kept in the new message text.
                throw new Exception("Country drop down list failed. More details: " + e.Message);
            }            
        }

        /// <summary>
        /// Turns the submit button, the country picker and the platform's cellphone field on or off
        /// together; the click handler calls it with false before the request and true after.
        /// </summary>
        void SetControlsEnableability(bool enableControls)
        {

            // Disabling the button stops a second Clicked event while the request is pending.
            _btnSubmit.IsEnabled = enableControls;
			_country.IsEnabled = enableControls;

            // Only the field created for this platform is touched; the other field is null.
            if (Device.OS == TargetPlatform.iOS)
            {
                _cellNumber_IOS.IsEnabled = enableControls;
            }else
            {
			    _cellNumber_Droid.IsEnabled = enableControls;
            }            
        }

        /// <summary>
        /// Public wrapper that passes the dialling-code-prefixed number to the backend and returns
        /// its Operation unchanged; the click handler checks Result and casts Response.
        /// </summary>
        public async Task<Operation> RequestSeed(PageProvider pageProvider, string countryCodedCellNumber)
        {
            // The call goes through pageProvider.BackendProvider, so this page needs the
            // PageProvider it was built with.
            return await pageProvider.BackendProvider.RequestSeed(countryCodedCellNumber);
        }
    }
}
