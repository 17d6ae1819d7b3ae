using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This class contains the data of the rounded rectangle shape.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.ShapeWithText2DData" />
    [XmlType("RoundedRectangle2DData")]
    public sealed class RoundedRectangle2DData : ShapeWithText2DData
    {
    }
}
