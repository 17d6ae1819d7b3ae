/*
 * Text element of a template that shows either fixed text or one of several dynamic values, with a
 * colour, a font and a date-time format. Colour and font are held as typed values for code and
 * mirrored as string attributes for XML. Each get and set of a string attribute converts through
 * SerializationUtilities and FontUtilities, and the hash is built from those string forms.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Xml.Serialization;
using SpinFire.Common.Attributes;
using SpinFire.Common.Converters;
using static SpinFire.IO.Data.Utilities.SerializationUtilities;
using static SpinFire.IO.Data.Utilities.FontUtilities;

namespace SpinFire.Common.Models.TemplatesEditor
{
    [XmlType(TypeName = "Label")]
    public class LabelModel : BaseElementModel
    {
        private string staticText;
        private LabelType type;
        private DynamicValues dynamicValue;
        private Color color;
        private FontModel font;
        private DateTimeFormats dateTimeFormat;

        /// <summary>
        /// Each member carries a LocalizedDescription key, and the enum is converted to and from
        /// strings through EnumToStringTypeConverter.
        /// </summary>
        [TypeConverter(typeof(EnumToStringTypeConverter))]
        public enum LabelType
        {
            [LocalizedDescription("Static")]
            Static,

            [LocalizedDescription("Dynamic")]
            Dynamic
        }

        [TypeConverter(typeof(EnumToStringTypeConverter))]
        public enum DynamicValues
        {
            [LocalizedDescription("FileName")]
            FileName,

            [LocalizedDescription("DocumentName")]
            DocumentName,

            [LocalizedDescription("DateTime")]
            DateTime,

            [LocalizedDescription("UserName")]
            UserName,

            [LocalizedDescription("PageNumber")]
            PageNumber,

            [LocalizedDescription("TotalPages")]
            TotalPages
        }

        [TypeConverter(typeof(EnumToStringTypeConverter))]
        public enum DateTimeFormats
        {
            [LocalizedDescription("General")]
            General,

            [LocalizedDescription("LongDate")]
            LongDate,

            [LocalizedDescription("ShortDate")]
            ShortDate,

            [LocalizedDescription("LongTime")]
            LongTime,

            [LocalizedDescription("ShortTime")]
            ShortTime
        }

        #region Properties

        [XmlAttribute(AttributeName = "StaticText")]
        public string StaticText
        {
            get => staticText;
            set => staticText = value;
        }

        [XmlAttribute(AttributeName = "Type")]
        public LabelType Type
        {
            get => type;
            set => type = value;
        }

        [XmlAttribute(AttributeName = "DynamicValue")]
        public DynamicValues DynamicValue
        {
            get => dynamicValue;
            set => dynamicValue = value;
        }

        /// <summary>
        /// Not serialized directly; ColorString carries it to and from XML.
        /// </summary>
        [XmlIgnore]
        public Color FontColor
        {
            get => color;
            set => color = value;
        }

        /// <summary>
        /// Every get serializes FontColor again and every set replaces it with the parsed value, so
        /// the string and the Color never drift apart.
        /// </summary>
        [XmlAttribute("Color")]
        public string ColorString
        {
            get => FontColor.SerializeToString();
            set => FontColor = DeserializeToColor(value);
        }

        /// <summary>
        /// Persisted only through FontString.
        /// </summary>
        [XmlIgnore]
        public FontModel Font
        {
            get => font;
            set => font = value;
        }

        /// <summary>
        /// Reading calls Font.ToString, so Font must be set before this is read or hashed. Writing
        /// builds a new FontModel from the data that CreateFontData parses out of the string.
        /// </summary>
        [XmlAttribute("Font")]
        public string FontString
        {
            get => Font.ToString();
            set => Font = new FontModel(CreateFontData(value));
        }

        [XmlAttribute(AttributeName = "DateTimeFormat")]
        public DateTimeFormats DateTimeFormat
        {
            get => dateTimeFormat;
            set => dateTimeFormat = value;
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Combines the base hash with the angle, position, text, type, dynamic value, colour and
        /// font strings, and date-time format. Because the string forms are used, two labels whose
        /// colour or font serialize to the same text hash alike. A null StaticText adds 0.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 31;

            hashCode = hashCode * 23 + base.GetHashCode();
            hashCode = hashCode * 23 + Angle.GetHashCode();
            hashCode = hashCode * 23 + X.GetHashCode();
            hashCode = hashCode * 23 + Y.GetHashCode();
            hashCode = hashCode * 23 + (StaticText?.GetHashCode() ?? 0);
            hashCode = hashCode * 23 + Type.GetHashCode();
            hashCode = hashCode * 23 + DynamicValue.GetHashCode();
            hashCode = hashCode * 23 + ColorString.GetHashCode();
            hashCode = hashCode * 23 + FontString.GetHashCode();
            hashCode = hashCode * 23 + DateTimeFormat.GetHashCode();

            return hashCode;
        }

        #endregion //Methods
    }
}
