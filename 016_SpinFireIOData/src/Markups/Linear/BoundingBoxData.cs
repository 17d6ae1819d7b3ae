using SpinFire.IO.Data.Assembly;
using SpinFire.IO.Data.Interfaces;
using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This class contains bounding box data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.LengthDimensionData" />
    public sealed class BoundingBoxData : LengthDimensionData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the bounding box.
        /// </summary>
        /// <value>
        /// The bounding box.
        /// </value>
        [XmlArray("BoundingBoxPoints")]
        [XmlArrayItem(typeof(Primitives.VectorData), ElementName = "Point")]
        public Point3D[] BoundingBox { get; set; }

        /// <summary>
        /// Gets or sets the children.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        [XmlArray("Children")]
        [XmlArrayItem("AxisLength")]
        public List<AxisLengthData> Children { get; set; }

        /// <summary>
        /// Gets or sets the type of the bounding box.
        /// </summary>
        /// <value>
        /// The type of the bounding box.
        /// </value>
        [XmlAttribute("BoundingBoxType")]
        public BoundingBoxType BoundingBoxType { get; set; }

        /// <summary>
        /// Gets or sets the assembly items string paths.
        /// </summary>
        /// <value>
        /// The assembly items string paths.
        /// </value>
        [XmlArray("AssemblyItems")]
        [XmlArrayItem("AssemblyItem")]
        public string[] AssemblyItemsStringPaths
        {
            get
            {
                // Each assembly path is saved as its string form; a null AssemblyItems writes no
                // items.
                return AssemblyItems?.Select(a => a.AssemblyPathAsString).ToArray();
            }
            set
            {
                // When read, each string is wrapped in a new AssemblyPathData; a null input leaves
                // AssemblyItems null.
                AssemblyItems = value?.Select(a => new AssemblyPathData(a)).ToArray();
            }
        }

        /// <summary>
        /// Gets or sets the assembly items.
        /// </summary>
        /// <value>
        /// The assembly items.
        /// </value>
        [XmlIgnore]
        public AssemblyPathData[] AssemblyItems { get; set; }

        /// <summary>
        /// Gets or sets the type of the calculation.
        /// </summary>
        /// <value>
        /// The type of the calculation.
        /// </value>
        [XmlAttribute("CalculationType")]
        public CalculationType CalculationType { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BoundingBoxData"/> class.
        /// </summary>
        public BoundingBoxData()
        {
            // Children starts as an empty list so it can be added to at once; when the file is
            // read, its items are added to this list.
            Children = new List<AxisLengthData>();
        }

        #endregion Constructors
    }
}
