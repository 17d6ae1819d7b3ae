/*
 * Validates a bound property as a single folder name: the value must be a string of at most 255
 * characters containing none of : * < > " \ | / ?. The error text is looked up as an application
 * resource when the attribute is built.
 */
using SpinFire.Common.Interfaces;
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using System.Windows;

namespace SpinFire.Library.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class FolderNameValidationAttribute : ValidationAttribute, IValidationControl
    {
        private bool validateWhileDisabled;
        private string guardProperty;

        public bool ValidateWhileDisabled
        {
            get { return validateWhileDisabled; }
            set { validateWhileDisabled = value; }
        }
        public string GuardProperty
        {
            get { return guardProperty; }
            set { guardProperty = value; }
        }


        /// <summary>
        /// Any non-string, null included, fails. An empty string passes because the count may be
        /// zero. For example, Reports passes and a/b fails.
        /// </summary>
        public override bool IsValid(object value)
        {
            if (!(value is string folderName))
                return false;

            var regex = new Regex(@"^[^\:\*\<\>\""\:\\\|\/\?]{0,255}$");
            return regex.IsMatch(folderName);
        }

        public FolderNameValidationAttribute(string resourceTag) 
        {
            var message = Application.Current?.TryFindResource(resourceTag);
            if (message != null)
            {
                this.ErrorMessage = message.ToString();
            }
        }
    }
}
