/*
 * Holds a named file filter whose Regex decides which names match. A custom filter is built from a
 * comma-separated wildcard list, while other filters take a ready regex pattern.
 */
using System;
using System.Text.RegularExpressions;

namespace SpinFire.Library.Models
{
    public class ConnectionFilterModel
    {
        private static Regex ProcessExpression(string expression)
        {
            // Blank input falls back to *.*, which after conversion requires a dot in the name;
            // other input is lowercased.
            expression = string.IsNullOrWhiteSpace(expression) ? "*.*" : expression.ToLowerInvariant();

            var expressionPattern = string.Empty;
            foreach (var extension in expression.Split(','))
            {
                // Trim
                var extensionFilter = extension.Trim();

                // Add OR
                if (!string.IsNullOrEmpty(expressionPattern))
                {
                    expressionPattern += "|";
                }

                // Add extension filter as regex
                expressionPattern += Regex.Escape(extensionFilter).Replace(@"\*", ".*").Replace(@"\?", ".");
            }

            // Close regex pattern
            expressionPattern = expressionPattern.Insert(0, "^(?:");
            expressionPattern += ")$";

            // Build regex
            var options = RegexOptions.IgnoreCase;
            return new Regex(expressionPattern, options);
        }


        /// <summary>
        /// Is always a custom filter
        /// </summary>
        public ConnectionFilterModel(string extensions)
        {
            Name = "Custom";
            Extensions = extensions;
            Expression = ProcessExpression(extensions);
        }

        public ConnectionFilterModel(string name, Regex expression)
        {
            Name = name;
            Expression = expression;
        }
        public ConnectionFilterModel(string name, string expression)
        {
            Name = name;
            // Only the exact, case-sensitive name Custom treats the text as wildcards; any other
            // name takes it as a regex and leaves Extensions null.
            if (name!=null && name.Equals("Custom"))
            {
                Extensions = expression;
                Expression = ProcessExpression(expression);
            }
            else
                Expression = new Regex(expression, RegexOptions.IgnoreCase);
        }
        public string Name { get; }
        public string Extensions { get; }
        public Regex Expression { get; }
    }
}
