/*
 * XML container for the coordinate systems: they are written as repeated CoordinateSystem elements
 * under a CoordinateSystems root, with a string ActiveCoordinateSystem attribute.
 */
using System.Xml.Serialization;
using SpinFire.IO.Data.Interfaces;

namespace SpinFire.Graphics.Models.Markups.Serialization
{
    [XmlRoot("CoordinateSystems")]
    public class CoordinateSystemsData : IMarkupsData<CoordinateSystemData>
    {
        [XmlElement(Type = typeof(CoordinateSystemData), ElementName = "CoordinateSystem")]
        public CoordinateSystemData[] Items { get; set; }

        [XmlAttribute("ActiveCoordinateSystem")]
        public string ActiveCoordinateSystem { get; set; }
    }
}
