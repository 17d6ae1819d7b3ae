using SpinFire.IO.Data.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using System.Windows.Media;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This is a base class for a 2D shape with text.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.Transformable2DData" />
    public abstract class ShapeWithText2DData : Transformable2DData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [XmlAttribute("Name")]
        public override string Name { get; set; }

        /// <summary>
        /// Gets or sets the note font.
        /// </summary>
        /// <value>
        /// The note font.
        /// </value>
        [XmlAttribute("TextFont")]
        public override string NoteFontAsString
        {
            // For shapes with text the font is written under the attribute name TextFont instead
            // of NoteFont.
            get => base.NoteFontAsString;
            set => base.NoteFontAsString = value;
        }

        /// <summary>
        /// Gets or sets the color of the note text.
        /// </summary>
        /// <value>
        /// The color of the note text.
        /// </value>
        [XmlAttribute("TextColor")]
        public override string NoteColorAsString
        {
            // The note colour is written under the attribute name TextColor for these shapes.
            get => base.NoteColorAsString;
            set => base.NoteColorAsString = value;
        }

        /// <summary>
        /// Gets or sets the weight.
        /// </summary>
        /// <value>
        /// The weight.
        /// </value>
        [XmlAttribute("Weight")]
        public double Weight { get; set; }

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
            // PenColor is the value that is stored; this string is converted on each read and
            // write.
            get => SerializationUtilities.SerializeToString(PenColor);
            set => PenColor = SerializationUtilities.DeserializeToColor(value);
        }

        /// <summary>
        /// Gets or sets the color of the brush.
        /// </summary>
        /// <value>
        /// The color of the brush.
        /// </value>
        [XmlIgnore]
        public Color BrushColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the brush.
        /// </summary>
        /// <value>
        /// The color of the brush.
        /// </value>
        [XmlAttribute("BrushColor")]
        public virtual string BrushColorAsString
        {
            // The fill colour goes through the same string conversion as PenColor.
            get => SerializationUtilities.SerializeToString(BrushColor);
            set => BrushColor = SerializationUtilities.DeserializeToColor(value);
        }

        /// <summary>
        /// Gets a value indicating whether [name can be empty].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [name can be empty]; otherwise, <c>false</c>.
        /// </value>
        [XmlIgnore]
        public override bool NameCanBeEmpty => true;

        #endregion Properties

        #region Methods 

        /// <summary>
        /// Initializes the specified pen color.
        /// </summary>
        /// <param name="penColor">Color of the pen.</param>
        /// <param name="fontModel">The font model.</param>
        /// <param name="fontString">The font string.</param>
        /// <param name="noteColor">Color of the note.</param>
        /// <param name="brushColor">Color of the brush.</param>
        public void Initialize(Color penColor, FontData fontModel, string fontString, Color noteColor, Color brushColor)
        {
            // The base initialisation runs first so it cannot reset the colours and font assigned
            // after it.
            Initialize();
            PenColor = penColor;
            // The font is built from fontString; the fontModel argument is not used.
            NoteFont = FontUtilities.CreateFontData(fontString);
            NoteColor = noteColor;
            BrushColor = brushColor;
        }

        #endregion Methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeWithText2DData"/> class.
        /// </summary>
        protected ShapeWithText2DData()
            : base()
        {
            // Weight holds the stroke thickness and starts at the same default as
            // Line2DData.Width.
            Weight = ConstantManager.DefaultStrokeThickness;
            Pattern = LinePattern.SolidLine;
            PenColor = Colors.Black;
            // The default fill is a translucent colour with alpha 40 out of 255, roughly 16 %
            // opacity, so the shape does not hide what lies under it.
            BrushColor = Color.FromArgb(40, 125, 158, 192);
        }

        #endregion Constructors
    }
}
