// Stand-in for the DXF/DWG writer library that the AutoCAD export calls (outside code that no registry serves):
// the 3D side, which gathers a scene's layer names; it has no DXF/DWG encoder, so it keeps no matrices or polygons.
using System.Collections.Generic;
using System.Windows.Media;
using SpinFire.LinearAlgebra.Primitives;

public static class LayeredFileExporter
{
    public class Polygon
    {
        public Polygon(int layer, Color color, List<Vector3F> points) { }
    }

    public class ExportData
    {
        public List<string> Layers { get; } = new List<string>();
        public List<Polygon> Polygons { get; } = new List<Polygon>();
    }

    public static void AddLayer(string name, ref ExportData data) { data.Layers.Add(name); }

    public static void AddMatrix(Matrix4x4F matrix, ref ExportData data) { }

    /// <summary>Takes a face list for the layer: the stand-in keeps no polygons.</summary>
    public static void ConvertTriToPoly(int[] faces, List<Vector3F> points, int layer, Color color, ref ExportData data) { }
}
