/*
 * Chooses the first screen at startup: OnStart calls InitialiseApp, which asks a PageProvider
 * which splash page applies and installs that page as MainPage before calling its Transition.
 */
using System;

using Xamarin.Forms;
using GALNORA.Objects;

namespace GALNORA
{
	public class App : Application
	{
		public App ()
		{
		}

		protected override void OnSleep ()
		{
			// Handle when your app sleeps
		}

		protected override void OnResume ()
		{
			// Handle when your app resumes
		}

        protected override void OnStart()
        {
            InitialiseApp();
        }

        private void InitialiseApp()
        {
            try
            {
                var pageProvider = new PageProvider();

                // Hook up the correct page in order of priority possibility
                if (pageProvider.RequiresRegistrationScreen)
                {
                    SplashRegistrationPage splashScreen = new SplashRegistrationPage(pageProvider);
                    MainPage = splashScreen;
                    splashScreen.Transition();
                }
                else if (pageProvider.RequiresLoginScreen)
                {
                    SplashLogin splashScreen = new SplashLogin(pageProvider);
                    MainPage = splashScreen;
                    splashScreen.Transition();
                }
                else
                {
                    SplashGeneration splashScreen = new SplashGeneration();
                    MainPage = splashScreen;
                    // Unlike the other two splash pages, this one receives the provider through
                    // Transition rather than through its constructor.
                    splashScreen.Transition(pageProvider);
                }
            }
            catch (Exception e)
            {
                // Any failure is rethrown as a plain Exception holding only the original message;
                // the original exception and its stack trace are not attached.
                throw new Exception("App could not be initialised. More details: " + e.Message);
            }
        }
	}
}
