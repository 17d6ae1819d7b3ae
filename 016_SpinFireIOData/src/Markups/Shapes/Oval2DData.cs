using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This class contains the data of the oval shape with text.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.ShapeWithText2DData" />
    [XmlType("Oval2DData")]
    public sealed class Oval2DData : ShapeWithText2DData
    {
    }
}
