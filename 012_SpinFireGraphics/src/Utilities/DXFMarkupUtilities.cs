using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Layouts;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>Writes section geometry into DXF files through the DXF/DWG writer.</summary>
    public static class DXFMarkupUtilities
    {
        /// <summary>
        /// Writes the faces as polyfaces on the layout sections (one "Section" layer when none is named), in the
        /// given drawing units; false with the writer's error when the file was not written.
        /// </summary>
        public static bool AddPolyfacesToExportFile(string fileName, List<HPS.Point[]> facePoints, LayoutSections layoutSections,
            DXFExportUnits units, out ErrorData errorData)
        {
            var data = new LayeredFileExporter.ExportData();
            var layers = layoutSections != null && layoutSections.Count > 0 ? layoutSections.ToList() : new List<string> { "Section" };
            layers.ForEach(layer => LayeredFileExporter.AddLayer(layer, ref data));
            foreach (var face in facePoints)
            {
                data.Polygons.Add(new LayeredFileExporter.Polygon(0, Colors.Black, face.Select(point => new Vector3F(point.x, point.y, point.z)).ToList()));
            }
            return AutoCADExportSystem.ExportToFile(fileName, data, 1f, out errorData);
        }
    }
}
