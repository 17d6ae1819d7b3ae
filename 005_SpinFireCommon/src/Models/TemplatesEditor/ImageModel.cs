/*
 * Image element of a template: persists its Name and Id as XML attributes, keeps the loaded
 * ImageSource only in memory, and inherits its size and position from its base types.
 */
using System.Windows.Media;
using System.Xml.Serialization;
using SpinFire.Common.Converters;

namespace SpinFire.Common.Models.TemplatesEditor
{
    [XmlType(TypeName = "Image")]
    public class ImageModel : SizeAdjusterModel
    {
        private string imageName;
        private ImageSource imageSource;
        private string id;

        #region Properties

        [XmlAttribute(AttributeName = "Name")]
        public string ImageName
        {
            get => imageName;
            set => imageName = value;
        }

        /// <summary>
        /// Excluded from XML, so after deserialization this stays null until something assigns it.
        /// </summary>
        [XmlIgnore]
        public ImageSource ImageSource
        {
            get => imageSource;
            set => imageSource = value;
        }

        [XmlAttribute(AttributeName = "Id")]
        public string Id
        {
            get => id;
            set => id = value;
        }
        #endregion //Properties

        #region Methods

        /// <summary>
        /// Folds in the base hash, then the angle, position, size, image source and name, in that
        /// order. A null source or name adds 0. Id takes no part, so images that differ only in Id
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 31;

            hashCode = hashCode * 23 + base.GetHashCode();
            hashCode = hashCode * 23 + Angle.GetHashCode();
            hashCode = hashCode * 23 + X.GetHashCode();
            hashCode = hashCode * 23 + Y.GetHashCode();
            hashCode = hashCode * 23 + Width.GetHashCode();
            hashCode = hashCode * 23 + Height.GetHashCode();
            hashCode = hashCode * 23 + (ImageSource?.GetHashCode() ?? 0);
            hashCode = hashCode * 23 + (ImageName?.GetHashCode() ?? 0);

            return hashCode;
        }

        #endregion //Methods
    }
}
