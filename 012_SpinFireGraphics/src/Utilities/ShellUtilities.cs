using System.Collections.Generic;
using HPS;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// Operations on shells given as a point list and a face list in the renderer's form: each
    /// face is its vertex count followed by that many point indices (a negative count marks a
    /// hole of the face before it).
    /// </summary>
    public static class ShellUtilities
    {
        /// <summary>
        /// Joins several shells into one: the point lists are appended in order and each face
        /// list's indices are moved by the number of points before its shell.
        /// </summary>
        /// <param name="pointOffsets">When given, receives the index of each shell's first point.</param>
        public static void AggregateFaceAndPointLists(int[][] faceLists, Point[][] pointLists, out Point[] points, out int[] faces,
            List<int> pointOffsets = null)
        {
            var allPoints = new List<Point>();
            var allFaces = new List<int>();
            for (int shell = 0; shell < faceLists.Length; shell++)
            {
                int offset = allPoints.Count;
                pointOffsets?.Add(offset);
                int[] faceList = faceLists[shell] ?? new int[0];
                for (int i = 0; i < faceList.Length;)
                {
                    int count = faceList[i];
                    allFaces.Add(count);
                    int vertices = System.Math.Abs(count);
                    for (int v = 1; v <= vertices; v++)
                        allFaces.Add(faceList[i + v] + offset);
                    i += vertices + 1;
                }
                if (pointLists[shell] != null)
                    allPoints.AddRange(pointLists[shell]);
            }
            points = allPoints.ToArray();
            faces = allFaces.ToArray();
        }

        /// <summary>
        /// Merges points that are equal into one and leaves out points no face uses, renumbering
        /// the faces; points keep the order in which the faces first use them.
        /// </summary>
        public static void OptimizeShell(int[] faceList, Point[] points, out int[] optimizedFaceList, out Point[] optimizedPoints)
        {
            var indexByPoint = new Dictionary<(float, float, float), int>();
            var newPoints = new List<Point>();
            var newFaces = new int[faceList.Length];
            for (int i = 0; i < faceList.Length;)
            {
                int count = faceList[i];
                newFaces[i] = count;
                int vertices = System.Math.Abs(count);
                for (int v = 1; v <= vertices; v++)
                {
                    Point point = points[faceList[i + v]];
                    var key = (point.x, point.y, point.z);
                    if (!indexByPoint.TryGetValue(key, out int index))
                    {
                        index = newPoints.Count;
                        indexByPoint.Add(key, index);
                        newPoints.Add(point);
                    }
                    newFaces[i + v] = index;
                }
                i += vertices + 1;
            }
            optimizedFaceList = newFaces;
            optimizedPoints = newPoints.ToArray();
        }
    }
}
