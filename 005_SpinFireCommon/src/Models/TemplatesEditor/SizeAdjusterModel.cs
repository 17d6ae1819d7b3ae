/*
 * Abstract element base that adds a width and a height, both persisted as XML attributes, to what
 * BaseElementModel provides; ImageModel and TableModel build on it.
 */
using System.Xml.Serialization;

namespace SpinFire.Common.Models.TemplatesEditor
{
    public abstract class SizeAdjusterModel : BaseElementModel
    {
        private double height;
        private double width;

        /// <summary>
        /// Protected, so only derived types create instances.
        /// </summary>
        protected SizeAdjusterModel()
        {
        }
        #region Properties

        [XmlAttribute(AttributeName = "Height")]
        public double Height
        {
            get => height;
            set => height = value;
        }


        [XmlAttribute(AttributeName = "Width")]
        public double Width
        {
            get => width;
            set => width = value;
        }
        #endregion //Properties
    }
}
