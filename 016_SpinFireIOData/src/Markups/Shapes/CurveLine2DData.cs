using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// The class contains data for the curve line.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.Polyline2DData" />
    [XmlRoot("CurveLine2DData")]
    public sealed class CurveLine2DData : Polyline2DData
    {
    }
}
