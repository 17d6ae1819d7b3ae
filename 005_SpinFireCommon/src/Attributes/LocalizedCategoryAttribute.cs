using System.ComponentModel;
using System.Windows;

namespace SpinFire.Common.Attributes
{
    /// <summary>
    /// Category attribute used for retrieving properties from resources accordingly to current UI culture
    /// </summary>
    public class LocalizedCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Gets the localized string that matches the specified key argument
        /// </summary>
        /// <param name="value">The key of the resource to be queried</param>
        /// <returns>The localized string matching the queried key</returns>
        protected override string GetLocalizedString(string value)
        {
            // The category text is looked up by resource key in the running application's
            // resources, so a key absent from them yields no string here.
            return Application.Current.TryFindResource(value)?.ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedCategoryAttribute"/> class
        /// </summary>
        /// <param name="key">The key of the resource to be queried</param>
        public LocalizedCategoryAttribute(string key)
            : base(key)
        {
        }
    }
}
