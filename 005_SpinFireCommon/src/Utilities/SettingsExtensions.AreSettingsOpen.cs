using System.Configuration;
using SpinFire.Common.Properties;

namespace SpinFire.Common.Utilities;

public static partial class SettingsExtensions
{
    /// <summary>
    /// Whether the section is open to the user for reset: the shared section only in an elevated
    /// process (its provider refuses otherwise), and never the hidden sections the UI doesn't list.
    /// </summary>
    public static bool AreSettingsOpen(this ApplicationSettingsBase settings)
    {
        if (settings is SharedSettings && !UACUtilities.IsProcessElevated)
        {
            return false;
        }

        return !(settings is Settings || settings is TelemetrySettings);
    }
}
