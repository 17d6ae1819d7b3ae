using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// The class contains the data of the rectangle shape.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.ShapeWithText2DData" />
    [XmlType("Rectangle2DData")]
    public sealed class Rectangle2DData : ShapeWithText2DData
    {
    }
}
