/*
 * Converts triangle data held in a MeshInput into the per-color runs and flat point, normal and
 * index lists of a MeshOutput. Build first splits the triangles into runs of equal Groups value
 * with BuildGroups and copies the positions. It then fills the flat lists from MeshBuffers when
 * fillBuffers returns true, or straight from the input triangles when it returns false. Within one
 * run, MarkGroups flood-fills triangles that share an edge and have close normals into sub-groups,
 * and AverageNormal averages the normals of coincident corners in one sub-group, reading the ids
 * MarkGroups wrote. FindGroup maps a flat corner index back to its run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using SpinFire.LinearAlgebra.Primitives;

internal partial class MeshBuilder : SpinBase {
    bool isTeigha=false;
    int uiCounter = 0;
    List<MeshInput> topoPolygonList;
    private List<MeshOutput> colorComponentList;

    private static int defaultCount = 6;

    public MeshBuilder() {
    }

    /// <summary>
    /// Does anything only while ifr holds entries. The two ifm checks are independent, so each
    /// handler runs whenever its own condition holds. ifr is cleared afterwards so the same entries
    /// are not handled again, and GC.KeepAlive keeps this instance reachable until the handlers
    /// have returned.
    /// </summary>
    void processPolygons()
    {
      if (ifr.Count > 0) 
      {
        if (this.isTeigha && ifm == 0) {
          handleTeighaPolygonList();
        }
        if (ifm == SpinBase.FireMode.b) {
          handleTeighaGeoPolygonList();                  
        }
        ifr.Clear();
      }
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Exact float comparison with no tolerance, so points that differ only by rounding count as
    /// different.
    /// </summary>
    private static bool SamePoint(Point3F first, Point3F second) {
        return first.X == second.X && first.Y == second.Y && first.Z == second.Z;
    }

    /// <summary>
    /// True when point equals any of the three corners of the triangle whose first corner sits at
    /// start; points must hold three entries from start on.
    /// </summary>
    private static bool TriangleHasPoint(Point3F point, List<Point3F> points, int start) {
        for (int corner = 0; corner < 3; corner++) {
            if (SamePoint(point, points[corner + start])) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Splits the input triangles into runs of equal Groups value and appends each run's triangle
    /// count and color to output. Example: Groups [0,0,1,1,1,2] has two value changes counted from
    /// an initial 0, giving groupCount 3 and sizes [2,3,1]. With Groups [5,5] the first run is
    /// empty (sizes [0,2]) and is dropped, so GroupCount ends as 1. An empty input adds nothing.
    /// </summary>
    private static void BuildGroups(MeshInput input, ref MeshOutput output) {
        if (input.PointCount == 0) {
            return;
        }
        // Changes are counted from 0, so a leading non-zero value opens an extra run that stays
        // empty.
        int groupCount = 1;
        int lastGroup = 0;
        for (int i = 0; i < input.PointCount; i++) {
            if (input.Groups[i] != lastGroup) {
                groupCount++;
                lastGroup = input.Groups[i];
            }
        }
        int initialCount = groupCount;
        int[] sizes = new int[groupCount];
        Color[] colors = new Color[groupCount];
        int[] keptSizes = new int[groupCount];
        Color[] keptColors = new Color[groupCount];

        int group = 0;
        int currentGroup = 0;
        bool takeColor = true;
        for (int i = 0; i < input.PointCount; i++) {
            if (input.Groups[i] == currentGroup) {
                sizes[group]++;
            }
            else {
                // The entry that opens a run is skipped when it is met and made up here, when the
                // next change is reached; the final run is made up after the loop.
                if (group > 0) {
                    sizes[group]++;
                }
                currentGroup = input.Groups[i];
                takeColor = true;
                group++;
                if (group >= groupCount) {
                    break;
                }
            }
            // Each run takes the color of its first entry here.
            if (takeColor) {
                colors[group] = input.Colors[i];
                takeColor = false;
            }
        }
        // The last run takes the color of the final entry instead and receives its uncounted
        // opening entry; with a single run every entry was already counted inside the loop.
        if (groupCount > 1) {
            int last = groupCount - 1;
            colors[last] = input.Colors[input.PointCount - 1];
            sizes[last]++;
        }

        // Drops runs of size zero and shifts the rest down, lowering groupCount once for each run
        // dropped.
        int kept = 0;
        for (int i = 0; i < initialCount; i++) {
            if (sizes[i] > 0) {
                keptSizes[kept] = sizes[i];
                keptColors[kept] = colors[i];
                kept++;
            }
            else {
                groupCount--;
            }
        }
        output.GroupCount = groupCount;
        for (int i = 0; i < groupCount; i++) {
            output.GroupSizes.Add(keptSizes[i]);
            output.GroupColors.Add(keptColors[i]);
        }
    }

    /// <summary>
    /// Finds the run holding flat corner index index, where run g covers GroupSizes[g] * 3 corners.
    /// Example with sizes [2,3,1]: the ranges are 0-5, 6-14 and 15-17, so index 7 gives group 1 and
    /// index 18 returns false.
    /// </summary>
    private static bool FindGroup(MeshOutput output, int index, out int group) {
        group = 0;
        int first = 0;
        int last = output.GroupSizes[0] * 3 - 1;
        int current = 0;
        if (0 < output.GroupCount) {
            while (index < first || index > last) {
                first += output.GroupSizes[current] * 3;
                current++;
                if (current >= output.GroupCount) {
                    return false;
                }
                last += output.GroupSizes[current] * 3;
            }
            group = current;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Tells whether any of the first count marks is still Active in group; MarkGroups uses it to
    /// decide whether the current sub-group can still grow.
    /// </summary>
    private static bool HasActiveMark(int group, VertexMark[] marks, int count) {
        for (int i = 0; i < count; i++) {
            VertexMark mark = marks[i];
            if (mark.Group == group && mark.State == VertexState.Active) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Averages the normals of every corner in run group that sits at the same position as
    /// points[pointIndex] and carries sub-group id groupId. pointIndex and points are absolute,
    /// while groupIds is indexed from the start of the run, as MarkGroups writes it. Returns false
    /// and leaves normal unchanged when no corner matches.
    /// </summary>
    private static bool AverageNormal(MeshOutput output, MeshInput input, int group, int groupId, int[] groupIds, int pointIndex, ref Vector3F normal) {
        int offset = 0;
        for (int i = 0; i < group; i++) {
            offset += output.GroupSizes[i] * 3;
        }
        int count = output.GroupSizes[group] * 3;
        List<Point3F> points = input.Points;
        List<Vector3F> normals = input.Normals;
        Point3F reference = points[pointIndex];
        float hits = 0f;
        float sumX = 0f;
        float sumY = 0f;
        float sumZ = 0f;
        for (int i = 0; i < count; i++) {
            int index = i + offset;
            if (groupId == groupIds[i] && SamePoint(reference, points[index])) {
                sumX += normals[index].X;
                sumY += normals[index].Y;
                sumZ += normals[index].Z;
                hits += 1f;
            }
        }
        if (hits != 0f) {
            Vector3F average = new Vector3F(sumX / hits, sumY / hits, sumZ / hits);
            // A zero average is returned as it is rather than normalized, since a zero vector has
            // no direction.
            if (average.IsZero) {
                normal = average;
            }
            else {
                normal = average.Normalize();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Flood-fills the triangles of run group into sub-groups: a triangle joins a neighbor's
    /// sub-group when the two share at least two corner points and the angle between their
    /// first-corner normals is within the fixed limit. marks must hold at least count VertexMark
    /// instances and groupIds at least count * 3 entries; the ids written are relative to the run
    /// start. Always returns true.
    /// </summary>
    private static bool MarkGroups(MeshOutput output, MeshInput input, int group, ref VertexMark[] marks, ref int[] groupIds) {
        int offset = 0;
        for (int i = 0; i < group; i++) {
            offset += output.GroupSizes[i];
        }
        int start = offset * 3;
        int count = output.GroupSizes[group];
        List<Point3F> points = input.Points;
        List<Vector3F> normals = input.Normals;

        // Seeds sub-group 0 with the run's first triangle; every other triangle starts Unvisited
        // with no sub-group.
        marks[0].State = VertexState.Active;
        marks[0].Group = 0;
        for (int i = 1; i < count; i++) {
            marks[i].State = VertexState.Unvisited;
            marks[i].Group = -1;
        }

        int currentGroup = 0;
        int done = 0;
        if (0 < count) {
            do {
                for (int own = 0; own < count; own++) {
                    if (marks[own].State != VertexState.Active) {
                        continue;
                    }
                    int first = own * 3 + start;
                    int added = 0;
                    for (int other = 0; other < count; other++) {
                        if (marks[other].State != VertexState.Unvisited) {
                            continue;
                        }
                        int second = other * 3 + start;
                        // Counts corners of own that appear in other. If exactly one of the first
                        // two matches, the third corner decides; if neither matches, at most one
                        // corner can be shared, so the third is not checked. shared reaches 2 only
                        // when the triangles have a common edge.
                        int shared = (TriangleHasPoint(points[first], points, second) ? 1 : 0)
                                   + (TriangleHasPoint(points[first + 1], points, second) ? 1 : 0);
                        if (shared == 1) {
                            shared = (TriangleHasPoint(points[first + 2], points, second) ? 1 : 0) + 1;
                        }
                        if (shared == 2) {
                            Vector3F otherNormal = normals[second];
                            Vector3F ownNormal = normals[first];
                            // Only the normals at each triangle's first corner are compared.
                            if (!(ownNormal.AngleWith(ref otherNormal) > 0.5323254218582705)) {
                                marks[other].Group = marks[own].Group;
                                marks[other].State = VertexState.Active;
                                added++;
                            }
                        }
                    }
                    // Each Active triangle is finished after one scan, so done counts triangles
                    // that reached Done, and the outer loop ends once every triangle of the run is
                    // Done.
                    marks[own].State = VertexState.Done;
                    done++;
                    // When the current sub-group has no Active triangle left it is closed, and the
                    // first Unvisited triangle seeds a new sub-group with the next id.
                    if (added == 0) {
                        if (HasActiveMark(currentGroup, marks, count)) {
                            continue;
                        }
                        currentGroup++;
                        for (int next = 0; next < count; next++) {
                            if (marks[next].State == VertexState.Unvisited) {
                                marks[next].State = VertexState.Active;
                                marks[next].Group = currentGroup;
                                break;
                            }
                        }
                    }
                }
            } while (done < count);
        }

        // Copies each triangle's sub-group id to its three corners.
        for (int i = 0; i < count; i++) {
            int markGroup = marks[i].Group;
            int index = i * 3;
            groupIds[index] = markGroup;
            groupIds[index + 1] = markGroup;
            groupIds[index + 2] = markGroup;
        }
        return true;
    }

    /// <summary>
    /// Output lists are appended to, never cleared, so each call needs a fresh MeshOutput;
    /// output.Indices becomes the same list object as input.Indices.
    /// </summary>
    private static void Build(MeshInput input, bool smooth, ref MeshOutput output) {
        MeshBuffers buffers = null;
        BuildGroups(input, ref output);
        for (int i = 0; i < input.Positions.Count; i++) {
            Point3F position = input.Positions[i];
            output.Positions.Add(new Point3D(position.X, position.Y, position.Z));
        }
        output.Indices = input.Indices;
        // Sized per triangle: three points and three normals and six indices each.
        buffers = new MeshBuffers(input.PointCount);
        if (fillBuffers(output, input, smooth, ref buffers)) {
            for (int i = 0; i < buffers.Points.Length; i++) {
                output.FlatPoints.Add(buffers.Points[i].X);
                output.FlatPoints.Add(buffers.Points[i].Y);
                output.FlatPoints.Add(buffers.Points[i].Z);
                output.FlatNormals.Add(buffers.Normals[i].X);
                output.FlatNormals.Add(buffers.Normals[i].Y);
                output.FlatNormals.Add(buffers.Normals[i].Z);
            }
            for (int i = 0; i < buffers.Indices.Length; i++) {
                output.FlatIndices.Add(buffers.Indices[i]);
            }
        }
        else {
            // Used when fillBuffers returns false: each triangle's three points, three normals and
            // six source indices are copied in order, so SourceIndices needs six entries per
            // triangle.
            for (int triangle = 0; triangle < input.PointCount; triangle++) {
                int index = triangle * 3;
                for (int corner = 0; corner < 3; corner++) {
                    Point3F point = input.Points[index + corner];
                    output.FlatPoints.Add(point.X);
                    output.FlatPoints.Add(point.Y);
                    output.FlatPoints.Add(point.Z);
                }
                for (int corner = 0; corner < 3; corner++) {
                    Vector3F normal = input.Normals[index + corner];
                    output.FlatNormals.Add(normal.X);
                    output.FlatNormals.Add(normal.Y);
                    output.FlatNormals.Add(normal.Z);
                }
                int sourceIndex = triangle * 6;
                for (int k = 0; k < 6; k++) {
                    output.FlatIndices.Add(input.SourceIndices[sourceIndex + k]);
                }
            }
        }
    }

    /// <summary>
    /// PointCount counts triangles: Points and Normals hold three entries per triangle,
    /// SourceIndices six, and Colors and Groups one each, as Build and BuildGroups read them.
    /// </summary>
    private class MeshInput {
        public int Stamp;
        public int Layer;
        public List<Point3F> Positions;
        public List<uint> Indices;
        public int PointCount;
        public List<Point3F> Points;
        public List<Vector3F> Normals;
        public List<uint> SourceIndices;
        public List<Color> Colors;
        public List<int> Groups;

        public MeshInput() {
            this.Stamp = 0;
            this.Layer = 0;
            this.Positions = new List<Point3F>();
            this.Indices = new List<uint>();
            this.PointCount = 0;
            this.Points = new List<Point3F>();
            this.Normals = new List<Vector3F>();
            this.SourceIndices = new List<uint>();
            this.Colors = new List<Color>();
            this.Groups = new List<int>();
        }
    }

    /// <summary>
    /// GroupSizes are triangle counts; FindGroup and AverageNormal multiply them by three to reach
    /// corner indices. FlatPoints and FlatNormals hold x, y, z triples.
    /// </summary>
    private class MeshOutput {
        public int GroupCount;
        public List<int> GroupSizes;
        public List<Color> GroupColors;
        public List<Point3D> Positions;
        public List<uint> Indices;
        public List<double> FlatPoints;
        public List<double> FlatNormals;
        public List<uint> FlatIndices;

        public MeshOutput() {
            this.GroupCount = 0;
            this.GroupSizes = new List<int>();
            this.GroupColors = new List<Color>();
            this.Positions = new List<Point3D>();
            this.Indices = new List<uint>();
            this.FlatPoints = new List<double>();
            this.FlatNormals = new List<double>();
            this.FlatIndices = new List<uint>();
        }
    }

    private class MeshBuffers {
        public Point3F[] Points;
        public Vector3F[] Normals;
        public uint[] Indices;

        public MeshBuffers(int count) {
            int size = count * 3;
            this.Points = new Point3F[size];
            this.Normals = new Vector3F[size];
            this.Indices = new uint[count * 6];
        }
    }

    /// <summary>
    /// A class, so the array given to MarkGroups needs an instance in every slot; a new instance
    /// reads as Done in group 0, since Done is the zero value.
    /// </summary>
    private class VertexMark {
        public int Group;
        public VertexState State;

        public VertexMark() {
        }
    }

    private enum VertexState : int {
        Done = 0,
        Unvisited = 1,
        Active = 2,
    }
}
