/*
 * Dimension with one calibration factor, stored in attribute Factor rather than under the property
 * name.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Calibration
{
    [XmlRoot("CalibrationFactor")]
    public class CalibrationFactorData : DimensionData
    {
        [XmlAttribute("Factor")]
        public double CalibrationFactor { get; set; }
    }
}
