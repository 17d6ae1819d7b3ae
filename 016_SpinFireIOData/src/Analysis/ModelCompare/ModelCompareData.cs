/*
 * Describes one model comparison for XML: its comparison type, an ID, and colours for added,
 * unchanged and removed items. Each Color is marked XmlIgnore and stored through a paired string
 * attribute. The pair's getter calls SerializationUtilities.SerializeToString, and its setter
 * calls DeserializeToColor, so the XML text and the Color never drift apart.
 */
using System.Windows.Media;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Analysis.ModelCompare
{
    [XmlRoot("ModelCompare")]
    public sealed class ModelCompareData
    {
        /// <summary>
        /// Written as the enum member name, for example ModelCompareType="Tessellation".
        /// </summary>
        [XmlAttribute("ModelCompareType")] public ModelCompareType Type { get; set; }
        [XmlAttribute("ID")] public string ID { get; set; }

        [XmlAttribute("AddedColor")] public string AddedColorAsString { get { return Utilities.SerializationUtilities.SerializeToString(this.AddedColor); } set { this.AddedColor = Utilities.SerializationUtilities.DeserializeToColor(value); } }
        [XmlIgnore] public Color AddedColor { get; set; }

        [XmlAttribute("UnchangedColor")] public string UnchangedColorAsString { get { return Utilities.SerializationUtilities.SerializeToString(this.UnchangedColor); } set { this.UnchangedColor = Utilities.SerializationUtilities.DeserializeToColor(value); } }
        [XmlIgnore] public Color UnchangedColor { get; set; }

        [XmlAttribute("RemovedColor")] public string RemovedColorAsString { get { return Utilities.SerializationUtilities.SerializeToString(this.RemovedColor); } set { this.RemovedColor = Utilities.SerializationUtilities.DeserializeToColor(value); } }
        [XmlIgnore] public Color RemovedColor { get; set; }
    }
}
