using SpinFire.IO.Data.Interfaces;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This class contains an array of stamp data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Interfaces.IMarkupsData{SpinFire.IO.Data.Markups.Shapes.StampData}" />
    [XmlRoot("Stamps")]
    public sealed class StampsData : IMarkupsData<StampData>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        [XmlElement(typeof(StampData), ElementName = "StampData")]
        public StampData[] Items { get; set; }

        #endregion Properties
    }
}
