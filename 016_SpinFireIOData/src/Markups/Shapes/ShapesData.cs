using SpinFire.IO.Data.Interfaces;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This class contains an array of shape data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Interfaces.IMarkupsData{SpinFire.IO.Data.Markups.Shapes.ShapeData}" />
    [XmlRoot("Shapes")]
    public sealed class ShapesData : IMarkupsData<ShapeData>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        [XmlElement(typeof(TwoPointsLine2DData), ElementName = "TwoPointsLine2D")]
        [XmlElement(typeof(Polyline2DData), ElementName = "Polyline2D")]
        [XmlElement(typeof(ClosedPolyline2DData), ElementName = "ClosedPolyline2D")]
        [XmlElement(typeof(CurveLine2DData), ElementName = "CurveLine2D")]
        [XmlElement(typeof(Rectangle2DData), ElementName = "Rectangle2DData")]
        [XmlElement(typeof(RoundedRectangle2DData), ElementName = "RoundedRectangle2DData")]
        [XmlElement(typeof(Oval2DData), ElementName = "Oval2DData")]
        [XmlElement(typeof(RightCallout2DData), ElementName = "RightCallout2DData")]
        [XmlElement(typeof(LeftCallout2DData), ElementName = "LeftCallout2DData")]
        [XmlElement(typeof(CloudCallout2DData), ElementName = "CloudCallout2DData")]
        public ShapeData[] Items { get; set; }

        #endregion Properties
    }
}
