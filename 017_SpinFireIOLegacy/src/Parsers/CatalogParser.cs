/*
 * Reads sf_catalog.xml from the archive and turns each DOCUMENT element into either an XView entry
 * or a pane entry. For each document, parseDocument pairs it by UID with a SETTING element and
 * pulls out the pane-collapse flag and the splitter position. XView documents also read animation
 * and background options from that setting and load their scene through
 * DocumentParser.TryParseDocument; all other documents go through DocumentParser.b. The first
 * sub-parser failure aborts the whole catalog, leaving data at its default and passing that
 * parser's message up.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace SpinFire.IO.Legacy.Parsers
{
    internal static class CatalogParser
    {
        /// <summary>
        /// Splitter position used when a document has no matching setting or the setting lacks
        /// SplitbarPos.
        /// </summary>
        private const int DefaultSplitbarPos = 250;

        public static bool TryParseCatalog(ZipArchive archive, XmlNamespaceManager namespaceManager, PropertiesParser.FileVersions versions, out CatalogContents data, out string errorMessage)
        {
            data = default;
            ZipArchiveEntry entry = archive.GetEntry("sf_catalog.xml");
            if (entry == null)
            {
                errorMessage = "catalogEntry is null.";
                return false;
            }
            XDocument xDocument = XDocument.Load(entry.Open());
            // Both queries start at the document node, so CATALOG must be the root element, and
            // only its direct DOCUMENT and SETTING children are collected.
            List<XElement> documents = ((XNode)xDocument).XPathSelectElements("sf:CATALOG/sf:DOCUMENT", (IXmlNamespaceResolver)namespaceManager).ToList();
            List<XElement> settings = ((XNode)xDocument).XPathSelectElements("sf:CATALOG/sf:SETTING", (IXmlNamespaceResolver)namespaceManager).ToList();
            List<DocumentParser.XViewSettings> views = new List<DocumentParser.XViewSettings>();
            List<DocumentParser.PaneSettings> panes = new List<DocumentParser.PaneSettings>();
            foreach (XElement item in documents)
            {
                var documentSetting = parseDocument(item, settings, namespaceManager);
                XElement setting = documentSetting.item;
                bool PropPaneCollapsed = documentSetting.PropPaneCollapsed;
                int SplitbarPos = documentSetting.SplitbarPos;

                // Only the exact TYPE value "XView" takes the scene path; any other value, or a
                // missing attribute, is treated as a pane document.
                if (item.Attribute((XName)"TYPE")?.Value == "XView")
                {
                    var AnimateTransitionsPane = parseAnimateTransitionsPane(setting, namespaceManager);
                    XElement animateTransitionsElement = AnimateTransitionsPane.AnimateTransitionsEl;
                    XElement backgroundColorElement = AnimateTransitionsPane.BackgroundColour;
                    XElement backgroundSmoothElement = AnimateTransitionsPane.BackgroundSmooth;
                    // An absent element defaults to false; a present element whose text bool.Parse
                    // rejects throws, and the loader reports that as an error.
                    bool AnimateTransitions = animateTransitionsElement != null && bool.Parse(animateTransitionsElement.Value);

                    Color? color = null;
                    if (backgroundColorElement != null)
                    {
                        // The color is stored as decimal integer text whose low three bytes give
                        // red, green and blue on a little-endian machine. For example, "255" gives
                        // bytes 255,0,0,0, which is pure red; the fourth byte is ignored.
                        byte[] bytes = BitConverter.GetBytes(Convert.ToInt32(backgroundColorElement.Value));
                        color = Color.FromRgb(bytes[0], bytes[1], bytes[2]);
                    }

                    bool BackgroundSmooth = backgroundSmoothElement != null && bool.Parse(backgroundSmoothElement.Value);
                    List<nint> objects;
                    // The DOCUMENT element's text is the name of the archive entry that holds the
                    // scene.
                    var DocumentSceneEntity3D = parseDocumentSceneEntity3D(archive, item, namespaceManager, versions, out objects, out errorMessage);
                    if (!DocumentSceneEntity3D)
                    {
                        return false;
                    }
                    else
                    {
                        DocumentParser.XViewSettings item3 = new DocumentParser.XViewSettings(AnimateTransitions, color, BackgroundSmooth, PropPaneCollapsed, SplitbarPos, objects);
                        views.Add(item3);
                    }
                }
                else
                {
                    List<w> geometryDataCollections;
                    var DocumentPMI3D = parseDocumentPMI3D(archive, item, namespaceManager, out geometryDataCollections, out errorMessage);
                    if (!DocumentPMI3D)
                    {
                        return false;
                    }
                    DocumentParser.PaneSettings item2 = new DocumentParser.PaneSettings(PropPaneCollapsed, SplitbarPos, geometryDataCollections);
                    panes.Add(item2);
                }
            }
            // Reached only when every document parsed; within each list, views and panes keep the
            // catalog's document order.
            data = new CatalogContents(views, panes);
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Result of TryParseCatalog: XView documents go in Views and every other document goes in
        /// Panes.
        /// </summary>
        public struct CatalogContents
        {
            public readonly List<DocumentParser.XViewSettings> Views;
            public readonly List<DocumentParser.PaneSettings> Panes;
            public CatalogContents(List<DocumentParser.XViewSettings> views, List<DocumentParser.PaneSettings> panes)
            {
                Views = views;
                Panes = panes;
            }
        }

        /// <summary>
        /// Looks up the first SETTING whose UID attribute equals the document's. A document without
        /// a UID matches the first setting that also lacks one, since both compare as null. Returns
        /// the setting (null when none matches) together with the collapse flag, which defaults to
        /// false, and the splitter position, which defaults to DefaultSplitbarPos. Text that cannot
        /// be parsed throws.
        /// </summary>
        private static (XElement item, bool PropPaneCollapsed, int SplitbarPos) parseDocument(XElement item, List<XElement> settings, XmlNamespaceManager namespaceManager)
        {
            string uid = item.Attribute((XName)"UID")?.Value;
            XElement setting = settings.Find((candidate) => candidate.Attribute((XName)"UID")?.Value == uid);
            XElement propPaneCollapsedElement = null, splitbarPosElement = null;

            if (setting != null)
            {
                propPaneCollapsedElement = ((XNode)setting).XPathSelectElement("sf:PropPaneCollapsed", (IXmlNamespaceResolver)namespaceManager);
                splitbarPosElement = ((XNode)setting).XPathSelectElement("sf:SplitbarPos", (IXmlNamespaceResolver)namespaceManager);
            }

            bool PropPaneCollapsed = propPaneCollapsedElement != null && bool.Parse(propPaneCollapsedElement.Value);
            int SplitbarPos = splitbarPosElement != null ? int.Parse(splitbarPosElement.Value) : DefaultSplitbarPos;

            return (setting, PropPaneCollapsed, SplitbarPos);
        }

        /// <summary>
        /// Returns the three optional child elements of the setting. Each is null when the setting
        /// is null or lacks that child, so the caller applies its own defaults.
        /// </summary>
        private static (XElement AnimateTransitionsEl, XElement BackgroundColour, XElement BackgroundSmooth) parseAnimateTransitionsPane(XElement Document, XmlNamespaceManager namespaceManager)
        {
            XElement AnimateTransitionsEl = null;
            XElement BackgroundColour = null;
            XElement BackgroundSmooth = null;
            if (Document != null)
            {
                AnimateTransitionsEl = ((XNode)Document).XPathSelectElement("sf:AnimateTransitions", (IXmlNamespaceResolver)namespaceManager);
                BackgroundColour = ((XNode)Document).XPathSelectElement("sf:BackgroundColor", (IXmlNamespaceResolver)namespaceManager);
                BackgroundSmooth = ((XNode)Document).XPathSelectElement("sf:BackgroundSmooth", (IXmlNamespaceResolver)namespaceManager);
            }
            return (AnimateTransitionsEl, BackgroundColour, BackgroundSmooth);
        }

        /// <summary>
        /// Passes the DOCUMENT element's text as the scene entry name; objects and errorMessage
        /// come straight from DocumentParser.TryParseDocument.
        /// </summary>
        private static bool parseDocumentSceneEntity3D(ZipArchive archive, XElement item, XmlNamespaceManager namespaceManager, PropertiesParser.FileVersions versions, out List<nint> data, out string errorMessage)
        {
            if (!DocumentParser.TryParseDocument(archive, item.Value, namespaceManager, versions, out data, out errorMessage))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern for non-XView documents: the element's text names the entry handed to
        /// DocumentParser.b, and its out values are passed through.
        /// </summary>
        private static bool parseDocumentPMI3D(ZipArchive archive, XElement item, XmlNamespaceManager namespaceManager, out List<w> geometryDataCollections, out string errorMessage)
        {
            if (!DocumentParser.b(archive, item.Value, namespaceManager, out geometryDataCollections, out errorMessage))
            {
                return false;
            }
            return true;
        }
    }
}
