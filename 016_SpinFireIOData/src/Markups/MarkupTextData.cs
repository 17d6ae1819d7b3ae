using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups
{
    /// <summary>
    /// This is the base class of the note and label data.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.MarkupData" />
    [XmlRoot("MarkupText")]
    public abstract class MarkupTextData : MarkupData
    {
        #region Properties

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        [XmlAttribute("Description")]
        public override string Description
        {
            // The override exists only to attach an XmlAttribute name to a base-class property;
            // the value is stored in the base class.
            get { return base.Description; }
            set { base.Description = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to stay on top.
        /// </summary>
        /// <value>
        ///   <c>true</c> if stay on top; otherwise, <c>false</c>.
        /// </value>
        [XmlAttribute("StayOnTop")]
        public override bool StayOnTop
        {
            // Pass-through override so the serializer writes StayOnTop as an attribute of this
            // element.
            get { return base.StayOnTop; }
            set { base.StayOnTop = value; }
        }

        /// <summary>
        /// Gets or sets the note font.
        /// </summary>
        /// <value>
        /// The note font.
        /// </value>
        [XmlAttribute("NoteFont")]
        public override string NoteFontAsString
        {
            // Font is persisted as a string; the typed NoteFont in the base class is kept in step
            // through this text form.
            get { return base.NoteFontAsString; }
            set { base.NoteFontAsString = value; }
        }

        /// <summary>
        /// Gets or sets the color of the note text.
        /// </summary>
        /// <value>
        /// The color of the note text.
        /// </value>
        [XmlAttribute("NoteColor")]
        public override string NoteColorAsString
        {
            // Colours are written as strings because the serializer cannot write a WPF Color as an
            // attribute directly.
            get { return base.NoteColorAsString; }
            set { base.NoteColorAsString = value; }
        }

        /// <summary>
        /// Gets or sets the color of the note background.
        /// </summary>
        /// <value>
        /// The color of the note background.
        /// </value>
        [XmlAttribute("NoteBackgroundColor")]
        public override string NoteBackgroundColorAsString
        {
            get { return base.NoteBackgroundColorAsString; }
            set { base.NoteBackgroundColorAsString = value; }
        }

        /// <summary>
        /// Gets or sets the color of the line.
        /// </summary>
        /// <value>
        /// The color of the line.
        /// </value>
        [XmlAttribute("LineColor")]
        public override string LineColorAsString
        {
            // Same pass-through pattern as the other colour attributes; the base class owns the
            // conversion.
            get { return base.LineColorAsString; }
            set { base.LineColorAsString = value; }
        }

        /// <summary>
        /// Gets or sets the color of the arrow.
        /// </summary>
        /// <value>
        /// The color of the arrow.
        /// </value>
        [XmlAttribute("ArrowColor")]
        public override string ArrowColorAsString
        {
            get { return base.ArrowColorAsString; }
            set { base.ArrowColorAsString = value; }
        }

        /// <summary>
        /// Gets or sets the lock stay on top.
        /// </summary>
        /// <value>
        /// The lock stay on top.
        /// </value>
        [XmlAttribute("LockStayOnTop")]
        public override bool LockStayOnTop
        {
            // LockStayOnTop is saved next to StayOnTop so the lock survives a save and reload.
            get { return base.LockStayOnTop; }
            set { base.LockStayOnTop = value; }
        }

        #endregion Properties

        #region Methods 

        /// <summary>
        /// Initializes the specified font data.
        /// </summary>
        /// <param name="fontData">The font data.</param>
        /// <param name="noteColor">Color of the note.</param>
        /// <param name="noteBackgroundColor">Color of the note background.</param>
        /// <param name="lineColor">Color of the line.</param>
        /// <param name="arrowColor">Color of the arrow.</param>
        public void Initialize(FontData fontData, System.Windows.Media.Color noteColor, 
            System.Windows.Media.Color noteBackgroundColor, 
            System.Windows.Media.Color lineColor, System.Windows.Media.Color arrowColor)
        {
            // The base initialisation runs first so the font and colours set below are not
            // overwritten by base defaults.
            base.Initialize();
            // Assigning the typed font also changes what NoteFontAsString returns when the note is
            // saved.
            this.NoteFont = fontData;
            this.NoteColor = noteColor;
            this.NoteBackgroundColor = noteBackgroundColor;
            this.LineColor = lineColor;
            this.ArrowColor = arrowColor;
        }

        #endregion Methods
    }
}
