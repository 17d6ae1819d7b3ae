// Stand-in for the DXF/DWG writer library that the AutoCAD export calls (outside code that no registry serves):
// the 3D side, which gathers a scene's shells as coloured polygons on named layers, each layer with its matrix.
using System.Collections.Generic;
using System.Windows.Media;
using SpinFire.LinearAlgebra.Primitives;

public static class LayeredFileExporter
{
    public class Polygon
    {
        public Polygon(int layer, Color color, List<Vector3F> points) { Layer = layer; Color = color; Points = points; }
        public int Layer { get; }
        public Color Color { get; }
        public List<Vector3F> Points { get; }
    }

    public class ExportData
    {
        public List<string> Layers { get; } = new List<string>();
        public List<Matrix4x4F> Matrices { get; } = new List<Matrix4x4F>();
        public List<Polygon> Polygons { get; } = new List<Polygon>();
    }

    public static void AddLayer(string name, ref ExportData data) { data.Layers.Add(name); }

    public static void AddMatrix(Matrix4x4F matrix, ref ExportData data) { data.Matrices.Add(matrix); }

    /// <summary>
    /// Turns a face list (each face is its point count followed by that many point indices) into polygons on the
    /// layer; a negative count (a hole of the previous face) gives a polygon of its own.
    /// </summary>
    public static void ConvertTriToPoly(int[] faces, List<Vector3F> points, int layer, Color color, ref ExportData data)
    {
        for (int i = 0; faces != null && i < faces.Length;)
        {
            int count = System.Math.Abs(faces[i++]);
            var polygon = new List<Vector3F>(count);
            for (int j = 0; j < count && i < faces.Length; j++)
            {
                polygon.Add(points[faces[i++]]);
            }

            data.Polygons.Add(new Polygon(layer, color, polygon));
        }
    }
}
