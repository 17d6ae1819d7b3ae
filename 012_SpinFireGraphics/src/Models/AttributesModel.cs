namespace SpinFire.Graphics.Models
{
    using SpinFire.IO.Data.Analysis.RuleBasedColoring;

    /// <summary>
    /// This class encapsulates the metadata for an entity.
    /// </summary>
    public class AttributesModel
    {
        /// <summary>
        /// Metadata name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Metadata value.
        /// </summary>
        public string Value { get; internal set; }

        /// <summary>
        /// Metadata value type.
        /// </summary>
        public MetadataType Type { get; private set; }

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>The value.</returns>
        public object GetPropertyValue(string propertyName)
        {
            // Looks up a public instance property by exact name, e.g. "Name", "Value" or "Type".
            // An unknown name returns null instead of throwing.
            return GetType().GetProperty(propertyName)?.GetValue(this, null);
        }


        /// <summary>
        /// Creates a new instance of the <see cref="AttributesModel"/> on arguments
        /// </summary>
        public AttributesModel(string name, string value, MetadataType type)
        {
            Name = name;
            Type = type;
            // Value is the only member that can change after construction, and only from inside
            // this assembly.
            Value = value;
        }
    }
}
