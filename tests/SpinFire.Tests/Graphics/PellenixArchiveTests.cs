using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Assembly.Serialization;
using SpinFire.IO.Data.Layouts;
using SpinFire.IO.Data.Utilities;
using Xunit;

namespace SpinFire.Tests.Graphics
{
    public class PellenixArchiveTests
    {
        [Fact]
        public void AnArchiveLaidOutAsPellenixExportModelWritesItIsReadBackByPellenixManager()
        {
            // As PellenixExportModel.ExportFile writes a 3D document (its Graphics3DModel needs WPF, so not through it here):
            // the Document element with its layouts nested, a folder named by its GUID holding ExternalMetadata.xml, zipped.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string archivePath = folder + ".ACT3D", extractedFolder = folder + "-read";
            var layouts = new XDocument();
            using (var writer = layouts.CreateWriter())
                new XmlSerializer(typeof(LayoutsData), "").Serialize(writer, new LayoutsData { ActiveLayout = LayoutType.Four, LayoutFourData = new[] { 0.5f } },
                    new XmlSerializerNamespaces(new[] { new System.Xml.XmlQualifiedName("", "") }));
            new XDocument(new XElement("Documents", new XElement("Document", new XAttribute("Name", "Part"), new XAttribute("GUID", "g1"),
                new XAttribute("Type", "3D"), new XAttribute("IsShatteredAssembly", false), layouts.Root))).Save(Path.Combine(folder, "Documents.xml"));
            Directory.CreateDirectory(Path.Combine(folder, "g1"));
            var metadata = new ExternalMetadataAssemblyData { AssemblyID = "a1", ExternalMetadataItems = new[] { new ExternalMetadataItemData { Name = "Supplier", Value = "ACME" } } };
            SerializationUtilities.Serialize(new ExternalMetadataData { ExternalMetadataAssembliesData = new[] { metadata } }, Path.Combine(folder, "g1", "ExternalMetadata.xml"));
            ZipFile.CreateFromDirectory(folder, archivePath);

            Assert.True(PellenixManager.OpenArchive(archivePath, extractedFolder, out var rootDocument, out var message), message);
            XElement document = rootDocument.Root.Elements("Document").Single();
            LayoutsData readLayouts = PellenixManager.ReadGraphicsLayouts(document);
            var readMetadata = PellenixManager.ReadExternalMetadata(Path.Combine(extractedFolder, document.Attribute("GUID").Value));
            Assert.False(PellenixManager.OpenArchive(Path.Combine(folder, "Documents.xml"), extractedFolder + "2", out _, out message));
            Directory.Delete(folder, true);
            Directory.Delete(extractedFolder, true);
            File.Delete(archivePath);

            Assert.Equal("Part", document.Attribute("Name").Value);
            Assert.Equal(LayoutType.Four, readLayouts.ActiveLayout);
            Assert.Equal(new[] { 0.5f }, readLayouts.LayoutFourData);
            Assert.Equal("ACME", readMetadata["a1"].ExternalMetadataItems.Single(item => item.Name == "Supplier").Value);
            Assert.NotEmpty(message);
        }
    }
}
