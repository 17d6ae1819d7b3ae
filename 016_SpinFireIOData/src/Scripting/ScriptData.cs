using System.Xml.Serialization;

namespace SpinFire.IO.Data.Scripting
{
    /// <summary>
    /// Stores SpinFire script data
    /// Represent element 'Script'
    /// </summary>
    [XmlType("Script")]
    public sealed class ScriptData
    {
        /// <summary>
        /// Name of the item
        /// When set to null  - this object will not be saved
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// File path to the script file which is going to be executed
        /// </summary>
        [XmlAttribute("FilePath")]
        public string FilePath { get; set; }
    }
}
