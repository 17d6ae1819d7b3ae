/*
 * Builds a tree of nint handles from the assembly XML in a zip archive. TryReadAssemblies loads
 * the named entry and, for each top-level sf:Assembly/sf:AssemblyNode, builds handles for the
 * root's direct children and wraps them into one assembly handle. ReadAssemblyNode walks down
 * nested sf:AssemblyNode elements. It returns a node's part handle and its children's handles, and
 * the node itself is created by its caller's loop. Each created node and assembly gets its trimmed
 * GUID written under the same attribute name.
 */
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace SpinFire.IO.Legacy.Parsers
{
    internal  static class AssemblyParser
    {
        /// <summary>
        /// Returns handles for the direct children of node, each already linked to its own
        /// children, plus a part handle taken from node's sf:PartInstance elements, which is 0 when
        /// there are none.
        /// </summary>
        private static void ReadAssemblyNode(ZipArchive archive, XElement node, XmlNamespaceManager namespaces, out List<nint> children, out nint part, out string error)
        {
            children = new List<nint>();
            part = 0x00;

            // Each part instance's PartGUID names a zip entry, for example "dx_" + "abc" + ".3DG"
            // gives "dx_abc.3DG". part is overwritten on every pass.
            foreach (XElement partInstance in node.XPathSelectElements("sf:PartInstance", namespaces).ToList())
            {
                string partGuid = partInstance.Attribute("PartGUID").Value;

                ZipArchiveEntry partEntry = archive.GetEntry(string.Concat("dx_", partGuid, ".3DG"));

                ThreeDParser partParser = new ThreeDParser();
                partParser.TryParsePart(partEntry, out part, out error);
            }

            nint childNode = 0x00;

            foreach (XElement assemblyNode in node.XPathSelectElements("sf:AssemblyNode", namespaces).ToList())
            {
                // Recursing first means the child's own children exist before the child node is
                // created and linked to them.
                ReadAssemblyNode(archive, assemblyNode, namespaces, out List<nint> grandChildren, out nint childPart, out error);
                // Skips the first character and keeps the next 36. A braced value "{…}" of 38
                // characters yields the bare 36-character GUID. Values shorter than 37 characters
                // throw.
                string guid = assemblyNode.Attribute("GUID").Value.Substring(0x01, 0x24);

                // A nonzero part handle selects the overload that also takes the part, so leaf
                // nodes carry geometry and others are plain nodes.
                if (childPart != 0x00)
                    NodeFactory.b(assemblyNode.XPathSelectElement("sf:Name", namespaces).Value, childPart, ref childNode, ref error);
                else
                    NodeFactory.c(assemblyNode.XPathSelectElement("sf:Name", namespaces).Value, ref childNode, ref error);
                ChildLinker.ba(childNode, grandChildren.ToArray(), ref error);
                AttributeWriter.c(childNode, "__PRC_EXTERNAL_ATTRIBUTE_Pellenix_GUID", guid, false, ref error);
                children.Add(childNode);
            }

            // Ensures the out parameter is assigned even when node has no child or part elements.
            error = string.Empty;
        }

        public static bool TryReadAssemblies(ZipArchive archive, string entryName, XmlNamespaceManager namespaces, PropertiesParser.FileVersions versions, out List<nint> assemblies, out string error)
        {
            assemblies = new List<nint>();
            ZipArchiveEntry entry = archive.GetEntry(entryName);

            // A missing entry is the only case that returns false.
            if (entry == null)
            {
                error = "xadlEntry is null.";
                return false;
            }

            error = string.Empty;
            nint assembly = 0x00;
            nint childNode = 0x00;

            foreach (XElement root in XDocument.Load(entry.Open()).XPathSelectElements("sf:Assembly/sf:AssemblyNode", namespaces).ToList())
            {
                List<nint> children = new List<nint>();

                // Only direct children are handled here. Deeper levels come from ReadAssemblyNode,
                // and the root gets no part lookup.
                foreach (XElement assemblyNode in root.XPathSelectElements("sf:AssemblyNode", namespaces).ToList())
                {
                    ReadAssemblyNode(archive, assemblyNode, namespaces, out List<nint> grandChildren, out nint part, out error);
                    string guid = assemblyNode.Attribute("GUID").Value.Substring(0x01, 0x24);
                    string name = assemblyNode.XPathSelectElement("sf:Name", namespaces).Value;

                    if (part != 0x00)
                        NodeFactory.b(name, part, ref childNode, ref error);
                    else
                        NodeFactory.c(name, ref childNode, ref error);

                    ChildLinker.ba(childNode, grandChildren.ToArray(), ref error);
                    AttributeWriter.c(childNode, "__PRC_EXTERNAL_ATTRIBUTE_Pellenix_GUID", guid, false, ref error);
                    children.Add(childNode);
                }

                string rootGuid = root.Attribute("GUID").Value.Substring(0x01, 0x24);

                // The root is turned into an assembly handle over its children, rather than into a
                // node.
                AssemblyCreator.b(root.XPathSelectElement("sf:Name", namespaces).Value, 1d, children.ToArray(), ref assembly, ref error);
                AttributeWriter.c(assembly, "__PRC_EXTERNAL_ATTRIBUTE_Pellenix_GUID", rootGuid, false, ref error);
                assemblies.Add(assembly);
            }

            error = string.Empty;
            return true;
        }
    }
}
