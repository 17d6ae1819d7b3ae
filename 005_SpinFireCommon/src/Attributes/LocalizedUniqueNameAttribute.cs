namespace SpinFire.Common.Attributes
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Windows;
    using Interfaces;
    using ViewModels;

    /// <summary>
    /// <see cref="ValidationAttribute"/> that checks if the new reference set name is unique
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LocalizedUniqueNameAttribute : ValidationAttribute, IValidationViewModel<NewReferenceSetViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedUniqueNameAttribute"/> class.
        /// </summary>
        /// <param name="resourceTag">The localization tag</param>
        public LocalizedUniqueNameAttribute(string resourceTag)
        {
            // The message is resolved once, when the attribute is constructed, so the resource key
            // must exist in the current application's resources by then to be used.
            var message = Application.Current?.TryFindResource(resourceTag);
            if (message != null)
            {
                this.ErrorMessage = message.ToString();
            }
        }

        /// <summary>
        /// Checks if the value is valid
        /// </summary>
        /// <param name="value">The value to be checked</param>
        /// <param name="viewModel">The view model</param>
        /// <returns>True, if the value is valid; False, otherwise</returns>
        public bool IsValid(object value, NewReferenceSetViewModel viewModel)
        {
            string name = value as string;
            // Null, non-string or blank values pass; emptiness is left to other validators.
            if (string.IsNullOrWhiteSpace(name))
            {
                return true;
            }

            string trimmedName = name.Trim();
            // The match ignores case and surrounding whitespace on both sides, so " Part "
            // collides with "part"; blank existing names are skipped.
            bool isUnique = viewModel.AssociatedNames.Any(existingName =>
                !string.IsNullOrWhiteSpace(existingName) &&
                string.Equals(existingName.Trim(), trimmedName, System.StringComparison.OrdinalIgnoreCase));

            // Valid only when no associated name matches.
            return !isUnique;
        }

        /// <summary>
        /// Checks if the value is valid
        /// </summary>
        /// <param name="value">The value to be checked</param>
        /// <returns>True</returns>
        public override bool IsValid(object value)
        {
            // The parameterless check always passes; the real check needs the view model overload.
            return true;
        }
    }
}
