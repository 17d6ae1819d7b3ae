/*
 * Abstract base that adds the angular unit attribute to dimension data.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Angular
{
    [XmlRoot("AngularDimension")]
    public abstract class AngularDimensionData : DimensionData
    {
        [XmlAttribute(nameof(AngularUnit))]
        public AngularUnit AngularUnit { get; set; }

        /// <summary>
        /// Sets only the unit and leaves every other inherited value as it was.
        /// </summary>
        public void Initialize(AngularUnit angularUnit)
        {
            AngularUnit = angularUnit;
        }
    }
}
