using System.Xml.Serialization;

namespace SpinFire.IO.Data.Sectioning
{
    /// <summary>
    /// Stores SectionProfilesData data
    /// Represents "application"."customdata"."sectionprofiles".
    /// </summary>
    [XmlRoot("SectionProfiles")]
    public sealed class SectionProfilesData
    {
        /// <summary>
        /// SectionProfile items
        /// Represents each "item".
        /// </summary>
        [XmlElement(Type = typeof(SectionProfileData), ElementName = "SectionProfile")]
        public SectionProfileData[] Items { get; set; }
    }
}
