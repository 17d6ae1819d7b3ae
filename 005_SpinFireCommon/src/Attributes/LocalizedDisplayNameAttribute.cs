namespace SpinFire.Common.Attributes
{
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Display name attribute used for retrieving display names from resources accordingly to current UI culture
    /// </summary>
    public class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Backing field for the resource key
        /// </summary>
        private readonly string resourceKey;

        /// <summary>
        /// Gets a resource dictionary value
        /// </summary>
        public override string DisplayName
        {
            // The name is resolved on each read rather than cached, so it reflects the current
            // culture's resources.
            get
            {
                return Application.Current.TryFindResource(this.resourceKey)?.ToString() ?? this.resourceKey;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedDisplayNameAttribute"/> class
        /// </summary>
        /// <param name="resourceKey">The key of the resource to be queried</param>
        public LocalizedDisplayNameAttribute(string resourceKey)
        {
            // Only the key is stored; resolving it is deferred until DisplayName is read.
            this.resourceKey = resourceKey;
        }
    }
}
