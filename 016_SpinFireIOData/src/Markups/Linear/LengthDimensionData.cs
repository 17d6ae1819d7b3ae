using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    /// <summary>
    /// This is a base class for length dimension data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Linear.DimensionData" />
    [XmlRoot("LengthDimension")]
    public abstract class LengthDimensionData : DimensionData
    {
        #region  Properties 

        /// <summary>
        /// Gets or sets the length unit.
        /// </summary>
        /// <value>
        /// The length unit.
        /// </value>
        [XmlAttribute("LengthUnit")]
        public LengthUnit LengthUnit { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes the specified length unit.
        /// </summary>
        /// <param name="lengthUnit">Length unit.</param>
        public void Initialize(LengthUnit lengthUnit)
        {
            // Only the unit is set here; the base Initialize is not called.
            LengthUnit = lengthUnit;
        }

        #endregion Methods
    }
}
