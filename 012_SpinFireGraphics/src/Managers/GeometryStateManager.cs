using System.IO;
using System.Xml;
using System.Xml.Linq;
using SpinFire.Graphics.Models.Views.Serialization;
using ZetaLongPaths;

namespace SpinFire.Graphics.Managers
{
    /// <summary>Geometry states (the part colours, render modes and visibility a view shows) of legacy .ACT3D files.</summary>
    public static class GeometryStateManager
    {
        /// <summary>
        /// Reads the geometry state file of a legacy view from the folder the file was unpacked to; null when the
        /// file is not there.
        /// </summary>
        public static GeometryData ReadGeometryStateFile(Graphics3DModel graphics3DModel, string folderPath, string fileName, XmlNamespaceManager namespaceManager)
        {
            string filePath = ZlpPathHelper.Combine(folderPath, fileName);
            if (!ZlpIOHelper.FileExists(filePath))
            {
                return null;
            }

            XDocument document;
            using (var stream = File.OpenRead(filePath))
            {
                document = XDocument.Load(stream);
            }

            var geometryData = new GeometryData();
            geometryData.ReadLegacyXml(graphics3DModel, document, namespaceManager);
            return geometryData;
        }
    }
}
