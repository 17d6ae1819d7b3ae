using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This is a base class for a transformable 2D shape.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.ShapeData" />
    [XmlRoot("Transformable2D")]
    public abstract class Transformable2DData : ShapeData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the rotation.
        /// </summary>
        /// <value>
        /// The rotation.
        /// </value>
        [XmlAttribute("Rotation")]
        public double Rotation { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        [XmlAttribute("Width")]
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        [XmlAttribute("Height")]
        public double Height { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Transformable2DData"/> class.
        /// </summary>
        protected Transformable2DData()
            : base()
        {
            // The size starts at double.Epsilon, the smallest positive double, rather than zero,
            // so a new shape never has a size of exactly zero.
            Width = double.Epsilon;
            Height = double.Epsilon;
        }

        #endregion Constructors
    }
}
