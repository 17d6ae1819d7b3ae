using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains the boundary area by vertices data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.BoundaryAreaWithSurfaceData" />
    [XmlRoot("BoundaryAreaByVertices")]
    public sealed class BoundaryAreaByVerticesData : BoundaryAreaWithSurfaceData
    {
    }
}
