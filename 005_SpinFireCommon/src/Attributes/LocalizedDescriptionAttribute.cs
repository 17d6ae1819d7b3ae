namespace SpinFire.Common.Attributes
{
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Description attribute used for retrieving descriptions from resources accordingly to current UI culture
    /// </summary>
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Backing field for the resource key
        /// </summary>
        private readonly string resourceKey;

        /// <summary>
        /// Gets a resource dictionary value
        /// </summary>
        public override string Description
        {
            // The lookup runs on every read, so the text follows resource changes such as a
            // language switch instead of being fixed at construction.
            get
            {
                return Application.Current.TryFindResource(this.resourceKey)?.ToString() ?? this.resourceKey;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedDescriptionAttribute"/> class
        /// </summary>
        /// <param name="resourceKey">The key of the resource to be queried</param>
        public LocalizedDescriptionAttribute(string resourceKey)
        {
            this.resourceKey = resourceKey;
        }
    }
}
