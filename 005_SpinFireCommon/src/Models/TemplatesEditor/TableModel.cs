/*
 * Table element of a template: DataSource selects the data it shows, and it carries border, cell
 * and header styling plus padding. Each Color and FontModel is held as a typed property hidden
 * from XML and mirrored by a string attribute. The string attribute converts on every access
 * through SerializationUtilities and FontUtilities, so the XML always reflects the typed value.
 * Width and height come from SizeAdjusterModel, and the hash is built from the string forms.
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
    [XmlType(TypeName = "Table")]
    public class TableModel : SizeAdjusterModel
    {
        private double borderThickness;
        private Color borderColor;
        private double cellHeight;
        private Color cellForegroundColor;
        private Color cellFontBackgroundColor;
        private FontModel cellFont;
        private int cellPadding;
        private DataSource dataSource;
        private Color headerForegroundColor;
        private Color headerFontBackgroundColor;
        private FontModel headerFont;
        private int padding;

        /// <summary>
        /// Each member carries a LocalizedDescription key; LicenseServerStatus uses the key
        /// ServerStatusTitle rather than its own name.
        /// </summary>
        [TypeConverter(typeof(EnumToStringTypeConverter))]
        public enum DataSource
        {
            [LocalizedDescription("PartsList")]
            PartsList,

            [LocalizedDescription("Tube")]
            Tube,

            [LocalizedDescription("SectionProfiles")]
            SectionProfiles,

            [LocalizedDescription("Properties")]
            Properties,

            [LocalizedDescription("MarkupDimensions")]
            MarkupDimensions,

            [LocalizedDescription("Notes")]
            Notes,

            [LocalizedDescription("Annotations")]
            Annotations,

            [LocalizedDescription("RuleBasedColoringResults")]
            RuleBasedColoringResults,

            [LocalizedDescription("PartPropertiesCharts")]
            PartPropertiesCharts,

            [LocalizedDescription("ServerStatusTitle")]
            LicenseServerStatus,

            [LocalizedDescription("TableReport")]
            TableReport
        }

        #region Properties

        [XmlAttribute(AttributeName = "BorderThickness")]
        public double BorderThickness
        {
            get => borderThickness;
            set => borderThickness = value;
        }

        /// <summary>
        /// Persisted only through BorderColorString.
        /// </summary>
        [XmlIgnore]
        public Color BorderColor
        {
            get => borderColor;
            set => borderColor = value;
        }

        /// <summary>
        /// The getter serializes BorderColor again; the setter parses the attribute text and
        /// replaces BorderColor.
        /// </summary>
        [XmlAttribute(AttributeName = "BorderColor")]
        public string BorderColorString
        {
            get => BorderColor.SerializeToString();
            set => BorderColor = DeserializeToColor(value);
        }

        [XmlAttribute(AttributeName = "CellHeight")]
        public double CellHeight
        {
            get => cellHeight;
            set => cellHeight = value;
        }

        /// <summary>
        /// Persisted through CellForegroundString as the CellForeground attribute.
        /// </summary>
        [XmlIgnore]
        public Color CellForegroundColor
        {
            get => cellForegroundColor;
            set => cellForegroundColor = value;
        }

        [XmlAttribute(AttributeName = "CellForeground")]
        public string CellForegroundString
        {
            get => CellForegroundColor.SerializeToString();
            set => CellForegroundColor = DeserializeToColor(value);
        }

        /// <summary>
        /// Persisted through CellFontBackgroundString as the CellFontBackground attribute.
        /// </summary>
        [XmlIgnore]
        public Color CellFontBackgroundColor
        {
            get => cellFontBackgroundColor;
            set => cellFontBackgroundColor = value;
        }

        [XmlAttribute(AttributeName = "CellFontBackground")]
        public string CellFontBackgroundString
        {
            get => CellFontBackgroundColor.SerializeToString();
            set => CellFontBackgroundColor = DeserializeToColor(value);
        }

        /// <summary>
        /// Persisted through CellFontString, which calls ToString on this value, so it must be set
        /// before that string is read.
        /// </summary>
        [XmlIgnore]
        public FontModel CellFont
        {
            get => cellFont;
            set => cellFont = value;
        }

        /// <summary>
        /// Setting creates a new FontModel from the data CreateFontData parses, so the previous
        /// CellFont instance is replaced rather than changed.
        /// </summary>
        [XmlAttribute(AttributeName = "CellFont")]
        public string CellFontString
        {
            get => CellFont.ToString();
            set => CellFont = new FontModel(CreateFontData(value));
        }

        [XmlAttribute(AttributeName = "CellPadding")]
        public int CellPadding
        {
            get => cellPadding;
            set => cellPadding = value;
        }

        /// <summary>
        /// Serialized as DataSource, but the property is named DataSourceValue because the name
        /// DataSource is already taken by the nested enum in this class.
        /// </summary>
        [XmlAttribute(AttributeName = "DataSource")]
        public DataSource DataSourceValue
        {
            get => dataSource;
            set => dataSource = value;
        }

        /// <summary>
        /// Persisted through HeaderForegroundString as the HeaderForeground attribute.
        /// </summary>
        [XmlIgnore]
        public Color HeaderForegroundColor
        {
            get => headerForegroundColor;
            set => headerForegroundColor = value;
        }

        [XmlAttribute(AttributeName = "HeaderForeground")]
        public string HeaderForegroundString
        {
            get => HeaderForegroundColor.SerializeToString();
            set => HeaderForegroundColor = DeserializeToColor(value);
        }

        /// <summary>
        /// Persisted through HeaderFontBackgroundString as the HeaderFontBackground attribute.
        /// </summary>
        [XmlIgnore]
        public Color HeaderFontBackgroundColor
        {
            get => headerFontBackgroundColor;
            set => headerFontBackgroundColor = value;
        }

        [XmlAttribute(AttributeName = "HeaderFontBackground")]
        public string HeaderFontBackgroundString
        {
            get => HeaderFontBackgroundColor.SerializeToString();
            set => HeaderFontBackgroundColor = DeserializeToColor(value);
        }

        /// <summary>
        /// Persisted through HeaderFontString; as with CellFont, it has to be non-null when the
        /// string form is read or hashed.
        /// </summary>
        [XmlIgnore]
        public FontModel HeaderFont
        {
            get => headerFont;
            set => headerFont = value;
        }

        /// <summary>
        /// Round-trips like CellFontString: ToString when writing XML, and CreateFontData plus a
        /// new FontModel when reading.
        /// </summary>
        [XmlAttribute(AttributeName = "HeaderFont")]
        public string HeaderFontString
        {
            get => HeaderFont.ToString();
            set => HeaderFont = new FontModel(CreateFontData(value));
        }

        [XmlAttribute(AttributeName = "Padding")]
        public int Padding
        {
            get => padding;
            set => padding = value;
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Folds in the inherited hash, then the border, cell, data source, header and padding
        /// values in declaration order. Colours and fonts enter through their serialized strings,
        /// so both fonts must be set before hashing. The fold starts at 31, becomes 713 + b after
        /// the base hash b, and each later field f turns the running value v into v * 23 + f.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 31;

            hashCode = hashCode * 23 + base.GetHashCode();
            hashCode = hashCode * 23 + BorderThickness.GetHashCode();
            hashCode = hashCode * 23 + BorderColorString.GetHashCode();
            hashCode = hashCode * 23 + CellHeight.GetHashCode();
            hashCode = hashCode * 23 + CellForegroundString.GetHashCode();
            hashCode = hashCode * 23 + CellFontBackgroundString.GetHashCode();
            hashCode = hashCode * 23 + CellFontString.GetHashCode();
            hashCode = hashCode * 23 + CellPadding.GetHashCode();
            hashCode = hashCode * 23 + DataSourceValue.GetHashCode();
            hashCode = hashCode * 23 + HeaderForegroundString.GetHashCode();
            hashCode = hashCode * 23 + HeaderFontBackgroundString.GetHashCode();
            hashCode = hashCode * 23 + HeaderFontString.GetHashCode();
            hashCode = hashCode * 23 + Padding.GetHashCode();

            return hashCode;
        }

        #endregion //Methods
    }
}
