/*
 * Gives the polygons of a mesh a consistent winding and returns them as length-prefixed records
 * over the same vertex array. Faces are grouped by undirected edge, and each edge used by exactly
 * one face also links its two end vertices as boundary neighbours. Each component is walked
 * depth-first across edges shared by two faces. A face is reversed in place when it runs the
 * shared edge the same way as the face it was reached from. When that walk stalls, it jumps along
 * the boundary to a queued face with a small turn. At the end, a component whose summed signed
 * volume is positive is reversed as a whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// Makes the orientation of the faces of a mesh consistent.
/// </summary>
internal static partial class OrientationFixer
{
    private const double QuarterPi = 0.7853981633974483;

    /// <summary>
    /// Reorients the faces so that neighbouring faces traverse shared edges in opposite directions.
    /// </summary>
    public static ContactPoint OrientConsistently(this ContactPoint mesh)
    {
        Point3D[] vertices = mesh.Vertices;
        List<int[]> polygons = mesh.EnumerateFaces().ToList();
        // Edge ignores direction, so a face running 4 -> 7 and another running 7 -> 4 land in the
        // same list.
        Dictionary<Edge, List<int>> edgeFaces = new Dictionary<Edge, List<int>>();

        // Collect the faces of each edge.
        for (int face = 0; face < polygons.Count; face++)
        {
            int[] polygon = polygons[face];
            for (int k = 0; k < polygon.Length; k++)
            {
                int start = polygon[k];
                int end = polygon[(k + 1) % polygon.Length];
                Edge edge = new Edge(start, end);
                if (!edgeFaces.TryGetValue(edge, out List<int> faces))
                {
                    faces = new List<int>();
                    edgeFaces[edge] = faces;
                }
                faces.Add(face);
            }
        }

        // Collect the boundary neighbours of each vertex.
        Dictionary<int, List<EdgeNeighbour>> boundaryNeighbours = new Dictionary<int, List<EdgeNeighbour>>();
        foreach (KeyValuePair<Edge, List<int>> pair in edgeFaces)
        {
            // Only edges with a single face are boundary edges, and each one is recorded at both
            // of its end vertices.
            if (pair.Value.Count != 1)
                continue;

            Edge edge = pair.Key;
            int face = pair.Value[0];
            if (!boundaryNeighbours.TryGetValue(edge.Start, out List<EdgeNeighbour> neighbours))
            {
                neighbours = new List<EdgeNeighbour>();
                boundaryNeighbours[edge.Start] = neighbours;
            }
            neighbours.Add(new EdgeNeighbour(edge.End, face));

            if (!boundaryNeighbours.TryGetValue(edge.End, out neighbours))
            {
                neighbours = new List<EdgeNeighbour>();
                boundaryNeighbours[edge.End] = neighbours;
            }
            neighbours.Add(new EdgeNeighbour(edge.Start, face));
        }

        Stack<FaceVisit> roots = new Stack<FaceVisit>();
        bool[] visited = new bool[polygons.Count];
        // Every face is a possible root. Pops start from the last index, and roots that an earlier
        // component already visited are skipped.
        for (int face = 0; face < polygons.Count; face++)
        {
            roots.Push(new FaceVisit(face));
        }

        while (roots.Count > 0)
        {
            List<int> component = new List<int>();
            Stack<FaceVisit> pending = new Stack<FaceVisit>();
            PriorityQueue<double, FaceVisit> candidates = new PriorityQueue<double, FaceVisit>();
            FaceVisit root = roots.Pop();
            if (visited[root.Face])
                continue;

            pending.Push(root);
            visited[root.Face] = true;

            while (pending.Count > 0)
            {
                while (pending.Count > 0)
                {
                    FaceVisit visit = pending.Pop();
                    component.Add(visit.Face);
                    int[] polygon = polygons[visit.Face];
                    // From and To give the shared edge as the previous face runs it, and this face
                    // is reversed if it runs the edge the same way. For example, with From 4, To 7
                    // and polygon [4, 7, 9], IndexOf(4) + 1 = 1 = IndexOf(7), so the polygon
                    // becomes [9, 7, 4], which runs 7 -> 4. Roots are never reversed here.
                    if (!visit.IsRoot &&
                        (Array.IndexOf(polygon, visit.From) + 1) % polygon.Length == Array.IndexOf(polygon, visit.To))
                    {
                        Array.Reverse(polygon);
                    }

                    for (int k = 0; k < polygon.Length; k++)
                    {
                        int start = polygon[k];
                        int end = polygon[(k + 1) % polygon.Length];
                        List<int> faces = edgeFaces[new Edge(start, end)];
                        // A boundary edge queues candidates at both of its ends. An edge with two
                        // faces pushes the unvisited one. Edges with three or more faces are not
                        // followed.
                        if (faces.Count == 1)
                        {
                            EnqueueBoundaryFaces(vertices, boundaryNeighbours, edgeFaces, visited, start, end, false, ref candidates);
                            EnqueueBoundaryFaces(vertices, boundaryNeighbours, edgeFaces, visited, start, end, true, ref candidates);
                        }
                        else if (faces.Count == 2)
                        {
                            foreach (int neighbour in faces)
                            {
                                if (!visited[neighbour])
                                {
                                    // Marking a face when it is pushed keeps it from being pushed
                                    // twice.
                                    visited[neighbour] = true;
                                    pending.Push(new FaceVisit(neighbour, start, end));
                                }
                            }
                        }
                    }
                }

                // Continue with the best boundary candidate that was not visited yet.
                while (candidates.Count > 0)
                {
                    // Candidates come out in the queue's order by turn. Ones already visited are
                    // dropped, and the first fresh face restarts the depth-first walk.
                    KeyValuePair<double, FaceVisit> candidate = candidates.Dequeue();
                    FaceVisit next = candidate.Value;
                    if (!visited[next.Face])
                    {
                        visited[next.Face] = true;
                        pending.Push(next);
                        break;
                    }
                }
            }

            // Each face adds the signed volume of its first three vertices. When every face is a
            // triangle, reversal negates each term, so a positive sum becomes negative; a sum of
            // exactly zero leaves the component as it was walked.
            if (component.Sum(face => VolumeCalculator.TetrahedronVolume(polygons[face].Select(i => vertices[i]).ToArray())) > 0d)
            {
                foreach (int face in component)
                {
                    Array.Reverse(polygons[face]);
                }
            }
        }

        // Each output record is the polygon length followed by its indices.
        List<int> indices = new List<int>();
        foreach (int[] polygon in polygons)
        {
            indices.Add(polygon.Length);
            indices.AddRange(polygon);
        }

        return new ContactPoint(mesh.Vertices, indices);
    }

    /// <summary>
    /// Queues the unvisited faces whose boundary edges meet the boundary edge start-end at one of
    /// its ends (end, or start when atStart), ranked by the turn between the two edges; turns
    /// beyond a quarter of pi are not followed. A queued face is asked to run its boundary edge on
    /// in the same direction as start-end.
    /// </summary>
    private static void EnqueueBoundaryFaces(Point3D[] vertices, Dictionary<int, List<EdgeNeighbour>> boundaryNeighbours,
        Dictionary<Edge, List<int>> edgeFaces, bool[] visited, int start, int end, bool atStart, ref PriorityQueue<double, FaceVisit> candidates)
    {
        // corner is the end of start-end where the loop continues. A neighbour pointing straight
        // back along start-end itself is skipped below.
        int corner = atStart ? start : end;
        if (!boundaryNeighbours.TryGetValue(corner, out List<EdgeNeighbour> neighbours))
            return;
        Vector3D along = vertices[end] - vertices[start];
        foreach (EdgeNeighbour neighbour in neighbours)
        {
            if (visited[neighbour.Face] || neighbour.Vertex == (atStart ? end : start))
                continue;
            // Continuing the loop: end -> n after start -> end, or n -> start before it.
            Vector3D next = atStart ? vertices[start] - vertices[neighbour.Vertex] : vertices[neighbour.Vertex] - vertices[end];
            double turn = along.AngleWith(next);
            if (double.IsNaN(turn) || turn > QuarterPi)
                continue;
            // The visit pair is chosen so that the check in OrientConsistently reverses the face
            // when it runs its edge against the loop: at the end the face must run end -> n, and
            // at the start it must run n -> start.
            candidates.Enqueue(turn, atStart
                ? new FaceVisit(neighbour.Face, start, neighbour.Vertex)
                : new FaceVisit(neighbour.Face, neighbour.Vertex, end));
        }
    }

    private readonly partial struct Edge : IEquatable<Edge>
    {
        public readonly int Start;
        public readonly int End;

        public static bool operator ==(in Edge first, in Edge second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(in Edge first, in Edge second)
        {
            return !first.Equals(second);
        }

        public bool Equals(Edge other)
        {
            return Start == other.Start && End == other.End;
        }

        public override bool Equals(object obj)
        {
            if (obj is Edge other)
            {
                return Equals(other);
            }
            return false;
        }

        /// <summary>
        /// The indices are stored in ascending order, so Edge(7, 4) equals Edge(4, 7).
        /// </summary>
        public Edge(int first, int second)
        {
            if (first < second)
            {
                Start = first;
                End = second;
                return;
            }
            Start = second;
            End = first;
        }
    }

    private readonly struct FaceVisit
    {
        public readonly bool IsRoot;
        public readonly int Face;
        public readonly int From;
        public readonly int To;

        public FaceVisit(int face, int from, int to)
        {
            IsRoot = false;
            Face = face;
            From = from;
            To = to;
        }

        /// <summary>
        /// A root visit has no incoming edge, so From and To are -1 and no reversal check applies.
        /// </summary>
        public FaceVisit(int face)
        {
            IsRoot = true;
            Face = face;
            From = -1;
            To = -1;
        }
    }

    private readonly struct EdgeNeighbour
    {
        /// <summary>
        /// The far vertex of a boundary edge and the single face using that edge.
        /// </summary>
        public readonly int Vertex;
        public readonly int Face;

        public EdgeNeighbour(int vertex, int face)
        {
            Vertex = vertex;
            Face = face;
        }
    }
}
