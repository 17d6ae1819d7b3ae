using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This class contains the data of the cloud callout.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.ShapeWithText2DData" />
    [XmlRoot("CloudCallout2DData")]
    public sealed class CloudCallout2DData : ShapeWithText2DData
    {
    }
}
