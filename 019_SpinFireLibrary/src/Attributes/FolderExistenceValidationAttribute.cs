using System.ComponentModel.DataAnnotations;
using System.Windows;
using SpinFire.Common.Interfaces;
using ZetaLongPaths;

namespace SpinFire.Library.Attributes
{
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class FolderExistenceValidationAttribute : ValidationAttribute, IValidationControl
    {
        // specifies if the validity test should be inverted
        private bool _invertCheck = false;

        // specifies if the validation should be processed while the control is disabled
        private bool _validateWhileDisabled;

        // specifies the property by which the validation disability of the control is determined
        private string _guardProperty;

        public bool InvertCheck { get => _invertCheck; set => _invertCheck = value; }
        public bool ValidateWhileDisabled { get => _validateWhileDisabled; set => _validateWhileDisabled = value; }
        public string GuardProperty { get => _guardProperty; set => _guardProperty = value; }

        /// <summary>
        /// resourceTag names the application resource used as the error message; a missing resource
        /// leaves the default message.
        /// </summary>
        public FolderExistenceValidationAttribute(string resourceTag)
        {
            var message = Application.Current?.TryFindResource(resourceTag);
            if (message != null)
            {
                ErrorMessage = message.ToString();
            }
        }

        /// <summary>
        /// Null, empty or whitespace values are invalid whether or not the check is inverted.
        /// </summary>
        public override bool IsValid(object value)
        {
            if (string.IsNullOrWhiteSpace(value as string))
            {
                return false;
            }

            // With InvertCheck the value is valid only when no such folder exists, e.g. for a
            // folder about to be created.
            return !_invertCheck ? ZlpIOHelper.DirectoryExists((string)value) : !ZlpIOHelper.DirectoryExists((string) value);
        }
    }
}
