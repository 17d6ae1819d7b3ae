using SpinFire.Common.Attributes;

namespace SpinFire.Common.Utilities;

/// <summary>
/// Orientation of the document.
/// </summary>
public enum PageOrientation
{
    /// <summary>
    /// Portrait orientation.
    /// </summary>
    [LocalizedDescription("Portrait")]
    Portrait,

    /// <summary>
    /// Landscape orientation.
    /// </summary>
    [LocalizedDescription("Landscape")]
    Landscape
}
