using System.Xml.Serialization;

namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary>
    /// This data instance used to serialize a single material assignment to SpinFire native user view.
    /// </summary>
    [XmlRoot(ElementName = "ModelItemMaterial")]
    public class ModelItemMaterialData
    {
        private string m_assemblyItemId;

        /// <summary>The unique key indicating the ID of the assembly item. This should be empty for legacy user views.</summary>
        [XmlAttribute("AssemblyItemId")]
        public string AssemblyItemId
        {
            // Empty for legacy user views; in that case the item is found by AssemblyItemPath.
            get { return m_assemblyItemId; }
            set { m_assemblyItemId = value; }
        }

        private string[] m_assemblyItemPath;

        /// <summary>The file path of the model item to store the user material.</summary>
        [XmlElement(Type = typeof(string), ElementName = "AssemblyItemPath")]
        public string[] AssemblyItemPath
        {
            // Each path segment is written as a repeated AssemblyItemPath element, not as a
            // wrapped array.
            get { return m_assemblyItemPath; }
            set { m_assemblyItemPath = value; }
        }

        private string m_materialKey;

        /// <summary>The material key of previously assigned material to the model item.</summary>
        [XmlAttribute("MaterialKey")]
        public string MaterialKey
        {
            get { return m_materialKey; }
            set { m_materialKey = value; }
        }

        /// <summary>Creates the serializable model item material.</summary>
        public ModelItemMaterialData()            
        {}       
    }
}
