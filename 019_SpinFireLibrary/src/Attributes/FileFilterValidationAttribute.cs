using SpinFire.Common.Interfaces;
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using System.Windows;

namespace SpinFire.Library.Attributes
{
    /// <summary>
    /// Validates a comma-separated list of file filters; every non-blank entry must match Pattern
    /// for the value to pass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FileFilterValidationAttribute : ValidationAttribute, IValidationControl
    {
        private bool validateWhileDisabled;
        private string guardProperty;
        private string pattern;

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
        public string Pattern
        {
            get { return this.pattern; }
            set { this.pattern = value; }
        }

        /// <summary>
        /// Overrides the IsValid function with our own validation function
        /// </summary>
        /// <param name="value">Value to validate</param>
        /// <returns>True if valid, false otherwise</returns>
        public override bool IsValid(object value)
        {
            // Check that the value is not empty
            string paths = value as string;
            // Null, a non-string value or an empty string fails, even though blank entries inside
            // the list are accepted.
            if (string.IsNullOrEmpty(paths))
                return false;

            // Split the paths
            string[] pathValues = value.ToString().Split(',');            
            // Pattern must be set before validation runs, since a null pattern makes the Regex
            // constructor throw.
            Regex regex = new Regex(this.Pattern);

            // One non-matching entry fails the whole list, so "*.stp, ,bad" passes the blank entry
            // but stops at "bad".
            foreach (string path in pathValues)
            {
                // Allow empty/whitespace paths
                if (string.IsNullOrWhiteSpace(path))
                    continue;
                // Check if the path matches the pattern
                Match match = regex.Match(path);
                if (!match.Success)
                    return false;
                if (match == System.Text.RegularExpressions.Match.Empty)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The error text comes from an application resource, so it is used only when the attribute
        /// is created while Application.Current exists and the tag resolves.
        /// </summary>
        public FileFilterValidationAttribute(string resourceTag) 
        {
            var message = Application.Current?.TryFindResource(resourceTag);
            if (message != null)
            {
                this.ErrorMessage = message.ToString();
            }
        }
    }
}
