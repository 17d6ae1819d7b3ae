// Stand-in for ICSharpCode.AvalonEdit (not served by any registry), written from the callers in
// this repository: highlighting definitions loaded from .xshd files and the manager the loader is
// handed. This editor draws plain text, so a definition keeps nothing of its file.
using System;
using System.Xml;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
    }

    public interface IHighlightingDefinitionReferenceResolver
    {
    }

    internal sealed class XmlHighlightingDefinition : IHighlightingDefinition
    {
    }

    public class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        public static HighlightingManager Instance { get; } = new HighlightingManager();
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        /// <summary>
        /// Reads the document up to its SyntaxDefinition element; rules, colours and imports of other
        /// definitions are not read, so the resolver is not consulted.
        /// </summary>
        public static IHighlightingDefinition Load(XmlReader reader, IHighlightingDefinitionReferenceResolver resolver)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "SyntaxDefinition")
                {
                    return new XmlHighlightingDefinition();
                }
            }

            throw new XmlException("The document has no SyntaxDefinition element.");
        }
    }
}
