/*
 * Shows a splash screen that fades in a logo and a two-line "SECURE CONNECT" caption in the top
 * part of the page, with an empty progress bar below them. Transition then fills that bar over
 * four seconds and replaces the application's main page with whatever the given PageProvider
 * returns from Home. The constructor builds the progress bar that Transition animates, so
 * Transition depends on a constructed page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNORA.Objects
{
    public class SplashGeneration : ContentPage
    {
        Grid outerGrid;
        Grid grid;
        ProgressBar progress;
        public SplashGeneration()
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
                    Source = ImageSource.FromFile("logo.png"),
                    Opacity = 0
                };
                // FadeTo is not awaited, so the constructor returns while the logo fades from
                // opacity 0 to 1 over 800 ms.
                logo.FadeTo(1, 800, Easing.CubicInOut);
                // The bar starts at 0 and is filled only by Transition. Its downward offset is 48
                // on iOS and 22.8 on other platforms.
                progress = new ProgressBar { Progress = 0, VerticalOptions = LayoutOptions.End, TranslationY = (Device.OS == TargetPlatform.iOS ? 48 : 22.8), HeightRequest = 50, MinimumHeightRequest = 50 };
                var labelSECURE = new CustomLabel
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
                var labelCONNECT = new CustomLabel
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Text = "CONNECT",
                    FontSize = 17,
                    FontFamily = "ModenaRegular",
                    TextColor = Color.FromHex(ConfigurationProvider.AppColourGrey)
                };
                var secureConnectLayout = new StackLayout
                {                    
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    TranslationY = 147,
                    Opacity = 0,
                    WidthRequest = 160,
                    Children = { labelSECURE, labelCONNECT },
                    Spacing = 0
                };
                // Like the logo fade, this fade is not awaited, so both run together over the same
                // 800 ms.
                secureConnectLayout.FadeTo(1, 800, Easing.CubicInOut);
                // The two star rows split the height 2:1. For example, a page 900 units tall gives
                // the logo row 600 and the progress row 300.
                grid = new Grid { RowDefinitions = { new RowDefinition { Height = new GridLength(2, GridUnitType.Star) }, new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } }, ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) } } };
                grid.Children.Add(logo, 0, 0);
                // The logo and the caption share row 0. Their different TranslationY values, 48
                // and 147, move them apart vertically so they do not sit on top of each other.
                grid.Children.Add(secureConnectLayout, 0, 0);
                grid.Children.Add(progress, 0, 1);
                Content = grid;
            }
            catch(Exception ex)
            {
                // Only the message is carried into the new Exception.
                throw new Exception(ex.Message);
            }
        }
        public async Task Transition(PageProvider pageProvider)
        {
            try
            {                
                // The main page is swapped only after the 4000 ms animation completes. An error
                // from the animation or from Home is rethrown with a prefix describing the failed
                // transition.
                await progress.ProgressTo(1, 4000, Easing.SpringIn);
                Application.Current.MainPage = pageProvider.Home();
            }
            catch(Exception ex)
            {
                throw new Exception("Splash page could not transition to registration screen. More details: " + ex.Message);
            }
        }
    }
}
