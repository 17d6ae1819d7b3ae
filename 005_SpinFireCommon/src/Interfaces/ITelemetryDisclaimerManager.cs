using Caliburn.Micro;

namespace SpinFire.Common.Interfaces;

/// <summary>
/// Interface for managing telemetry disclaimer display and settings.
/// </summary>
public interface ITelemetryDisclaimerManager
{
    /// <summary>
    /// Displays the startup telemetry disclaimer when necessary.
    /// </summary>
    void DisplayStartupDisclaimer(IWindowManager windowsManager, IEventAggregator events);
}
