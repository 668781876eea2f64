using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;


namespace ExChartRH520
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private const int MINIMUM_SPLASH_TIME = 1700; // Miliseconds
        private const int SPLASH_FADE_TIME = 500; // Miliseconds

        protected override void OnStartup(StartupEventArgs e)
        {
            
            // Step 1 - Load the splash screen
            SplashScreen splash = new SplashScreen("images/pelraria_splash.png");
            // Show(false, true) keeps the splash from closing itself when the app loads and keeps
            // it topmost, so it stays up until Close is called below.
            splash.Show(false, true); // Show the splash screen

            // Step 2 - Start a stopwatch to check for a minimum splash screen time
            Stopwatch timer = new Stopwatch();
            timer.Start();

            // Step 4 - Load your windows but don't show it yet
            base.OnStartup(e);
            // The window is built but not shown, so its load time counts toward the splash
            // minimum.
            ExChartMain main = new ExChartMain();

            timer.Stop();

            // Calculate the Remaining Time
            int remainingTimeToShowSpash = MINIMUM_SPLASH_TIME - (int)timer.ElapsedMilliseconds;
            // Wait until the Minimum Time elapses - if it hasn't yet
            if (remainingTimeToShowSpash > 0)
            {
                // Wait until the Minimum Time elapses - if it hasn't yet
                Thread.Sleep(remainingTimeToShowSpash);
            }

            // Finally Close the Splash Screen & Display your main Window
            splash.Close(TimeSpan.FromMilliseconds(SPLASH_FADE_TIME));
            // Close returns before the fade ends, so the main window appears while the splash
            // fades.
            main.Show();
        }
    }
}
