/*
 * Checks a folder path and builds a localized error text from every check that fails: the
 * character pattern, whether the directory exists, and whether the trimmed path repeats one of
 * otherPaths. The path counts as valid only when that text ends up blank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using SpinFire.IO.Utilities;

namespace SpinFire.Common.Utilities
{
    public static partial class PathUtilities
    {
        public static bool HasPathValidCharacters(string path)
        {
            Regex regex = new Regex(@"[^a-zA-Z0-9!@$%^& ()_+=[\]{}';,.-]");

            return regex.IsMatch(path);
        }

        public static bool IsValid(string path, out string errorMessage, IEnumerable<string> otherPaths = null)
        {
            if (path == null)
            {
                // A null path is treated as valid with an empty message, before any check runs.
                errorMessage = string.Empty;
                return true;
            }

            StringBuilder errorMessageBuilder = new StringBuilder();

            try
            {
                if (!HasPathValidCharacters(path))
                {
                    // TryFindResource returns null when the key is missing, and StringBuilder
                    // appends nothing for null, so a missing resource leaves that failure without
                    // text.
                    errorMessageBuilder.Append(Application.Current.TryFindResource("IncorrectFileName"));
                }

                if (!DirectoryUtilities.Exists(path))
                {
                    if (errorMessageBuilder.Length > 0)
                    {
                        errorMessageBuilder.AppendLine();
                    }

                    errorMessageBuilder.Append(Application.Current.TryFindResource("PathInaccessible"));
                }

                string trimmedPath = path.Trim();
                // Comparison is exact and case-sensitive after trimming both sides, and null
                // entries in otherPaths never match; for example " Data " duplicates "Data" but
                // "data" does not.
                if (otherPaths != null && otherPaths.Any(otherPath => otherPath?.Trim() == trimmedPath))
                {
                    if (errorMessageBuilder.Length > 0)
                    {
                        errorMessageBuilder.AppendLine();
                    }

                    errorMessageBuilder.Append(Application.Current.TryFindResource("DuplicatePathValidation"));
                }
            }
            catch (Exception exception)
            {
                // An exception from any check becomes one more message line instead of propagating
                // to the caller.
                if (errorMessageBuilder.Length > 0)
                {
                    errorMessageBuilder.AppendLine();
                }

                errorMessageBuilder.Append(exception.Message);
            }

            errorMessage = errorMessageBuilder.ToString();

            return string.IsNullOrWhiteSpace(errorMessage);
        }
    }
}
