using System.Xml.Serialization;

namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary>
    /// This class creates a list of model item material items to store data in a user view.
    /// This data instance used to serialize a single custom appearance to SpinFire native user view.
    /// </summary>
    [XmlRoot(ElementName = "ModelItemMaterials")]
    public class ModelItemMaterialsData
    {
        private ModelItemMaterialData[] m_modelItemMaterials;

        /// <summary>The list of modified materials for each model item.</summary>
        [XmlElement(Type = typeof(ModelItemMaterialData), ElementName = "ModelItemMaterial")]
        public ModelItemMaterialData[] ModelItemMaterials
        {
            // XmlElement without a wrapper writes each entry as a repeated ModelItemMaterial
            // child. A missing list is read back as null.
            get { return m_modelItemMaterials; }
            set { m_modelItemMaterials = value; }
        }
        
        /// <summary>Creates the serializable version of the ModelItemMaterials.</summary>
        public ModelItemMaterialsData() { }
    }
}
