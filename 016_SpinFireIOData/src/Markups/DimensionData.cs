using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups
{
    /// <summary>
    /// Represents "spinfireapplication"."markup"."dimension".
    /// </summary>
    [XmlRoot("Dimension")]
    public abstract class DimensionData : MarkupTextData
    {
        /// <summary>
        /// Indicates whether the dimension text should be drawn
        /// when any user view associated to the dimension is not active.
        /// </summary>
        [XmlAttribute(AttributeName = "DrawInNonUserView")]
        public new bool DrawInNonUserView
        {
            // This re-declares the base property only to give it an XmlAttribute; the value stays
            // in the base MarkupData, where it is XmlIgnore.
            get => base.DrawInNonUserView;
            set => base.DrawInNonUserView = value;
        }

        /// <summary>
        /// Indicates whether dimension value contains a World Units.
        /// </summary>
        [XmlAttribute("DisplayUnits")]
        public bool DisplayUnits { get; set; }

        /// <summary>
        /// Decimal places that should be used to display dimension value
        /// </summary>
        [XmlAttribute("DecimalPlaces")]
        public int DecimalPlaces { get; set; }

        /// <summary>
        /// Relative Coordinate system resource Id
        /// </summary>
        [XmlAttribute("RelativeCoordinateSystem")]
        public string RelativeCoordinateSystem { get; set; }

        /// <summary>
        /// Units are always switched on here; only the number of decimal places comes from the
        /// caller.
        /// </summary>
        public void Initialize(int decimalPlaces)
        {
            DisplayUnits = true;
            DecimalPlaces = decimalPlaces;
        }
    }
}
