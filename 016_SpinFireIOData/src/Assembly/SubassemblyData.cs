/*
 * Stores one subassembly reference with its GUID, file name and tree path. The path is kept as
 * AssemblyPathData and written as a single string attribute.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Assembly
{
    [XmlType("Subassembly")]
    public sealed class SubassemblyData
    {
        [XmlIgnore] public AssemblyPathData AssemblyTreePath { get; set; }

        /// <summary>
        /// Bridges XML and the path object: reading needs AssemblyTreePath already set, and writing
        /// builds a new AssemblyPathData by splitting on backslashes.
        /// </summary>
        [XmlAttribute("AssemblyTreePath")]
        public string TreePath
        {
            get { return this.AssemblyTreePath.AssemblyPathAsString; }
            set { this.AssemblyTreePath = new AssemblyPathData(value); }
        }
        [XmlAttribute("GUID")] public string Guid { get; set; }
        [XmlAttribute("FileName")] public string FileName { get; set; }
    }
}
