using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains the minimum distance data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.DistanceData" />
    [XmlRoot("MinimumDistance")]
    public sealed class MinimumDistanceData : DistanceData
    {
    }
}
