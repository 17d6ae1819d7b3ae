using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains a distance between two reference surfaces data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.VertexToEdgeData" />
    [XmlRoot("DistanceBetweenTwoSurfaces")]
    public sealed class DistanceBetweenTwoSurfacesData : VertexToEdgeData
    {
    }
}
