using SpinFire.IO.Data.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Windows.Media;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups
{
    /// <summary>
    /// Encapsulates Markup Item
    /// Represents spinfireapplication.markup.xbrl.item.
    /// </summary>
    [XmlRoot("Markup")]
    public abstract class MarkupData
    {
        /// <summary>
        /// Raised at the end of UpdateSavedValues with null event arguments.
        /// </summary>
        public event EventHandler SavedValuesUpdate;

        /// <summary>
        /// Contains a value indicating whether draw should be performed when any user view associated to the markup is not active.
        /// </summary>
        [XmlIgnore]
        public bool DrawInNonUserView { get; set; }
        
        /// <summary>
        /// Contains a value indicating whether markup file is loaded from a resource. 
        /// </summary>
        [XmlIgnore]
        public bool IsLoaded { get; set; }
        
        /// <summary>
        /// Indicates whether Markup initialization is in progress.
        /// </summary>
        [XmlIgnore]
        public bool IsInitializing { get; set; }

        /// <summary>
        /// Gets or sets the geometry scale. This factor multiplies that stored in scene.
        /// </summary>
        /// <remarks>
        /// Default value is 1.
        /// </remarks>
        public double MarkupGeometryScale;

        /// <summary>
        /// Gets or sets the creator of the markup.
        /// </summary>
        [XmlAttribute("Creator")]
        public string Creator { get; set; }

        /// <summary>
        /// The position of markup geometry in the world.
        /// </summary>
        /// <remarks>
        /// Depending on markup type contains a particular geometry.
        /// Affects bounding box calculation.
        /// </remarks>
        [XmlElement(Type = typeof(Primitives.VectorData), ElementName = "InsertPoint")]
        public Point3D InsertPoint { get; set; }

        /// <summary>
        /// Contains a place where we should draw this markup for the first time.
        /// </summary>
        [XmlIgnore]
        public Point3D? LastPositionPoint { get; set; }

        /// <summary>
        /// Gets or sets the name of markup.
        /// </summary>
        [XmlIgnore]
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets the name of markup when saved.
        /// </summary>
        [XmlIgnore]
        public virtual string SavedName { get; private set; }

        /// <summary>
        /// Markup description.
        /// </summary>
        [XmlIgnore]
        public virtual string Description { get; set; }

        /// <summary>
        /// Markup description when saved.
        /// </summary>
        [XmlIgnore]
        public string SavedDescription { get; set; }

        /// <summary>
        /// Comments to the markup.
        /// </summary>
        [XmlAttribute("Comments")]
        public string Comments { get; set; }

        /// <summary>
        /// Comment when saved.
        /// </summary>
        [XmlIgnore]
        public string SavedComments { get; set; }

        /// <summary>
        /// The offset of the markup from default position in the world.
        /// </summary>
        /// <remarks>
        /// Changes to translation also change the default position of markup that is set by InsertPoint.
        /// </remarks>
        [XmlElement(Type = typeof(Primitives.VectorData), ElementName = "Translation")]
        public Vector3D Translation { get; set; }

        /// <summary>
        /// Contains an offset of markup when saved
        /// </summary>
        [XmlIgnore]
        public Vector3D SavedTranslation { get; private set; }

        /// <summary>
        /// Returns name of the last user that modified markup.
        /// </summary>
        [XmlAttribute("LastModifier")]
        public string LastModifier { get; set; }

        /// <summary>
        /// Gets the name of the user that modified markup.
        /// </summary>
        [XmlIgnore]
        public string SavedLastModifier { get; set; }

        /// <summary>
        /// Markup creation time.
        /// </summary>
        [XmlIgnore]
        public DateTime? CreationTime { get; set; }

        /// <summary>
        /// Gets or sets string representation of CreationTime data.
        /// </summary>
        [XmlAttribute("CreationTime")]
        public string CreationTimeAsUTCString
        {
            // The time is stored in UTC with the invariant culture, so files read the same across
            // machine locales and time zones.
            get => CreationTime?.ToUniversalTime().ToString(System.Globalization.CultureInfo.InvariantCulture);
            // Reading converts back to local time. A string that is not a valid date throws, and
            // null clears the value.
            set => CreationTime = value == null ? null : DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture).ToLocalTime();
        }

        /// <summary>
        /// Markup last modified time.
        /// </summary>
        [XmlIgnore]
        public DateTime? LastModified { get; set; }

        /// <summary>
        /// The time when markup was last modified when saved.
        /// </summary>
        [XmlIgnore]
        public DateTime? SavedLastModified { get; set; }

        /// <summary>
        /// Gets or sets string representation of LastModified data.
        /// </summary>
        [XmlAttribute("LastModified")]
        public string LastModifiedAsUTCString
        {
            get => LastModified?.ToUniversalTime().ToString(System.Globalization.CultureInfo.InvariantCulture);
            // This uses the same UTC round trip as CreationTimeAsUTCString; DateTime.Parse throws
            // on a string it cannot parse.
            set => LastModified = value == null ? null : DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture).ToLocalTime();
        }

        /// <summary>
        /// Enables or disables drawing markup under other geometry.
        /// True - to draw markup on top of the geometry
        /// False - to draw markup under the geometry
        /// </summary>
        [XmlIgnore]
        public virtual bool StayOnTop
        {
            get => _stayOnTop;
            set => _stayOnTop = value;
        }

        /// <summary>
        /// Flag to indicate if text should be drawn on top of other geometry when saved.
        /// </summary>
        [XmlIgnore]
        public bool SavedStayOnTop { get; private set; }

        /// <summary>
        /// Gets or sets the hyperlink associated with the markup.
        /// </summary>
        [XmlAttribute("Hyperlink")]
        public string Hyperlink { get; set; }

        /// <summary>
        /// Contains a hyperlink when saved. 
        /// </summary>
        [XmlIgnore]
        public string SavedHyperlink { get; set; }

        protected bool _stayOnTop;

        /// <summary>
        /// Gets or sets the font for the text contained by the label that represents the markup.
        /// </summary>
        [XmlIgnore]
        public FontData NoteFont { get; set; }

        /// <summary>
        /// Gets or sets the font for the text contained by the label that represents the markup.
        /// </summary>
        [XmlIgnore]
        public virtual string NoteFontAsString
        {
            // A null font is written as null, so the setter restores null and not a default font.
            get => NoteFont == null ? null : FontUtilities.FontDataToString(NoteFont);
            set => NoteFont = value == null ? null : FontUtilities.CreateFontData(value);
        }

        /// <summary>
        /// Gets or sets the text foreground color of the markup label.
        /// </summary>
        [XmlIgnore]
        public Color NoteColor { get; set; }

        /// <summary>
        /// Gets or sets the text foreground color of the markup when saved.
        /// </summary>
        [XmlIgnore]
        public Color SavedNoteColor { get; set; }

        /// <summary>
        /// Gets or sets the text foreground color of the markup label.
        /// </summary>
        [XmlIgnore]
        public virtual string NoteColorAsString
        {
            get => SerializationUtilities.SerializeToString(NoteColor);
            set => NoteColor = SerializationUtilities.DeserializeToColor(value);
        }

        /// <summary>
        /// Gets or sets the background color of the text contained by the label that represents the markup.
        /// </summary>
        [XmlIgnore]
        public Color NoteBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the background color of the text contained by the label that represents the markup when saved.
        /// </summary>
        [XmlIgnore]
        public Color SavedNoteBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the background color of the text contained by the label that represents the markup.
        /// </summary>
        [XmlIgnore]
        public virtual string NoteBackgroundColorAsString
        {
            get => SerializationUtilities.SerializeToString(NoteBackgroundColor);
            set => NoteBackgroundColor = SerializationUtilities.DeserializeToColor(value);
        }

        /// <summary>
        /// Gets or sets the line color of the line that hides in the created markup.
        /// </summary>
        [XmlIgnore]
        public Color LineColor { get; set; }

        /// <summary>
        /// Gets or sets the line color of the line that hides in the created markup when saved.
        /// </summary>
        [XmlIgnore]
        public Color SavedLineColor { get; set; }

        /// <summary>
        /// Gets or sets the line color of the line that hides in the created markup.
        /// </summary>
        [XmlIgnore]
        public virtual string LineColorAsString
        {
            get => SerializationUtilities.SerializeToString(LineColor);
            set => LineColor = SerializationUtilities.DeserializeToColor(value);
        }

        /// <summary>
        /// Gets or sets the arrow color of the markup line.
        /// </summary>
        [XmlIgnore]
        public Color ArrowColor { get; set; }

        /// <summary>
        /// Gets or sets the arrow color of the markup line when saved.
        /// </summary>
        [XmlIgnore]
        public Color SavedArrowColor { get; set; }

        /// <summary>
        /// Gets or sets the arrow color of the markup line.
        /// </summary>
        [XmlIgnore]
        public virtual string ArrowColorAsString
        {
            get => SerializationUtilities.SerializeToString(ArrowColor);
            set => ArrowColor = SerializationUtilities.DeserializeToColor(value);
        }

        /// <summary>
        /// Flag to indicate if StayOnTop property should not be changed.
        /// </summary>
        [XmlIgnore]
        public virtual bool LockStayOnTop { get; set; }

        /// <summary>
        /// Flag to indicate if markup position in the world space should not be changed.
        /// </summary>
        [XmlAttribute("LockPosition")]
        public bool LockPosition { get; set; }

        /// <summary>
        /// Flag to indicate if position in the world space should not be changed when saved.
        /// </summary>
        [XmlIgnore]
        public bool SavedLockPosition { get; private set; }

        /// <summary>
        /// Enables or disables the markup from rendering.
        /// </summary>
        [XmlAttribute("IsVisible")]
        public bool IsVisible { get; set; }

        /// <summary>
        /// Flag to indicate if the markup should be rendered when saved.
        /// </summary>
        [XmlIgnore]
        public bool SavedIsVisible { get; private set; }

        /// <summary>
        /// List of User View names with which the markup is associated.
        /// </summary>
        [XmlArray("AssociatedUserViews")]
        [XmlArrayItem("UserViewId")]
        public string[] AssociatedUserViews
        {
            // An empty list is written as null, so the AssociatedUserViews element is left out.
            get => Views == null || Views.Count <= 0 ? null : Views.ToArray();
            set
            {
                // Null clears the list in place, so Views stays non-null; the constructor must
                // create it before deserialization sets this property.
                if (value == null)
                    Views.Clear();
                else
                    Views = value.ToList();
            }
        }

        /// <summary>
        /// List of user view associated with the markup.
        /// </summary>
        [XmlIgnore]
        public List<string> Views { get; private set; }

        /// <summary>
        /// Indicates whether saved values are up to date.
        /// </summary>
        [XmlIgnore]
        public bool IsSaved { get; set; }

        /// <summary>
        /// Gets the default name that is used to represent the markup.
        /// </summary>
        public virtual string DefaultName => null;

        /// <summary>
        /// Indicates whether name may be empty.
        /// </summary>
        [XmlIgnore]
        public virtual bool NameCanBeEmpty => false;

        protected static string FormatDefaultName(string defaultName, int index)
        {
            // Index 0 gives the bare name; for example FormatDefaultName("Note", 2) gives "Note
            // (2)".
            return index == 0 ? defaultName : $"{defaultName} ({index})";
        }

        /// <summary>
        /// Initializes markup.
        /// Should be called before Update Function;
        /// </summary>
        public virtual void Initialize()
        {
            // The current Windows account is recorded as both creator and last modifier; it is
            // null if no identity is returned.
            WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
            LastModifier = windowsIdentity?.Name;
            Creator = LastModifier;

            // Both times are set to local time, and they are converted to UTC only when written.
            CreationTime = DateTime.Now;
            LastModified = DateTime.Now;
        }
        
        /// <summary>
        /// Update value before serialization if required.
        /// </summary>
        /// <param name="copying">Value indicating whether markup serialized as part of copying process or saving.</param>
        public virtual void UpdateBeforeSerialization(bool copying)
        {
        }

        /// <summary>
        /// Updates saved values.
        /// </summary>
        public virtual void UpdateSavedValues()
        {
            // This records the values in their state at the last save. Creator, NoteFont,
            // ArrowColor and InsertPoint are not recorded here.
            SavedComments = Comments;
            SavedDescription = Description;
            SavedHyperlink = Hyperlink;
            SavedIsVisible = IsVisible;
            SavedLastModified = LastModified;
            SavedLastModifier = LastModifier;
            SavedLineColor = LineColor;
            SavedLockPosition = LockPosition;
            SavedNoteBackgroundColor = NoteBackgroundColor;
            SavedNoteColor = NoteColor;
            SavedStayOnTop = StayOnTop;
            SavedTranslation = Translation;
            SavedName = Name;

            // This is set before the event fires, so handlers see IsSaved as true.
            IsSaved = true;

            SavedValuesUpdate?.Invoke(this, null);
        }

        protected MarkupData()
        {
            // These defaults apply when the XML has no InsertPoint or Translation element, or no
            // IsVisible attribute.
            InsertPoint = Point3D.Origin;
            Translation = Vector3D.Zero;
            IsVisible = true;

            // The backing field is set directly to avoid calling the virtual StayOnTop setter from
            // the constructor.
            _stayOnTop = true;
            MarkupGeometryScale = 1;

            // Views must exist before deserialization, because the AssociatedUserViews setter may
            // call Clear on it.
            Views = new List<string>();
        }
    }
}
