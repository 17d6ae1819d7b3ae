using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Screen that validates its properties through their <see cref="ValidationAttribute"/>s when a
    /// binding asks for a column's error. Attributes that implement
    /// <see cref="IValidationViewModel{TViewModel}"/> are checked against the view model itself.
    /// The last error of each property is kept, so <see cref="HasErrorsByGroup"/> tells whether any
    /// property failed.
    /// </summary>
    public abstract class ValidatingScreen<T> : Screen, IDataErrorInfo where T : ValidatingScreen<T>
    {
        private readonly Dictionary<string, string> _errorsByProperty = new Dictionary<string, string>();

        public string Error => string.Join(Environment.NewLine, _errorsByProperty.Values);

        public virtual string this[string columnName]
        {
            get
            {
                var error = ValidateProperty(columnName);
                _errorsByProperty.TryGetValue(columnName, out var previous);
                if (string.IsNullOrEmpty(error))
                {
                    _errorsByProperty.Remove(columnName);
                }
                else
                {
                    _errorsByProperty[columnName] = error;
                }

                // A binding asks after the setter has run, so the dialogs' NoValidationErrors,
                // raised from their setters, is raised again once the property's error changes.
                if (previous != error)
                {
                    NotifyOfPropertyChange("NoValidationErrors");
                }

                return error ?? string.Empty;
            }
        }

        /// <summary>
        /// Returns true when any property failed its last validation.
        /// </summary>
        public bool HasErrorsByGroup()
        {
            return _errorsByProperty.Count > 0;
        }

        /// <summary>
        /// Returns the message of the first attribute that rejects the property's current value,
        /// or null when every attribute accepts it or the property does not exist.
        /// </summary>
        protected string ValidateProperty(string propertyName)
        {
            var property = string.IsNullOrEmpty(propertyName) ? null : GetType().GetProperty(propertyName);
            if (property == null)
            {
                return null;
            }

            var value = property.GetValue(this);
            foreach (var attribute in property.GetCustomAttributes(typeof(ValidationAttribute), true).Cast<ValidationAttribute>())
            {
                var isValid = attribute is IValidationViewModel<T> viewModelValidation
                    ? viewModelValidation.IsValid(value, (T)this)
                    : attribute.IsValid(value);

                if (!isValid)
                {
                    return attribute.FormatErrorMessage(propertyName);
                }
            }

            return null;
        }
    }
}
