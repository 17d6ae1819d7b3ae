namespace SpinFire.Common.Attributes
{
    using System.ComponentModel.DataAnnotations;
    using System.Windows;

    /// <summary>
    /// <see cref="ValidationAttribute"/> that checks if the current value is not empty
    /// </summary>
    public class LocalizedRequiredAttribute : RequiredAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedRequiredAttribute"/> class
        /// </summary>
        /// <param name="resourceTag">The localization tag</param>
        public LocalizedRequiredAttribute(string resourceTag)
        {
            // The required-field message is localized once, at construction, from the current
            // application's resources.
            var message = Application.Current?.TryFindResource(resourceTag);
            if (message != null)
            {
                ErrorMessage = message.ToString();
            }
        }
    }
}
