/*
 * Collects export data into an ExportData: labels and matrices are appended as given, and each
 * face group is stored with its own copies of the index and point arrays plus a group id and
 * color. The three lists are filled independently; nothing here ties a label or matrix to a face
 * group.
 */
using System.Collections.Generic;
using System.Windows.Media;
using SpinFire.LinearAlgebra.Primitives;

internal class MeshExporter : ModelBase {
    public static void AddLabel(string label, ref ExportData data) {
        data.Labels.Add(label);
    }

    public static void AddMatrix(Matrix4x4F matrix, ref ExportData data) {
        data.Matrices.Add(matrix);
    }

    /// <summary>
    /// Allocates the FaceGroup at the input lengths, then copies element by element into the newest
    /// entry, so writing to the caller's arrays later leaves the stored ones unchanged.
    /// </summary>
    public static void AddFaceGroup(int[] indices, Point3F[] points, int groupId, Color color, ref ExportData data) {
        int indexCount = indices.Length;
        int pointCount = points.Length;
        data.FaceGroups.Add(new FaceGroup(indexCount, pointCount, groupId, color));
        int last = data.FaceGroups.Count - 1;
        for (int i = 0; i < indexCount; i++) {
            data.FaceGroups[last].Indices[i] = indices[i];
        }
        for (int i = 0; i < pointCount; i++) {
            data.FaceGroups[last].Points[i] = points[i];
        }
    }

    public class FaceGroup {
        public int GroupId;
        public Color Color;
        public int[] Indices;
        public Point3F[] Points;

        public FaceGroup(int indexCount, int pointCount, int groupId, Color color) {
            this.GroupId = groupId;
            this.Color = color;
            this.Indices = new int[indexCount];
            this.Points = new Point3F[pointCount];
        }
    }

    public class ExportData {
        public List<string> Labels;
        public List<Matrix4x4F> Matrices;
        public List<FaceGroup> FaceGroups;

        public ExportData() {
            this.Labels = new List<string>();
            this.Matrices = new List<Matrix4x4F>();
            this.FaceGroups = new List<FaceGroup>();
        }
    }
}
