/*
 * Validates a property holding a single file name. It rejects null and non-string values, names
 * made only of dots and spaces, names of 255 characters or more, and names containing characters
 * the platform forbids in file names. The error message comes from an application resource when
 * one is found.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Windows;
using ZetaLongPaths;
using SpinFire.Common.Interfaces;

namespace SpinFire.Library.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class FileNameValidationAttribute : ValidationAttribute, IValidationControl
    {
        private bool _validateWhileDisabled;
        private string _guardProperty;
      
        public bool ValidateWhileDisabled { get => _validateWhileDisabled; set => _validateWhileDisabled = value; }
        public string GuardProperty { get => _guardProperty; set => _guardProperty = value; }

        public FileNameValidationAttribute(string resourceTag)
        {
            var message = Application.Current?.TryFindResource(resourceTag);
            if (message != null)
            {
                ErrorMessage = message.ToString();
            }
        }

        public override bool IsValid(object value)
        {
            String filename = value as string;
            if (filename != null)
            {
                // An empty string fails here because All is true for an empty sequence, so "",
                // ".." and " " all return false. A 254-character name of ordinary letters goes on
                // to the character check.
                if (!filename.All(c => c == '.' || c == ' ') && filename.Length < 255)
                {
                    return filename.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
                }
            }
            return false;
        }
    }
}
