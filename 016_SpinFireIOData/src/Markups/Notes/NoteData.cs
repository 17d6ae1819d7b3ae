using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Notes
{
    /// <summary>
    /// This is the base class for all notes.
    /// </summary>
    /// <seealso cref="SpinFire.IO.Data.Markups.MarkupTextData" />
    [XmlRoot("Note")]
    public abstract class NoteData : MarkupTextData
    {
        #region Fields

        /// <summary>
        /// Set only by Initialize(string); it stays null until then, and it is not serialized.
        /// </summary>
        private string _defaultName;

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
            // Hides the base property only so that the serializer writes it as an attribute.
            get { return base.DrawInNonUserView; }
            set { base.DrawInNonUserView = value; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [XmlAttribute("Name")]
        public override string Name { get; set; }

        /// <summary>
        /// Gets the default name.
        /// </summary>
        /// <value>
        /// The default name.
        /// </value>
        public override string DefaultName
        {
            get { return _defaultName; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes the specified default name.
        /// </summary>
        /// <param name="defaultName">Default name.</param>
        public void Initialize(string defaultName)
        {
            // The base initialisation runs first; the default name is then kept apart from the
            // Name that is saved.
            base.Initialize(); 
            _defaultName = defaultName;
        }

        #endregion Methods
    }
}
