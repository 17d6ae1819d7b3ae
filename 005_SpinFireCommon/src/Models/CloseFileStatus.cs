namespace SpinFire.Common.Models;

/// <summary>
/// Status codes for closing a 3D model file.
/// </summary>
public enum CloseFileStatus
{
    /// <summary>
    /// No call to close a file has been made.
    /// </summary>
    None,

    /// <summary>
    /// Closing call successful
    /// </summary>
    Closed,

    /// <summary>
    /// Closing call failed
    /// </summary>
    Failed
}
