/*
 * Centers the splash window on the monitor where the saved Left, Top, Width and Height settings
 * place the main window, and exposes a ProgressValue that notifies the view on every change. When
 * no monitor matches, the first screen is used and its origin is saved back into the settings.
 */
using Caliburn.Micro;
using System.Drawing;
using System.Windows;

namespace SpinFire.ViewModels
{
    public class SplashScreenViewModel : Screen
    {
        private double _progressValue;

        public double ProgressValue
        {
            get => _progressValue;

            set
            {
                _progressValue = value;
                NotifyOfPropertyChange(() => ProgressValue);
            }
        }

        private static System.Drawing.Rectangle GetMonitor()
        {
            var rect = new System.Drawing.Rectangle((int)Common.Properties.Settings.Default.Left, (int)Common.Properties.Settings.Default.Top,
                (int)Common.Properties.Settings.Default.Width, (int)Common.Properties.Settings.Default.Height);

            // The first screen whose working area overlaps the saved rectangle at all wins, and
            // its full bounds are returned rather than its working area.
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                if (screen.WorkingArea.IntersectsWith(rect))
                {
                    return screen.Bounds;
                }
            }

            var primaryScreenBounds = System.Windows.Forms.Screen.AllScreens[0].Bounds;

            Common.Properties.Settings.Default.Left = primaryScreenBounds.Left;
            Common.Properties.Settings.Default.Top = primaryScreenBounds.Top;
            Common.Properties.Settings.Default.Save();

            return primaryScreenBounds;
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            if (!(view is Window screen))
            {
                return;
            }

            var workingArea = GetMonitor();

            // Example: bounds with Left 1920 and Width 1920 and a 600-wide window give Left = 1920
            // + (1920 - 600) / 2 = 2580.
            screen.Left = workingArea.Left + ((workingArea.Width - screen.Width) / 2);
            screen.Top = workingArea.Top + ((workingArea.Height - screen.Height) / 2);
        }
    }
}
