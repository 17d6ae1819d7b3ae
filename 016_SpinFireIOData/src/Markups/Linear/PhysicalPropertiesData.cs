/*
 * Length-dimension markup for computed physical properties. The center of mass is an element.
 * Volume, surface, weight and property type are attributes. A CalculationData element records, in
 * three fields, how each value was calculated. Material lives only in memory, and
 * WeightDimensionData serializes materials in its own form.
 */
using System;
using System.Xml.Serialization;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Data.Markups.Linear
{
    [XmlRoot("PhysicalProperties")]
    public class PhysicalPropertiesData : LengthDimensionData
    {
        [XmlElement(ElementName = "CenterOfMass", Type = typeof(VectorData))]
        public Point3D CenterOfMass { get; set; }
        
        [XmlAttribute("Volume")]
        public double Volume { get; set; }
        
        [XmlAttribute("Surface")]
        public double Surface { get; set; }
        
        [XmlAttribute("Weight")]
        public double Weight { get; set; }

        [XmlAttribute("PropertyType")]
        public PhysicalProperty PropertyType { get; set; }

        [XmlElement(nameof(CalculationData))]
        public PhysicalPropertiesCalculationData CalculationData { get; set; }

        /// <summary>
        /// XmlIgnore keeps Material out of the XML, so a save and load round trip loses it unless
        /// it is set again.
        /// </summary>
        [XmlIgnore]
        public SelectedMaterial Material { get; set; }

        [XmlRoot(nameof(SelectedMaterial))]
        public struct SelectedMaterial
        {
            [XmlAttribute("MaterialKey")]
            public string MaterialKey { get; set; }
            
            [XmlAttribute("MaterialName")]
            public string MaterialName { get; set; }

            /// <summary>
            /// Nullable with IsNullable true, so a missing density is written as an element marked
            /// xsi:nil instead of being dropped.
            /// </summary>
            [XmlElement(IsNullable = true)]
            public double? MaterialDensity { get; set; }
        }

        [XmlRoot(nameof(PhysicalPropertiesCalculationData))]
        public struct PhysicalPropertiesCalculationData
        {
            /// <summary>
            /// These are public fields, not properties; XmlSerializer writes public fields as well,
            /// so each becomes an attribute.
            /// </summary>
            [XmlAttribute("CenterOfMassCalculationType")]
            public CalculationType CenterOfMassCalculationType;

            [XmlAttribute("VolumeCalculationType")]
            public CalculationType VolumeCalculationType;

            [XmlAttribute("SurfaceCalculationType")]
            public CalculationType SurfaceCalculationType;
        }
    }
}
