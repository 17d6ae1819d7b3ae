using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SpinFire.Controls.Utilities
{
    /// <summary>
    /// Helpers for the Python.NET console and editors: reading the object whose members are to be
    /// completed out of typed code, and locating the bundled Python runtime and sample scripts.
    /// </summary>
    public static class PythonNETUtilities
    {
        static readonly string[] AccessorPrefixes = { "get_", "set_", "add_", "remove_", "op_" };

        /// <summary>The folder of the bundled Python runtime, next to the program.</summary>
        public static string PythonDirectory => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Python");

        /// <summary>The folder of the sample scripts that ship with the program.</summary>
        public static string SampleScriptsDirectory => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts");

        /// <summary>
        /// Unifies line ends to "\n" and drops the part of a name typed after the last dot, so the
        /// code ends with the dot whose members are asked for ("a = b.fo" gives "a = b.").
        /// </summary>
        public static string ClearCode(string code)
        {
            if (string.IsNullOrEmpty(code))
                return string.Empty;
            code = code.Replace("\r\n", "\n").Replace('\r', '\n');
            int end = code.Length;
            while (end > 0 && IsNameChar(code[end - 1]))
                end--;
            return end > 0 && code[end - 1] == '.' ? code.Substring(0, end) : code;
        }

        /// <summary>
        /// The expression before the final dot of the code, such as "doc.parts[0]" in
        /// "x = doc.parts[0]."; empty when the code does not end with a dot after an expression.
        /// </summary>
        public static string GetName(string code)
        {
            if (string.IsNullOrEmpty(code) || code[code.Length - 1] != '.')
                return string.Empty;

            // Closing brackets met while reading backwards wait for their own opening bracket.
            var closers = new Stack<char>();
            int start = code.Length - 1;
            for (int i = code.Length - 2; i >= 0; i--)
            {
                char c = code[i];
                if (c == ')' || c == ']')
                    closers.Push(c);
                else if (c == '(' || c == '[')
                {
                    if (closers.Count == 0)
                        break;
                    if (closers.Pop() != (c == '(' ? ')' : ']'))
                        return string.Empty;
                }
                else if (c == '\n' || (closers.Count == 0 && !IsNameChar(c) && c != '.'))
                    break;
                start = i;
            }

            return closers.Count == 0 ? code.Substring(start, code.Length - 1 - start).Trim() : string.Empty;
        }

        /// <summary>The code before the line being typed, to be run so that its names are defined.</summary>
        public static string PrepareCode(string code)
        {
            if (string.IsNullOrEmpty(code))
                return string.Empty;
            int lastLine = code.LastIndexOf('\n');
            return lastLine < 0 ? string.Empty : code.Substring(0, lastLine);
        }

        /// <summary>Whether a .NET method name is offered for completion: property, event and operator accessors are not.</summary>
        public static bool IsMemberAllowedForAutocompleteByName(string name)
        {
            return !string.IsNullOrEmpty(name) && !AccessorPrefixes.Any(p => name.StartsWith(p, StringComparison.Ordinal));
        }

        /// <summary>
        /// Adds the bundled Python runtime to the search paths: its home folder first (the folder of
        /// the Python DLL), then its standard library, extension modules and site-packages folders.
        /// Nothing is added when the runtime is not there.
        /// </summary>
        public static void AddPythonLibraries(List<string> pythonPaths)
        {
            var home = PythonDirectory;
            if (!Directory.Exists(home))
                return;
            pythonPaths.Add(home);
            foreach (var folder in new[] { "Lib", "DLLs", Path.Combine("Lib", "site-packages") })
            {
                var path = Path.Combine(home, folder);
                if (Directory.Exists(path))
                    pythonPaths.Add(path);
            }
        }

        /// <summary>
        /// The names of the .NET namespaces directly below the given one among the loaded assemblies,
        /// sorted ("System" gives "Collections", "IO", ...).
        /// </summary>
        public static IEnumerable<string> GetNestedNamespaces(string query)
        {
            if (string.IsNullOrEmpty(query))
                return Enumerable.Empty<string>();
            var prefix = query + ".";
            var result = new SortedSet<string>(StringComparer.Ordinal);
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }

                foreach (var ns in types.Select(t => t.Namespace).Where(n => n != null && n.StartsWith(prefix, StringComparison.Ordinal)).Distinct())
                    result.Add(ns.Substring(prefix.Length).Split('.')[0]);
            }

            return result;
        }

        static bool IsNameChar(char c) => char.IsLetterOrDigit(c) || c == '_';
    }
}
