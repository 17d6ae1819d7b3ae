/*
 * Backs a telemetry screen titled from the Telemetry resource and opens the end-user license
 * agreement help page through ProcessUtilities.
 */
using SpinFire.Common.Utilities;
using System.Windows;
using Caliburn.Micro;

namespace SpinFire.ViewModels
{
    public class TelemetryViewModel : Screen
    {
	    public static void OpenTermsAndConditions()
	    {
		    ProcessUtilities.LaunchDefaultProcess(ApplicationProperties.HelpEndUserLicenseAgreementPageUri.ToString());
	    }

		public TelemetryViewModel()
        {
            ScreenViewModelUtilities.SetDisplayName(this, "Telemetry");
        }
    }
}
