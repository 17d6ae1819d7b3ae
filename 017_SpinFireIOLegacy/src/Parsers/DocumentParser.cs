/*
 * Holds the per-document result types that CatalogParser builds, and loads an XView scene
 * document. TryParseDocument opens the named archive entry and takes the first GEOMETRY element
 * under the XVSCENE root. It hands that element's text, as another entry name, to
 * AssemblyParser.TryReadAssemblies, which supplies the object list.
 */
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace SpinFire.IO.Legacy.Parsers
{
    internal static class DocumentParser
    {

        /// <summary>
        /// Settings for one XView document: display options from its SETTING element plus the
        /// object handles read from its scene.
        /// </summary>
        public struct XViewSettings
        {
            public readonly bool AnimateTransitions;

            public readonly Color? BackgroundColor;

            public readonly bool BackgroundSmooth;

            public readonly bool PropPaneCollapsed;

            public readonly int SplitbarPos;

            public readonly List<nint> Objects;

            public XViewSettings(bool animateTransitions, Color? backgroundColor, bool backgroundSmooth, bool propPaneCollapsed, int splitbarPos, List<nint> objects)
            {
                AnimateTransitions = animateTransitions;
                BackgroundColor = backgroundColor;
                BackgroundSmooth = backgroundSmooth;
                PropPaneCollapsed = propPaneCollapsed;
                SplitbarPos = splitbarPos;
                Objects = objects;
            }
        }

        /// <summary>
        /// Settings for any non-XView document; Children is filled by DocumentParser.b.
        /// </summary>
        public struct PaneSettings
        {
            public readonly bool PropPaneCollapsed;

            public readonly int SplitbarPos;

            public readonly List<w> Children;

            public PaneSettings(bool propPaneCollapsed, int splitbarPos, List<w> children)
            {
                PropPaneCollapsed = propPaneCollapsed;
                SplitbarPos = splitbarPos;
                Children = children;
            }
        }

        public static bool TryParseDocument(ZipArchive archive, string entryName, XmlNamespaceManager namespaceManager, PropertiesParser.FileVersions versions, out List<nint> objects, out string errorMessage)
        {
            // Starts as an empty list, so a missing entry yields an empty list rather than null;
            // otherwise it is replaced by the list from TryReadAssemblies.
            objects = new List<nint>();
            ZipArchiveEntry entry = archive.GetEntry(entryName);
            if (entry == null)
            {
                errorMessage = "document3DEntry is null.";
                return false;
            }
            XDocument document = XDocument.Load(entry.Open());
            // First throws when the scene has no GEOMETRY element; the loader catches that and
            // reports it.
            XElement geometry = ((XNode)document).XPathSelectElements("sf:XVSCENE/sf:GEOMETRY", (IXmlNamespaceResolver)namespaceManager).First();
            // objects and errorMessage end up holding whatever this call sets, and the method then
            // returns true.
            AssemblyParser.TryReadAssemblies(archive, geometry.Value, namespaceManager, versions, out objects, out errorMessage);
            XElement[] referenceFrames = ((XNode)document).XPathSelectElements("sf:XVSCENE/sf:REFERENCEFRAME", (IXmlNamespaceResolver)namespaceManager).ToArray();
            for (int i = 0; i < referenceFrames.Length; i++)
            {
                _ = referenceFrames[i];
            }
            XElement[] presentationStates = ((XNode)document).XPathSelectElements("sf:XVSCENE/sf:PSTATE", (IXmlNamespaceResolver)namespaceManager).ToArray();
            for (int j = 0; j < presentationStates.Length; j++)
            {
                _ = presentationStates[j];
            }
            XElement[] pmiData = ((XNode)document).XPathSelectElements("sf:XVSCENE/sf:PMIDATA", (IXmlNamespaceResolver)namespaceManager).ToArray();
            for (int k = 0; k < pmiData.Length; k++)
            {
                _ = pmiData[k];
            }
            return true;
        }
    }
}
