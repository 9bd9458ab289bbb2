/*
 * Shows a splash screen that fades in a logo and caption above a progress bar, with a PIN login
 * panel stacked under it in the same grid cell. The constructor builds both layers and hooks the
 * SAVE button to the page provider's login check. Transition fills the progress bar, then slides
 * the splash layer up and the login panel into view. The progress, grid and outerGrid fields carry
 * the built views from the constructor to Transition. When the PIN is accepted, the app's main
 * page is replaced with the provider's home page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using ExtendedEntryControl.Forms.Plugin.Abstractions;

namespace GALNORA.Objects
{
	public class SplashLogin : ContentPage
	{
		ProgressBar progress;

		Grid grid, outerGrid;
        /// <summary>
        /// Only one of the two PIN entries is created, chosen by Device.OS, and the other stays
        /// null. Every later use repeats the same platform test so that the null one is never
        /// touched.
        /// </summary>
        ExtendedEntry pinCode_Droid;
        iOSEntry pinCode_iOS;

		public SplashLogin(PageProvider pageProvider)
		{
			try
			{
				var logo = new Image
				{
				   Aspect = Aspect.AspectFit,
				   VerticalOptions = LayoutOptions.Center,
				   HorizontalOptions = LayoutOptions.Fill,
				   WidthRequest = 109,
				   TranslationY = 48,
				   Opacity = 0
				};

				logo.Source = ImageSource.FromFile("logo.png");

				// The fade is not awaited, so it runs while the constructor goes on building the
				// rest of the page.
				logo.FadeTo(1, 800, Easing.CubicInOut);

				progress = new ProgressBar
				{
					Progress = 0,
					VerticalOptions = LayoutOptions.End,
					TranslationY = Device.OS == TargetPlatform.iOS ? 48 : 22.8,
					HeightRequest = 50,
					MinimumHeightRequest = 50
				};

				var securePart = new CustomLabel
				{
					Text = "SECURE",

					FontSize = 17,

					TextColor = Color.FromHex(ConfigurationProvider.AppColourGrey),

					XAlign = TextAlignment.Center,

					WidthRequest = 160,

					FontFamily = "ModenaRegular",

					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};

				var connectPart = new CustomLabel()
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Text = "CONNECT",
					FontSize = 17,
					FontFamily = "ModenaRegular",
					TextColor = Color.FromHex(ConfigurationProvider.AppColourGrey),
				};

				var secureConnectLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					TranslationY = 147,
					Opacity = 0,
					WidthRequest = 160,
					Children =
					{
						securePart, connectPart
					},
					Spacing = 0
				};

				secureConnectLayout.FadeTo(1, 800, Easing.CubicInOut);

				// The two star rows split the height 2:1. The logo and the SECURE CONNECT caption
				// overlap in the top two thirds, and the progress bar sits in the bottom third.
				grid = new Grid
				{
					RowDefinitions = new RowDefinitionCollection
					{
						new RowDefinition {Height = new GridLength(2, GridUnitType.Star)},
						new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
					},
					ColumnDefinitions = new ColumnDefinitionCollection
					{
						new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
					}
				};

				grid.Children.Add(logo, 0, 0);

				grid.Children.Add(secureConnectLayout, 0, 0);

				grid.Children.Add(progress, 0, 1);

				var loginLabel = new CustomLabel
				{
					Text = "     Login",
					FontAttributes = FontAttributes.Bold,
					FontSize = 20,
					TextColor = Color.FromHex(ConfigurationProvider.AppColourGrey),
					BackgroundColor = Color.Transparent,
					VerticalOptions = LayoutOptions.Center,
				};

				var disclaimerLabel = new CustomLabel
				{
					Text = ConfigurationProvider.ClientContactMessage,
					FontSize = 11,
					BackgroundColor = Color.Transparent,
					VerticalOptions = LayoutOptions.Start,
					TextColor = Color.White
				};

				var innerSection = new StackLayout
				{
					BackgroundColor = Color.White,
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Padding = new Thickness(15),
					Spacing = 3,
					Children = {
						 loginLabel
					}
				};

				if (Device.OS == TargetPlatform.iOS)
				{
					pinCode_iOS = new iOSEntry(new EntryParams(4, EntryType.Numbers, false))
					{
						VerticalOptions = LayoutOptions.Center,
						HeightRequest = 45,
						TextColor = Color.White,
						BackgroundColor = Color.Transparent,
						Placeholder = "PIN"
					};
				}
				else
				{
					pinCode_Droid = new DroidEntry(new EntryParams(4, EntryType.Numbers, false))
					{
						VerticalOptions = LayoutOptions.Center,
						HeightRequest = 45,
						TextColor = Color.White,
						BackgroundColor = Color.Transparent,
						Placeholder = "PIN",
						PlaceholderTextColor = Color.White
					};
				}

				// Scale 0 hides the error banner until a rejected or empty PIN scales it to 1.
				// Nothing shown here scales it back down, so it stays visible after later
				// attempts.
				var lblerror = new CustomLabel
				{
					Text = "INVALID PIN HAS BEEN ENTERED",
					HeightRequest = 25, 
					YAlign = TextAlignment.Center,
					BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourPurple),
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					WidthRequest = 330,
					FontSize = 10,
					TranslationY = 37,
					XAlign = TextAlignment.Center,
					TextColor = Color.White,
					Scale = 0
				};

				var saveButton = new CustomButton
				{
					Text = "SAVE",
					BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourLightBlue),
					VerticalOptions = LayoutOptions.End,
					HorizontalOptions = LayoutOptions.Fill,
					HeightRequest = 48,
					TextColor = Color.White
				};

				saveButton.Clicked += (sender, e) =>
				{
					// Reads from the entry built for this platform, using the same Device.OS test
					// as construction.
					var pin = Device.OS == TargetPlatform.iOS ? pinCode_iOS.Text : pinCode_Droid.Text;

					// An empty or blank PIN shows the error banner without calling the provider.
					if (string.IsNullOrWhiteSpace(pin))
					{
						lblerror.ScaleTo(1, 250, Easing.CubicIn);
						return;
					}

					// The outcome is split three ways. Failure shows an alert with the result's
					// name and message. Success with a false Response shows the error banner.
					// Success with a true Response switches to the home page. Any other Result
					// value leaves the page unchanged.
					var attemptLogin = pageProvider.AttemptToLoginIsSuccessful(pin);

					if (attemptLogin.Result == OperationResult.Failure)
					{
						Application.Current.MainPage.DisplayAlert(attemptLogin.Name, attemptLogin.Message, ConfigurationProvider.CloseButtonText);
						return;
					}
					else if (attemptLogin.Result == OperationResult.Success)
					{
						// Response has to hold a boxed bool, or the unboxing cast throws.
						var response = (bool)attemptLogin.Response;
						if (!response)
						{
							lblerror.ScaleTo(1, 250, Easing.CubicIn);
							return;
						}

						Application.Current.MainPage = pageProvider.Home();
					}
				};

				var logoTag = new Image
				{
					Aspect = Aspect.AspectFit,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.End,
					WidthRequest = 45,
					Source = ConfigurationProvider.LogoImage
				};

				var appName = new CustomLabel
				{
					Text = ConfigurationProvider.AppName.ToUpper(),
					TextColor = Color.White,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
				};

				// Rows are star, 48 units, star and star. The PIN entry goes in row 0, the
				// disclaimer in row 1, and the button and error banner share row 3, leaving row 2
				// as empty space.
				var outerInnerSection = new Grid
				{
					VerticalOptions = LayoutOptions.Center,
					BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourBlue),
					Padding = new Thickness(20),
					RowDefinitions = new RowDefinitionCollection
					{
						new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
						new RowDefinition {Height = new GridLength(48, GridUnitType.Absolute)},
						new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}, 
						new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
					},
					ColumnDefinitions = new ColumnDefinitionCollection
					{
						new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
					}
				};

				var pinBottomBorder = new BoxView{
					BackgroundColor = Color.FromHex("#80c3dc"),
					HeightRequest = 2,
					VerticalOptions = LayoutOptions.End,
					HorizontalOptions = LayoutOptions.Fill,
					TranslationY = -5
				};

				if (Device.OS == TargetPlatform.iOS)
					outerInnerSection.Children.Add(pinCode_iOS, 0, 0);
				else
				{
					outerInnerSection.Children.Add(pinCode_Droid, 0, 0);
					// On Android a 2-unit line is drawn at the bottom of the entry's cell and
					// lifted 5 units, as an underline for the PIN field.
					outerInnerSection.Children.Add(pinBottomBorder, 0, 0);
				}

				outerInnerSection.Children.Add(disclaimerLabel, 0, 1);

				outerInnerSection.Children.Add(saveButton, 0, 3);
				// Added after the button, so the banner draws on top of it. Its TranslationY of 37
				// shifts it downward from the centre of the row.
				outerInnerSection.Children.Add(lblerror, 0, 3);

				// Rows are a 70-unit header holding the Login title, a flexible body holding the
				// PIN panel, and a 52-unit footer where the logo tag (right-aligned) and the app
				// name (centred) overlap.
				outerGrid = new Grid
				{
					RowSpacing = 0,
					BackgroundColor = Color.FromHex(ConfigurationProvider.AppColourBlue),
					RowDefinitions = new RowDefinitionCollection
					{
						new RowDefinition {Height = new GridLength(70, GridUnitType.Absolute)},
						new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
						new RowDefinition {Height = new GridLength(52, GridUnitType.Absolute)}
					},
					ColumnDefinitions = new ColumnDefinitionCollection
					{
						new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
					}
				};
					
				outerGrid.Children.Add(innerSection, 0, 0);

				// Starts 600 units down, out of view, until Transition moves it back to 0.
				outerGrid.TranslationY = 600;

				outerGrid.Children.Add(outerInnerSection, 0, 1);

				outerGrid.Children.Add(logoTag, 0, 2);
				outerGrid.Children.Add(appName, 0, 2);

				var mStack = new StackLayout
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Children = {
						grid,
						outerGrid
					}
				};

				grid.TranslationY = 0;
				grid.BackgroundColor = Color.White;

				var mGrid = new Grid
				{
					RowDefinitions = new RowDefinitionCollection
					{
						new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
					},
					ColumnDefinitions = new ColumnDefinitionCollection
					{
						new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
					}
				};

				try
				{
					// outerGrid is added before grid, so grid is drawn above it in the shared
					// cell. The white splash covers the login panel until Transition slides it
					// away.
					mGrid.Children.Add(outerGrid, 0, 0);
				}
				catch (Exception ex)
				{
					throw new Exception(string.Format("Splash page could not load. More details: {0}", ex.Message));
				}

				mGrid.Children.Add(grid, 0, 0);

				Content = mGrid;
			}
			catch (Exception ex)
			{
				// Any construction error is rethrown as a plain Exception. Only the original
				// message text is carried into the new one.
				throw new Exception(string.Format("Splash page could not load. More details: {0}", ex.Message));
			}
		}

		/// <summary>
		/// Awaits the 4000 ms progress fill and then starts both slides without awaiting them. The
		/// returned task therefore completes as soon as the slides begin, not when they finish.
		/// grid moves to -800 over 800 ms while outerGrid rises from 600 to 0 over 700 ms.
		/// </summary>
		public async Task Transition()
		{
			try
			{
				await progress.ProgressTo(1, 4000, Easing.SpringIn);
				grid.TranslateTo(0, -800, 800, Easing.CubicInOut);
				outerGrid.TranslateTo(0, 0, 700, Easing.CubicInOut);
			}
			catch (Exception ex)
			{
				// Like the constructor, this passes on only the message of the caught exception.
				throw new Exception(string.Format("Splash page could not transition to registration screen. More details: {0}", ex.Message));
			}
		}
	}
}
