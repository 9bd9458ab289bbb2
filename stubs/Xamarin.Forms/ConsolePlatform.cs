// Stand-in for a Xamarin.Forms platform (what Xamarin.Forms.Platform.Android is to GALNORA.Droid): a plain console.
// It shows the current page as text, prints each alert and opened address, and reads one command a line:
//   N value   type value into entry N, or pick the first item of picker N that starts with value
//   N         click button N, toggle switch N or tap image N
//   q         quit
// An element with Scale 0, Opacity 0, HeightRequest 0 or IsVisible false is hidden, as on a screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Xamarin.Forms
{
    public class ConsolePlatform
    {
        private readonly TextReader _input;
        private readonly TextWriter _output;
        private Application _application;

        public ConsolePlatform(TextReader input, TextWriter output)
        {
            _input = input;
            _output = output;
        }

        /// <summary>
        /// As a MainActivity's LoadApplication: starts the app, then shows its page and takes commands until q
        /// </summary>
        public void LoadApplication(Application application)
        {
            Start(application);
            // Unlike a real LoadApplication, which returns and lets the platform run the app, this
            // call blocks reading commands until q or the end of input.
            while (true)
            {
                _output.Write(Render() + "> ");
                string command = _input.ReadLine();
                if (command == null || command.Trim() == "q")
                    return;

                try
                {
                    Execute(command);
                }
                catch (Exception e)
                {
                    _output.WriteLine("ERROR " + e.Message);
                }
            }
        }

        public void Start(Application application)
        {
            _application = application;
            application.Out = _output;
            Pump.Run(application.SendStart);
        }

        public void Execute(string command)
        {
            string[] parts = command.Trim().Split(' ', 2);
            List<View> controls = new List<View>();
            Walk(_application.MainPage, new StringBuilder(), controls);
            if (!int.TryParse(parts[0], out int number) || number < 1 || number > controls.Count)
            {
                _output.WriteLine("UNKNOWN COMMAND " + command);
                return;
            }

            View control = controls[number - 1];
            string value = parts.Length > 1 ? parts[1] : string.Empty;
            Pump.Run(() =>
            {
                switch (control)
                {
                    case Entry entry:
                        entry.Text = value;
                        break;
                    case Picker picker:
                        // A value that starts no item gives FindIndex's -1, which clears the
                        // selection.
                        picker.SelectedIndex = picker.Items.ToList().FindIndex(item => item.StartsWith(value, StringComparison.OrdinalIgnoreCase));
                        break;
                    case Switch toggle:
                        toggle.IsToggled = !toggle.IsToggled;
                        break;
                    case Button button:
                        button.SendClicked();
                        break;
                    default:
                        // Any other control is tapped: only its tap recognizers run, and Walk
                        // lists only images that have one.
                        foreach (TapGestureRecognizer recognizer in control.GestureRecognizers)
                            recognizer.SendTapped(control);
                        break;
                }
            });
        }

        public string Render()
        {
            StringBuilder screen = new StringBuilder();
            screen.AppendLine("== " + _application.MainPage?.GetType().Name + " ==");
            Walk(_application.MainPage, screen, new List<View>());
            return screen.ToString();
        }

        private static void Walk(object element, StringBuilder screen, List<View> controls)
        {
            switch (element)
            {
                case MasterDetailPage page:
                    Walk(page.Detail, screen, controls);
                    if (page.IsPresented)
                    {
                        screen.AppendLine("-- menu --");
                        Walk(page.Master, screen, controls);
                    }
                    break;
                case NavigationPage page:
                    Walk(page.Root, screen, controls);
                    break;
                case ContentPage page:
                    Walk(page.Content, screen, controls);
                    break;
                case VisualElement view when view.Scale == 0 || view.Opacity == 0 || view.HeightRequest == 0 || !view.IsVisible:
                    break;
                case StackLayout layout:
                    foreach (View child in layout.Children)
                        Walk(child, screen, controls);
                    break;
                case Grid layout:
                    foreach (View child in layout.Children)
                        Walk(child, screen, controls);
                    break;
                case Label label when !string.IsNullOrEmpty(label.Text):
                    screen.AppendLine(label.Text);
                    break;
                case Entry entry:
                    string text = entry.IsPassword ? new string('*', (entry.Text ?? string.Empty).Length) : entry.Text;
                    AddControl(screen, controls, entry, "Entry " + entry.Placeholder + ": " + text);
                    break;
                case Picker picker:
                    AddControl(screen, controls, picker, "Picker " + picker.Title + ": " + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : string.Empty));
                    break;
                case Switch toggle:
                    AddControl(screen, controls, toggle, "Switch " + (toggle.IsToggled ? "on" : "off"));
                    break;
                case Button button:
                    AddControl(screen, controls, button, "Button " + button.Text);
                    break;
                case Image image when image.GestureRecognizers.Count > 0:
                    AddControl(screen, controls, image, "Image " + image.Source?.File);
                    break;
                case Image image:
                    screen.AppendLine("(image " + image.Source?.File + ")");
                    break;
            }
        }

        private static void AddControl(StringBuilder screen, List<View> controls, View control, string text)
        {
            controls.Add(control);
            screen.AppendLine("[" + controls.Count + "] " + text);
        }

        /// <summary>
        /// Runs an action and every continuation its async handlers post, on this thread, until none is pending:
        /// a click's alert or new page is there before the next command is read.
        /// </summary>
        private sealed class Pump : SynchronizationContext
        {
            private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
            private int _operations;

            public override void Post(SendOrPostCallback callback, object state)
            {
                _queue.Add(() => callback(state));
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref _operations);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref _operations);
                _queue.Add(() => { });
            }

            public static void Run(Action action)
            {
                Pump pump = new Pump();
                SynchronizationContext previous = Current;
                SetSynchronizationContext(pump);
                try
                {
                    action();
                    // Unlike a UI thread's loop, which runs for the app's life, this drains only
                    // while an async void operation is open or work is queued, then returns.
                    while (Volatile.Read(ref pump._operations) > 0 || pump._queue.Count > 0)
                        pump._queue.Take()();
                }
                finally
                {
                    SetSynchronizationContext(previous);
                }
            }
        }
    }
}
