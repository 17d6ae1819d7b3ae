using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains minimum distance between arc center and surface data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.ArcCenterToItemData" />
    [XmlRoot("MinimumDistanceArcCenterToSurface")]
    public sealed class MinimumDistanceArcCenterToSurfaceData : ArcCenterToItemData
    {
    }
}
