using SpinFire.IO.Data.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using System.Windows.Media;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Sectioning
{
    /// <summary>
    /// Stores SectionCut data
    /// Represents "application"."customdata"."sectioncut".
    /// </summary>
    [XmlRoot(ElementName = "Section")]
    public sealed class SectionCutData
    {
        /// <summary>
        /// Flag to indicate if any planes have been enabled.
        /// </summary>
        [XmlAttribute(AttributeName = "Enabled")]
        public bool EnabledStatus { get; set; }

        /// <summary>
        /// Flag to indicate if section planes are shown.
        /// </summary>
        [XmlAttribute(AttributeName = "ShowSectionPlanes")]
        public bool ShowSectionPlanes { get; set; }

        /// <summary>
        /// Flag to indicate if section profiles are shown.
        /// </summary>
        [XmlAttribute(AttributeName = "ShowSectionProfiles")]
        public bool ShowSectionProfiles { get; set; }

        /// <summary>
        /// Flag to indicate if the part color is used for profile faces.
        /// </summary>
        [XmlAttribute(AttributeName = "UsePartColorForProfileFacesColor")]
        public bool UsePartColorForProfileFacesColor { get; set; }

        /// <summary>
        /// Indicates the section view's profile color.
        /// </summary>
        [XmlIgnore]
        public Color SectionProfileColor { get; set; }

        /// <summary>
        /// Indicates the section view's profile color.
        /// </summary>
        [XmlAttribute(AttributeName = "SectionProfileColor")]
        public string SectionProfileColorAsString
        {
            // The colour is written through this string form because Color itself is marked
            // XmlIgnore; both directions go through SerializationUtilities, so its format must
            // stay readable by DeserializeToColor.
            get => SpinFire.IO.Data.Utilities.SerializationUtilities.SerializeToString(SectionProfileColor);
            // Setting this during deserialization replaces SectionProfileColor, so the attribute
            // value is the only source of the colour after load.
            set => SectionProfileColor = SpinFire.IO.Data.Utilities.SerializationUtilities.DeserializeToColor(value);
        }

        /// <summary>
        /// Array of saved section cut transformations.
        /// </summary>
        [XmlArray("PlaneMatrices")]
        [XmlArrayItem(typeof(Primitives.MatrixData), ElementName = "Matrix")]
        public Matrix4x4D[] Matrices { get; set; }

        /// <summary>
        /// Array of statuses for each section plane
        /// </summary>
        [XmlArray("PlanesStatuses")]
        [XmlArrayItem(ElementName = "PlaneStatus")]
        public bool[] PlaneStatus { get; set; }

        /// <summary>
        /// Flag indicating if the section cut was flipped.
        /// </summary>
        [XmlAttribute(AttributeName = "IsFlipped")]
        public bool IsFlipped { get; set; }

        /// <summary>
        /// Flag indicating if the section cut was offset.
        /// </summary>
        [XmlAttribute(AttributeName = "IsOffsetSection")]
        public bool IsOffsetSection { get; set; }

        /// <summary>
        /// Array of manipulator points
        /// </summary>
        [XmlArray("OffsetPoints")]
        [XmlArrayItem(Type = typeof(Primitives.VectorData), ElementName = "OffsetPoint")]
        public Point3D[] OffsetPoints { get; set; }

        /// <summary>
        /// View vector of the offset section
        /// </summary>
        [XmlElement(Type = typeof(Primitives.VectorData), ElementName = "OffsetViewVector")]
        public Vector3D OffsetViewVector { get; set; }
    }
}
