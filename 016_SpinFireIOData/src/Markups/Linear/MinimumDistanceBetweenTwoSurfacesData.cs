using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains a minimum distance between two reference surfaces data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.DistanceData" />
    [XmlRoot("MinimumDistanceBetweenTwoSurfaces")]
    public sealed class MinimumDistanceBetweenTwoSurfacesData : DistanceData
    {
    }
}
