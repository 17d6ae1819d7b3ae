using SpinFire.IO.Data.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Sectioning
{
    /// <summary>
    /// Stores SectionProfile data
    /// Represents "application"."customdata"."sectionprofile".
    /// </summary>
    [XmlRoot(ElementName = "SectionProfile")]
    public sealed class SectionProfileData
    {
        /// <summary>
        /// The name of the Profile.
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Profile color.
        /// </summary>
        [XmlIgnore]
        public System.Windows.Media.Color Color { get; set; }

        /// <summary>
        /// Profile color as string.
        /// </summary>
        [XmlAttribute(AttributeName = "Color")]
        public string ColorAsString
        {
            // Color is XmlIgnore, so this string attribute is the only place the profile colour
            // reaches the XML.
            get => SerializationUtilities.SerializeToString(Color);
            set => Color = SerializationUtilities.DeserializeToColor(value);
        }

        /// <summary>
        /// Enables or disables the profile from rendering.
        /// </summary>
        [XmlAttribute(AttributeName = "IsVisible")]
        public bool IsVisible { get; set; }

        /// <summary>
        /// List of User View names with which the profile is associated.
        /// </summary>
        [XmlArray("AssociatedUserViews")]
        [XmlArrayItem("UserViewId")]
        public string[] AssociatedUserViews
        {
            // An empty list is written as null so the AssociatedUserViews element is left out
            // rather than written empty.
            get => Views == null || Views.Count <= 0 ? null : Views.ToArray();
            set
            {
                // A null value clears the existing list in place instead of replacing it, so Views
                // is never set to null here; a non-null value replaces the list with a new copy.
                if (value == null)
                    Views.Clear();
                else
                    Views = value.ToList();
            }
        }

        /// <summary>
        /// The view names associated for the profile.
        /// </summary>
        [XmlIgnore]
        public List<string> Views { get; private set; }

        /// <summary>
        /// Profile area in world units.
        /// In case of 2 views profiles area is calculated from view 0 (initial view)
        /// </summary>
        [XmlAttribute("Area")]
        public double Area { get; set; }

        /// <summary>
        /// Profile Perimeter in world units.
        /// In case of 2 views profiles perimeter is calculated from view 0 (initial view)
        /// </summary>
        [XmlAttribute("Perimeter")]
        public double Perimeter { get; set; }

        /// <summary>
        /// Centroid of the profile
        /// </summary>
        [XmlElement(Type = typeof(Primitives.VectorData), ElementName = "Centroid")]
        public Point3D Centroid { get; set; }

        /// <summary>
        /// Array of points first is always from view 0, second is from view 1
        /// </summary>
        [XmlArray("SegmentPoints")]
        [XmlArrayItem(Type = typeof(Primitives.VectorData), ElementName = "Point")]
        public Point3D[] SegmentPoints { get; set; }

        /// <summary>
        /// Is used to describe connectivity between points in array 'SegmentPoints'
        /// </summary>
        [XmlAttribute("SegmentCounts")]
        public int[] SegmentCounts { get; set; }

        /// <summary>
        /// Array of points with Height and Offset applied by steps, correspond to outer wire of cut shapes.
        /// </summary>
        [XmlArray("ShellPointList")]
        [XmlArrayItem(Type = typeof(Primitives.VectorData), ElementName = "Point")]
        public Point3D[] ShellPointList { get; set; }

        /// <summary>
        /// Is used to describe connectivity between "ShellPointList" points.
        /// </summary>
        [XmlAttribute("ShellFaceList")]
        public int[] ShellFaceList { get; set; }

        /// <summary>
        /// X axis of section view's plane
        /// </summary>
        [XmlElement(Type = typeof(Primitives.VectorData), ElementName = "XAxis")]
        public Vector3D XAxis { get; set; }

        /// <summary>
        /// Y axis of section view's plane
        /// </summary>
        [XmlElement(Type = typeof(Primitives.VectorData), ElementName = "YAxis")]
        public Vector3D YAxis { get; set; }

        /// <summary>
        /// SectionProfile data constructor
        /// </summary>
        public SectionProfileData()
        {
            // Views must be non-null before deserialization, because the AssociatedUserViews
            // setter calls Clear on it when given null.
            Views = new List<string>();
        }
    }
}
