using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains the surface to surface distance data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.DistanceData" />
    [XmlRoot("MinimumThickness")]
    public sealed class MinimumThicknessData : DistanceData
    {
    }
}
