using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Properties;
using SpinFire.ViewModels;

namespace SpinFire.Managers
{
    /// <summary>
    /// Shows the telemetry disclaimer on the first start; once it has closed it is not shown again.
    /// </summary>
    public class TelemetryDisclaimerManager : ITelemetryDisclaimerManager
    {
        public void DisplayStartupDisclaimer(IWindowManager windowsManager, IEventAggregator events)
        {
            windowsManager.ShowDialog(new TelemetryViewModel());
            TelemetrySettings.Default.FirstStartup_11_10_2 = false;
            TelemetrySettings.Default.Save();
        }
    }
}
