using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This class contains the data of the shape with right callout.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.ShapeWithText2DData" />
    [XmlRoot("RightCallout2DData")]
    public sealed class RightCallout2DData : ShapeWithText2DData
    {
    }
}
