/*
 * Opens a legacy archive file and runs two parsing steps in order: PropertiesParser reads the
 * version numbers, then CatalogParser uses them with the shared "sf" namespace manager to build
 * views and panes. Every failure, whether reported or thrown, comes back as false with an
 * ErrorData.
 */
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Legacy.Parsers;
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;

namespace SpinFire.IO.Legacy
{
    internal static class LegacyDocumentLoader
    {
        private static readonly XmlNamespaceManager namespaceManager;

        public static XmlNamespaceManager Namespaces => namespaceManager;

        public static bool TryLoadDocument(string path, out CatalogParser.CatalogContents contents, out ErrorData error)
        {
            contents = default;
            error = default;
            FileStream fileStream = null;
            try
            {
                fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                using (ZipArchive zipArchive = new ZipArchive(fileStream))
                {
                    // The archive now owns the stream and closes it on dispose. Clearing the local
                    // keeps the finally block from disposing it again, while a throw from the
                    // ZipArchive constructor leaves it set, so it is still closed.
                    fileStream = null;
                    PropertiesParser.FileVersions versions;
                    string errorMessage;
                    if (!PropertiesParser.TryParseProperties(zipArchive, out versions, out errorMessage))
                    {
                        error = new ErrorData(errorMessage, "");
                        return false;
                    }
                    if (!CatalogParser.TryParseCatalog(zipArchive, Namespaces, versions, out contents, out errorMessage))
                    {
                        error = new ErrorData(errorMessage, "");
                        return false;
                    }
                }
                return true;
            }
            catch (Exception exception)
            {
                // Thrown exceptions become ErrorData through its explicit conversion; these
                // include a missing element or a malformed number in the parsers.
                error = (ErrorData)exception;
                return false;
            }
            finally
            {
                fileStream?.Dispose();
            }
        }

        static LegacyDocumentLoader()
        {
            namespaceManager = new XmlNamespaceManager(new NameTable());
            namespaceManager.AddNamespace("sf", "http://www.pellenix.com/namespaces/SpinFire");
        }
    }
}
