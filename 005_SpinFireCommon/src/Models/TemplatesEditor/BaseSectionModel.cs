/*
 * Abstract base for page sections: holds the section's element list, serializes it as Label,
 * Image, CADModel or Table elements, and hashes it in order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SpinFire.Common.Models.TemplatesEditor
{
    public abstract class BaseSectionModel
    {
        private List<object> children;

        #region Properties

        /// <summary>
        /// XmlSerializer picks the element name from each entry's runtime type, so an entry of any
        /// other type cannot be written.
        /// </summary>
        [XmlElement(ElementName = "Label", Type = typeof(LabelModel))]
        [XmlElement(ElementName = "Image", Type = typeof(ImageModel))]
        [XmlElement(ElementName = "CADModel", Type = typeof(CADModel))]
        [XmlElement(ElementName = "Table", Type = typeof(TableModel))]
        public List<object> Children
        {
            get => children;
            set => children = value;
        }

        #endregion //Properties

        #region Methods

        public override int GetHashCode()
        {
            var hashCode = 31;

            // A null list gives no iterations because the lifted comparison is false, leaving 31;
            // one child with hash h gives 31 * 23 + h = 713 + h.
            for (var i = 0; i < Children?.Count; i++)
            {
                hashCode = hashCode * 23 + Children[i].GetHashCode();
            }

            return hashCode;
        }

        #endregion //Methods
    }
}
