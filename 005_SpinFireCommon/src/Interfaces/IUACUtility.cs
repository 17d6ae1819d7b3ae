using System.Diagnostics;

namespace SpinFire.Common.Interfaces;
/// <summary>
/// Interface for UAC (User Account Control) utility methods.
/// </summary>
public interface IUACUtility
{
    /// <summary>
    /// Gets a value indicating whether the current process is elevated (running with administrator privileges).
    /// </summary>
    bool IsProcessElevated { get; }

    /// <summary>
    /// Determines whether the specified process is elevated.
    /// </summary>
    /// <param name="process">The process to check.</param>
    /// <param name="writeToLog">Whether to write the elevation status to the log.</param>
    /// <returns>True if the process is elevated; otherwise, false.</returns>
    bool IsElevated(Process process, bool writeToLog = true);
}
