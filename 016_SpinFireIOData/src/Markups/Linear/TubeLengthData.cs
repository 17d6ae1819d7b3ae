/*
 * Tube length markup. The total length and three display flags are attributes, and the sections
 * sit in order inside a TubeSections wrapper.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("TubeLength")]
    public sealed class TubeLengthData : LengthDimensionData
    {
        [XmlArray("TubeSections")]
        [XmlArrayItem("TubeSection", Type = typeof(TubeSectionData))]
        public TubeSectionData[] TubeSections { get; set; }

        /// <summary>
        /// The TubeLength property is stored under attribute Length, so renaming the property does
        /// not change the XML name.
        /// </summary>
        [XmlAttribute("Length")]
        public double TubeLength { get; set; }

        [XmlAttribute("ShowArcCenterPoints")]
        public bool ShowArcCenterPoints { get; set; }
        
        [XmlAttribute("ShowAxisPoints")]
        public bool ShowAxisPoints { get; set; }
        
        [XmlAttribute("ShowIntersectionPoints")]
        public bool ShowIntersectionPoints { get; set; }
    }
}
