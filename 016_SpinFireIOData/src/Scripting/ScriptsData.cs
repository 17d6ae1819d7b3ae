using System.Xml.Serialization;

namespace SpinFire.IO.Data.Scripting
{
    /// <summary>
    /// Record of Scripts file list
    /// </summary>
    [XmlType("Scripts")]
    public sealed class ScriptsData
    {
        /// <summary>
        /// Container of the file list
        /// </summary>
        [XmlElement(Type = typeof(ScriptData), ElementName = "Script")]
        public ScriptData[] Scripts { get; set; }
    }
}
