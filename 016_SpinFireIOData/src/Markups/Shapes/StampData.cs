using SpinFire.IO.Data.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Windows.Media;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Shapes
{
    /// <summary>
    /// This class contains the data for stamp shape.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.Shapes.Transformable2DData" />
    [XmlRoot("Stamp")]
    public sealed class StampData : Transformable2DData
    {
        #region Fields

        /// <summary>
        /// Holds the font string read from the NullableStampFont attribute; while null, the getter
        /// falls back to StampFontAsString.
        /// </summary>
        private string _nullableStampFont;
        /// <summary>
        /// Set only through InitializeDefaultFontData; while it is null, no font compares equal to
        /// the default.
        /// </summary>
        private FontData _defaultStampFont;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether [draw in non user view].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [draw in non user view]; otherwise, <c>false</c>.
        /// </value>
        [XmlAttribute(AttributeName = "DrawInNonUserView")]
        public new bool DrawInNonUserView
        {
            get { return base.DrawInNonUserView; }
            set { base.DrawInNonUserView = value; }
        }

        /// <summary>
        /// Gets or sets the stamp key.
        /// </summary>
        /// <value>
        /// The stamp key.
        /// </value>
        [XmlAttribute("StampKey")]
        public string StampKey { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [XmlAttribute("Name")]
        public override string Name { get; set; }

        /// <summary>
        /// Gets or sets the stamp font.
        /// </summary>
        /// <value>
        /// The stamp font.
        /// </value>
        [XmlIgnore]
        public FontData StampFont
        {
            get
            {
                // An empty string means the stamp uses the default font, so _defaultStampFont is
                // returned.
                if (!string.IsNullOrEmpty(NullableStampFontAsString))
                {
                    return FontUtilities.CreateFontData(NullableStampFontAsString);
                }

                // This is null if InitializeDefaultFontData has not been called.
                return _defaultStampFont;
            }

            set
            {
                // Both strings are set, so the plain and the nullable attributes are written with
                // the same font.
                StampFontAsString = value.ToString();
                NullableStampFontAsString = value.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the stamp font.
        /// </summary>
        /// <value>
        /// The stamp font.
        /// </value>
        [XmlAttribute("StampFont")]
        public string StampFontAsString { get; set; }

        /// <summary>
        /// Gets or sets the stamp font.
        /// </summary>
        /// <value>
        /// The stamp font.
        /// </value>
        [XmlAttribute("NullableStampFont")]
        public string NullableStampFontAsString
        {
            get
            {
                // Files that carry only the StampFont attribute still give a font through this
                // fallback.
                var stampFontAsString = _nullableStampFont ?? StampFontAsString;
                bool areStampFontsEqual = object.Equals(stampFontAsString, _defaultStampFont?.ToString());
                // When the font equals the default and a StampKey is set, an empty string is
                // returned, so the default font is not stored as an explicit choice.
                return areStampFontsEqual && StampKey != null ? string.Empty : stampFontAsString;
            }


            set
            {
                // The same rule applies when reading: a default font on a keyed stamp is stored as
                // empty. StampKey must already be set for this to work, so the order in which
                // attributes are read matters.
                bool areStampFontsEqual = object.Equals(value, _defaultStampFont?.ToString());
                _nullableStampFont = areStampFontsEqual && StampKey != null ?
                    string.Empty : value;
            }
        }

        /// <summary>
        /// Gets or sets the stamp color.
        /// </summary>
        /// <value>
        /// The stamp color.
        /// </value>
        [XmlIgnore]
        public Color StampColor { get; set; }

        /// <summary>
        /// Gets or sets the stamp color.
        /// </summary>
        /// <value>
        /// The stamp color.
        /// </value>
        [XmlAttribute("StampColor")]
        public string StampColorAsString
        {
            get
            {
                return SerializationUtilities.SerializeToString(StampColor);
            }
            set
            {
                StampColor = SerializationUtilities.DeserializeToColor(value);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes the default font data.
        /// </summary>
        /// <param name="defaultStampFont">The default stamp font.</param>
        public void InitializeDefaultFontData(FontData defaultStampFont)
        {
            // Call this before reading or writing the font properties, because they compare
            // against this default.
            _defaultStampFont = defaultStampFont;
        }

        #endregion Methods
    }
}
