using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

internal class MeshTopology
{
    /// <summary>
    /// Removes the specified face.
    /// </summary>
    public void RemoveFace(int[] get)
    {
        // The int[] instances serve as identities in both sets, so a face has to be removed with
        // the very array that was added.
        triangles_.Remove(get);

        // A face that repeats an index simply hits the same set twice, and removal is unaffected.
        foreach (int index in get)
            indexed_[index].Remove(get);
    }

    /// <summary>
    /// Adds the specified face.
    /// </summary>
    public void AddFace(int[] get)
    {
        triangles_.Add(get);

        foreach (int index in get)
            indexed_[index].Add(get);
    }

    /// <summary>
    /// Merges the specified point indices.
    /// </summary>
    public void MergeVertices(int kept, int merged, out List<int[]> removedInThisStep, out List<int[]> addedInThisStep)
    {
        removedInThisStep = new List<int[]>();

        // Faces that use both vertices would collapse to a degenerate face, so they are dropped
        // first.
        List<int[]> commonTriangles = indexed_[kept].Intersect(indexed_[merged]).ToList();
        foreach (int[] commonTriangle in commonTriangles)
        {
            removedInThisStep.Add(commonTriangle);
            RemoveFace(commonTriangle);
        }

        addedInThisStep = new List<int[]>();
        // The remaining faces of merged are rewritten in place. Because the hash sets compare by
        // reference, rewriting the arrays does not disturb their membership. They are reported as
        // added even though the same arrays stay in triangles_.
        foreach (int[] triangle in indexed_[merged])
        {
            addedInThisStep.Add(triangle);
            indexed_[kept].Add(triangle);
            for (int k = 0; k < triangle.Length; ++k)
            {
                if (triangle[k] == merged)
                    triangle[k] = kept;
            }
        }

        // The merged vertex is left with no faces. Its point stays in points_, so the indices of
        // all other vertices keep their meaning.
        indexed_[merged] = new HashSet<int[]>();
    }

    /// <summary>
    /// Converts to length-prefixed indexed polygons.
    /// </summary>
    public ContactPoint ToIndexedPolygons()
    {
        // Each face is written as its length followed by its indices, the same layout the readers
        // expect.
        return new ContactPoint(points_, triangles_.SelectMany(x => new[] { x.Length }.Concat(x)));
    }

    /// <summary>
    /// Gets all the faces.
    /// </summary>
    public IEnumerable<int[]> Faces => triangles_.AsEnumerable();

    /// <summary>
    /// Gets a point at the specified index.
    /// </summary>
    public Point3D GetVertex(int ind)
    {
        return points_[ind];
    }

    /// <summary>
    /// Gets the faces which use the point with index <paramref name="ind"/>.
    /// </summary>
    public IEnumerable<int[]> GetFacesAt(int ind)
    {
        return indexed_[ind].AsEnumerable();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MeshTopology" /> class.
    /// </summary>
    public MeshTopology(ContactPoint mesh)
    {
        // Make points list.
        points_ = mesh.Vertices.ToList();

        // Make triangles list.
        triangles_ = new HashSet<int[]>(mesh.EnumerateFaces());

        // Make indexed by container.
        indexed_ = new List<HashSet<int[]>>(points_.Count);
        for (int k = 0; k < points_.Count; ++k)
            indexed_.Add(new HashSet<int[]>());

        foreach (int[] triangle in triangles_)
        {
            // Distinct stops a face that repeats a vertex from being added twice to that vertex's
            // set.
            foreach (int index in triangle.Distinct())
                indexed_[index].Add(triangle);
        }
    }

    /// <summary>
    /// Stores pointers to triangles.
    /// </summary>
    private readonly HashSet<int[]> triangles_;

    /// <summary>
    /// Stores all points.
    /// </summary>
    private readonly List<Point3D> points_;

    /// <summary>
    /// Stores pointers to triangles sorted by specific points.
    /// </summary>
    private readonly List<HashSet<int[]>> indexed_;
}
