using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains an arc lengths between an arc center and a surface data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.ArcCenterToItemData" />
    [XmlRoot("ArcCenterToSurfacePoint")]
    public sealed class ArcCenterToSurfacePointData : ArcCenterToItemData
    {
    }
}
