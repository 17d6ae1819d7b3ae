/*
 * Describes one drawing comparison for XML: an ID plus a differences colour and a background
 * colour. Each Color is excluded from serialization and goes through a string twin that
 * SerializationUtilities converts in both directions.
 */
using System.Windows.Media;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Analysis.DrawingCompare
{
    [XmlRoot("DrawingCompare")]
    public sealed class DrawingCompareData
    {
        [XmlAttribute("ID")] public string ID { get; set; }
        /// <summary>
        /// Carries DifferencesColor under the attribute name DifferencesColor; reading serializes
        /// the current colour, and assigning parses the text and replaces DifferencesColor.
        /// </summary>
        [XmlAttribute("DifferencesColor")] public string UnchangedColorAsString { get { return Utilities.SerializationUtilities.SerializeToString(this.DifferencesColor); } set { this.DifferencesColor = Utilities.SerializationUtilities.DeserializeToColor(value); } }
        [XmlIgnore] public Color DifferencesColor { get; set; }
        [XmlAttribute("BackgroundColor")] public string BackgroundColorAsString { get { return Utilities.SerializationUtilities.SerializeToString(this.BackgroundColor); } set { this.BackgroundColor = Utilities.SerializationUtilities.DeserializeToColor(value); } }
        [XmlIgnore] public Color BackgroundColor { get; set; }
    }
}
