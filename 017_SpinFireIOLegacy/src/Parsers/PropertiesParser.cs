/*
 * Reads the three version numbers from properties.xml in the archive. LegacyDocumentLoader reads
 * them first and hands them to CatalogParser, which passes them down to scene parsing.
 */
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace SpinFire.IO.Legacy.Parsers
{
    internal static class PropertiesParser
    {
        public struct FileVersions
        {
            public readonly uint Version3D;

            public readonly uint VersionTdg;

            public readonly uint VersionPmi;

            public FileVersions(uint version3D, uint versionTdg, uint versionPmi)
            {
                Version3D = version3D;
                VersionTdg = versionTdg;
                VersionPmi = versionPmi;
            }
        }

        public static bool TryParseProperties(ZipArchive archive, out FileVersions versions, out string errorMessage)
        {
            ZipArchiveEntry entry = archive.GetEntry("properties.xml");
            if (entry == null)
            {
                versions = default(FileVersions);
                errorMessage = "propertiesEntry is null.";
                return false;
            }
            XDocument document = XDocument.Load(entry.Open());
            // Descendants searches at any depth for an element named VERSION3D with no namespace.
            // First throws if none exists, and the uint conversion throws on non-numeric text;
            // both end up as an ErrorData in the loader.
            uint version3D = (uint)document.Descendants((XName)"VERSION3D").First();
            uint versionTdg = (uint)document.Descendants((XName)"VERSIONTDG").First();
            uint versionPmi = (uint)document.Descendants((XName)"VERSIONPMI").First();
            versions = new FileVersions(version3D, versionTdg, versionPmi);
            errorMessage = string.Empty;
            return true;
        }
    }
}
