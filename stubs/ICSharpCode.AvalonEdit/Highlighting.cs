// Stand-in for ICSharpCode.AvalonEdit (not served by any registry), written from the callers in
// this repository: highlighting definitions read from .xshd files (their name and named colours)
// and the manager that resolves definitions by name. This editor draws plain text.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Xml;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {

        /// <summary>The colour defined under the name, or null.</summary>
    }

    public interface IHighlightingDefinitionReferenceResolver
    {
    }

    /// <summary>A named colour of a definition.</summary>
    public class HighlightingColor
    {
        public string Name { get; set; }

        public Color? Foreground { get; set; }

        public Color? Background { get; set; }
    }

    internal sealed class XmlHighlightingDefinition : IHighlightingDefinition
    {
        private readonly Dictionary<string, HighlightingColor> colors = new Dictionary<string, HighlightingColor>();

        public XmlHighlightingDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; }

        internal void AddColor(HighlightingColor color)
        {
            colors[color.Name] = color;
        }

        public HighlightingColor GetNamedColor(string name)
        {
            colors.TryGetValue(name, out HighlightingColor color);
            return color;
        }
    }

    /// <summary>Holds the registered definitions by name.</summary>
    public class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        private readonly Dictionary<string, IHighlightingDefinition> definitions = new Dictionary<string, IHighlightingDefinition>(StringComparer.OrdinalIgnoreCase);

        public static HighlightingManager Instance { get; } = new HighlightingManager();

        public void RegisterHighlighting(string name, string[] extensions, IHighlightingDefinition highlighting)
        {
            lock (definitions)
            {
                definitions[name] = highlighting ?? throw new ArgumentNullException(nameof(highlighting));
            }
        }

        public IHighlightingDefinition GetDefinition(string name)
        {
            lock (definitions)
            {
                definitions.TryGetValue(name, out IHighlightingDefinition definition);
                return definition;
            }
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        /// <summary>
        /// Reads a SyntaxDefinition: its name attribute and its Color elements (name, foreground,
        /// background). Rules and imports of other definitions are not read, so the resolver is
        /// not consulted.
        /// </summary>
        public static IHighlightingDefinition Load(XmlReader reader, IHighlightingDefinitionReferenceResolver resolver)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            XmlHighlightingDefinition definition = null;
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                if (reader.LocalName == "SyntaxDefinition")
                {
                    definition = new XmlHighlightingDefinition(reader.GetAttribute("name"));
                }
                else if (reader.LocalName == "Color" && definition != null && reader.GetAttribute("name") != null)
                {
                    definition.AddColor(new HighlightingColor
                    {
                        Name = reader.GetAttribute("name"),
                        Foreground = ParseColor(reader.GetAttribute("foreground")),
                        Background = ParseColor(reader.GetAttribute("background"))
                    });
                }
            }

            if (definition == null)
            {
                throw new XmlException("The document has no SyntaxDefinition element.");
            }

            return definition;
        }

        private static Color? ParseColor(string text)
        {
            return string.IsNullOrEmpty(text) ? (Color?)null : (Color)ColorConverter.ConvertFromString(text);
        }
    }
}
