using SpinFire.IO.Data.Markups.Linear;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Sectioning
{
    /// <summary>
    /// This class contains data for a section cut associated with a boundary area dimension.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.BoundaryAreaWithSurfaceData" />
    [XmlRoot("SectionCutDimension")]
    public sealed class SectionCutDimensionData : BoundaryAreaWithSurfaceData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the type of the measurement.
        /// </summary>
        /// <value>
        /// The type of the measurement.
        /// </value>
        [XmlAttribute("MeasurementType")]
        public SectionCutMeasurementType MeasurementType { get; set; }

        /// <summary>
        /// Gets or sets the perimeter.
        /// </summary>
        /// <value>
        /// The perimeter.
        /// </value>
        [XmlAttribute("Perimeter")]
        public double Perimeter { get; set; }

        /// <summary>
        /// Gets or sets the visited points line counts.
        /// </summary>
        /// <value>
        /// The visited points line counts.
        /// </value>
        [XmlAttribute("VisitedPointsLineCounts")]
        public string VisitedPointsLineCountsAsString
        {
            // The int array is written as a single attribute string and parsed back into an array
            // when read.
            get => Utilities.SerializationUtilities.SerializeToString(VisitedPointsLineCounts);
            set => VisitedPointsLineCounts = Utilities.SerializationUtilities.DeserializeToIntArray(value);
        }

        /// <summary>
        /// Gets or sets the visited points line counts.
        /// </summary>
        /// <value>
        /// The visited points line counts.
        /// </value>
        [XmlIgnore]
        public int[] VisitedPointsLineCounts { get; set; }

        #endregion Properties
    }
}
