using SpinFire.IO.Data.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains the boundary area by edges data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.BoundaryAreaWithSurfaceData" />
    [XmlRoot("BoundaryAreaByEdges")]
    public sealed class BoundaryAreaByEdgesData : BoundaryAreaWithSurfaceData
    {
    }
}
