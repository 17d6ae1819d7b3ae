using System;
using System.Linq;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Text helpers of the part property tables: edit distance for "like" rules and column names
    /// a data grid can bind to.
    /// </summary>
    public static class StringComparisonExtensions
    {
        // Characters that a data grid binding path reads as path syntax.
        private static readonly char[] DataGridPathCharacters = { '.', '/', '\\', '(', ')', '[', ']' };

        /// <summary>
        /// The least number of single character insertions, deletions and substitutions that turn
        /// the text into the other one; "kitten" and "sitting" give 3.
        /// </summary>
        public static int GetLevenshteinDistance(this string text, string other)
        {
            var previous = Enumerable.Range(0, other.Length + 1).ToArray();
            for (var i = 1; i <= text.Length; i++)
            {
                var current = new int[other.Length + 1];
                current[0] = i;
                for (var j = 1; j <= other.Length; j++)
                {
                    var substitution = previous[j - 1] + (text[i - 1] == other[j - 1] ? 0 : 1);
                    current[j] = Math.Min(substitution, Math.Min(previous[j], current[j - 1]) + 1);
                }
                previous = current;
            }
            return previous[other.Length];
        }

        /// <summary>
        /// The name with each binding path character replaced by an underscore, so that it can
        /// name a data grid column.
        /// </summary>
        public static string NormalizeForDataGrid(this string name)
        {
            return new string(name.Select(c => DataGridPathCharacters.Contains(c) ? '_' : c).ToArray());
        }
    }
}
