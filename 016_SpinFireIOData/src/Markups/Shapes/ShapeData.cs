using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This is a base class for a plot 2D shape.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.MarkupData" />
    [XmlRoot("Shape")]
    public abstract class ShapeData : MarkupData
    {
    }
}
