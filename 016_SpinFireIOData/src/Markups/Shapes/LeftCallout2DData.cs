using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This class contains the data of the shape with a left callout.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.ShapeWithText2DData" />
    [XmlRoot("LeftCallout2DData")]
    public sealed class LeftCallout2DData : ShapeWithText2DData
    {
    }
}
