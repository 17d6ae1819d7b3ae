using System.Xml.Serialization;

namespace SpinFire.Common.Models.TemplatesEditor
{
    /// <summary>
    /// Position and rotation shared by template elements, stored as XML attributes X, Y and Angle.
    /// </summary>
    public abstract class BaseElementModel
    {
        private double _x;
        private double _y;
        private double _angle;

        [XmlAttribute(AttributeName = "X")]
        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        [XmlAttribute(AttributeName = "Y")]
        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        [XmlAttribute(AttributeName = "Angle")]
        public double Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }

        /// <summary>
        /// A copy of the element; the editor replaces a font or picture rather than changing it, so
        /// the copy shares them.
        /// </summary>
        public BaseElementModel Clone()
        {
            return (BaseElementModel)MemberwiseClone();
        }
    }
}
