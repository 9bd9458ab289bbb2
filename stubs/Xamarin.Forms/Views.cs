// Stand-in for Xamarin.Forms' views, their values and animations: only the members GALNORA calls.
// No images or fonts are loaded and animations end at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public enum LayoutOptions { Start, Center, End, Fill }

    public enum FontAttributes { None, Bold }

    public enum TextAlignment { Start, Center, End }

    public enum Aspect { AspectFit }

    public enum Easing { CubicIn, CubicInOut, SpringIn, SpringOut }

    public struct Color
    {
        private readonly string _hex;

        private Color(string hex)
        {
            _hex = hex;
        }

        public static Color White
        {
            get { return FromHex("#FFFFFF"); }
        }

        public static Color Transparent
        {
            get { return FromHex("#00FFFFFF"); }
        }

        /// <summary>
        /// Keeps the string unparsed, where Xamarin.Forms parses it into red, green, blue and
        /// alpha, so ToString here gives the hex back.
        /// </summary>
        public static Color FromHex(string hex)
        {
            return new Color(hex);
        }

        public override string ToString()
        {
            return _hex;
        }
    }

    public class VisualElement
    {
        public double Opacity { get; set; } = 1;
        public double Scale { get; set; } = 1;
        public double TranslationX { get; set; }
        public double TranslationY { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public double HeightRequest { get; set; } = -1;
        public double WidthRequest { get; set; } = -1;
        public double MinimumHeightRequest { get; set; } = -1;
        public Color BackgroundColor { get; set; }
    }

    public class View : VisualElement
    {
        public LayoutOptions VerticalOptions { get; set; }
        public LayoutOptions HorizontalOptions { get; set; }
        public List<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();
    }

    public static class ViewExtensions
    {
        /// <summary>
        /// These animations set the final value at once and ignore length and easing, where
        /// Xamarin.Forms animates over length milliseconds.
        /// </summary>
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length, Easing easing)
        {
            view.Opacity = opacity;
            return Task.FromResult(true);
        }

        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length, Easing easing)
        {
            view.Scale = scale;
            return Task.FromResult(true);
        }

        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length, Easing easing)
        {
            view.TranslationX = x;
            view.TranslationY = y;
            return Task.FromResult(true);
        }
    }

    public class Label : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }
        public TextAlignment XAlign { get; set; }
        public TextAlignment YAlign { get; set; }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public double FontSize { get; set; }
        public int BorderRadius { get; set; }

        public event EventHandler Clicked;

        /// <summary>
        /// Raises Clicked only; the stub has no Command, which Xamarin.Forms also runs on a click.
        /// </summary>
        public void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue)
        {
            OldTextValue = oldTextValue;
            NewTextValue = newTextValue;
        }

        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public class Entry : View
    {
        private string _text;

        public string Placeholder { get; set; }
        public Color TextColor { get; set; }
        public bool IsPassword { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get { return _text; }
            set
            {
                string oldText = _text;
                if (oldText == value)
                    return;
                _text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs(oldText, value));
            }
        }
    }

    public class Picker : View
    {
        public string Title { get; set; }
        /// <summary>
        /// This stub has no SelectedIndexChanged event, which Xamarin.Forms raises when the index
        /// changes.
        /// </summary>
        public int SelectedIndex { get; set; } = -1;
        public IList<string> Items { get; } = new List<string>();
    }

    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool value)
        {
            Value = value;
        }

        public bool Value { get; }
    }

    public class Switch : View
    {
        private bool _isToggled;

        public event EventHandler<ToggledEventArgs> Toggled;

        public bool IsToggled
        {
            get { return _isToggled; }
            set
            {
                if (_isToggled == value)
                    return;
                _isToggled = value;
                Toggled?.Invoke(this, new ToggledEventArgs(value));
            }
        }
    }

    public class BoxView : View
    {
    }

    public class ActivityIndicator : View
    {
        public bool IsRunning { get; set; }
    }

    public class ProgressBar : View
    {
        public double Progress { get; set; }

        /// <summary>
        /// Sets Progress at once, ignoring length and easing, instead of animating.
        /// </summary>
        public Task<bool> ProgressTo(double value, uint length, Easing easing)
        {
            Progress = value;
            return Task.FromResult(true);
        }
    }

    public class ImageSource
    {
        internal string File { get; private set; }

        public static ImageSource FromFile(string file)
        {
            return new ImageSource { File = file };
        }

        public static implicit operator ImageSource(string file)
        {
            return FromFile(file);
        }
    }

    public class Image : View
    {
        public Aspect Aspect { get; set; }
        public ImageSource Source { get; set; }
    }

    public class TapGestureRecognizer
    {
        public event EventHandler Tapped;

        public void SendTapped(View sender)
        {
            Tapped?.Invoke(sender, EventArgs.Empty);
        }
    }
}
