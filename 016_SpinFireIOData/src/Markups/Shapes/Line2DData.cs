using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Data.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using System.Windows.Media;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This is a base class for 2D lines.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.ShapeData" />
    [XmlRoot("Line2D")]
    public abstract class Line2DData : ShapeData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the points.
        /// </summary>
        /// <value>
        /// The points.
        /// </value>
        [XmlArray("Points")]
        [XmlArrayItem(typeof(VectorData), ElementName = "Point")]
        public Point3D[] Points { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        [XmlAttribute("Width")]
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the pattern.
        /// </summary>
        /// <value>
        /// The pattern.
        /// </value>
        [XmlAttribute("Pattern")]
        public LinePattern Pattern { get; set; }

        /// <summary>
        /// Gets or sets the color of the pen.
        /// </summary>
        /// <value>
        /// The color of the pen.
        /// </value>
        [XmlIgnore]
        public Color PenColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the pen.
        /// </summary>
        /// <value>
        /// The color of the pen.
        /// </value>
        [XmlAttribute("PenColor")]
        public virtual string PenColorAsString
        {
            // The attribute text is always derived from PenColor; the string itself is never
            // stored.
            get => SerializationUtilities.SerializeToString(PenColor);
            set => PenColor = SerializationUtilities.DeserializeToColor(value);
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes the specified pen color.
        /// </summary>
        /// <param name="penColor">Color of the pen.</param>
        public void Initialize(Color penColor)
        {
            // Only the pen colour is set here; Width and Pattern keep their constructor defaults.
            PenColor = penColor;
        }

        #endregion Methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Line2DData"/> class.
        /// </summary>
        protected Line2DData()
            : base()
        {
            // These defaults stay in place for any attribute missing from the file, because the
            // serializer sets only the attributes it finds.
            Width = ConstantManager.DefaultStrokeThickness;
            Pattern = LinePattern.SolidLine;
            // A black pen is the default when no PenColor attribute is present.
            PenColor = Colors.Black;
        }

        #endregion Constructors
    }
}
