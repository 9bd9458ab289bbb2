// Stand-in for Xamarin.Forms' pages: only the members GALNORA calls.
using System;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Page
    {
        public string Title { get; set; }

        /// <summary>
        /// Prints the alert and completes at once; in Xamarin.Forms the task completes when the
        /// user dismisses the alert.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            Application.Current.Out.WriteLine("ALERT " + title + ": " + message + " [" + cancel + "]");
            return Task.CompletedTask;
        }
    }

    public class ContentPage : Page
    {
        public View Content { get; set; }
    }

    public class NavigationPage : Page
    {
        public NavigationPage(Page root)
        {
            Root = root;
        }

        internal Page Root { get; }

        public static void SetHasNavigationBar(Page page, bool value)
        {
            // A console has no navigation bar
        }
    }

    public enum MasterBehavior
    {
        Default,
        Split
    }

    public class MasterDetailPage : Page
    {
        private bool _isPresented;

        public Page Master { get; set; }

        public Page Detail { get; set; }

        public MasterBehavior MasterBehavior { get; set; }

        public event EventHandler IsPresentedChanged;

        public bool IsPresented
        {
            get { return _isPresented; }
            set
            {
                if (_isPresented == value)
                    return;
                _isPresented = value;
                IsPresentedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
