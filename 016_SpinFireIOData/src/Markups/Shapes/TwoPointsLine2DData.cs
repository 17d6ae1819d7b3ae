using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// The class contains the two points data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.Polyline2DData" />
    [XmlRoot("TwoPointsLine2D")]
    public sealed class TwoPointsLine2DData : Polyline2DData
    {
    }
}
