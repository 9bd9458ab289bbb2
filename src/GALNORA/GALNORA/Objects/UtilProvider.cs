using Xamarin.Forms;

namespace GALNORA.Objects
{
    public static class UtilProvider
    {
        /// <summary>
        /// Show and run, or hide and stop, an activity indicator
        /// </summary>
        public static void SetActivityIndicator(ActivityIndicator activityIndicator, bool isRunning)
        {
            activityIndicator.IsRunning = isRunning;
            activityIndicator.IsVisible = isRunning;
        }
    }
}
