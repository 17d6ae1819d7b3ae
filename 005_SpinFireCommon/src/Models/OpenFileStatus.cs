namespace SpinFire.Common.Models;

/// <summary>
/// Status codes for opening a 3D model file.
/// </summary>
public enum OpenFileStatus
{
    /// <summary>
    /// No call to open a file has been made.
    /// </summary>
    None,

    /// <summary>
    /// Opening call in progress.
    /// </summary>
    Opening,

    /// <summary>
    /// Opening call successful
    /// </summary>
    Opened,

    /// <summary>
    /// Opening call cancelled
    /// </summary>
    Cancelled,

    /// <summary>
    /// Opening call failed
    /// </summary>
    Failed
}
