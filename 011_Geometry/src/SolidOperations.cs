/*
 * Boolean operations on ContactPoint meshes. Each public method loads both inputs into new
 * MeshWorkspace objects with FromMesh and runs a fixed order of ClipTo, Invert and Build calls
 * that changes both workspaces. The first workspace is then turned back with ToMesh; the second
 * only supplies polygons and Epsilon to Build.
 */
using System.Linq;

internal static class SolidOperations {
    /// <summary>
    /// The second workspace is inverted twice around its second clip, so its Invert calls pair up
    /// before its polygons go to Build.
    /// </summary>
    private static void ApplyUnion(this MeshWorkspace target, MeshWorkspace other)
    {
        target.ClipTo(other);
        other.ClipTo(target);
        other.Invert();
        other.ClipTo(target);
        other.Invert();
        target.Build(other.AllPolygons().ToList<Facet>(), other.Epsilon);
    }

    /// <summary>
    /// Exactly the union sequence, wrapped in an inversion of target before and after.
    /// </summary>
    private static void ApplyDifference(this MeshWorkspace target, MeshWorkspace other)
    {
        target.Invert();
        target.ClipTo(other);
        other.ClipTo(target);
        other.Invert();
        other.ClipTo(target);
        other.Invert();
        target.Build(other.AllPolygons().ToList<Facet>(), other.Epsilon);
        target.Invert();
    }

    /// <summary>
    /// Other is clipped before target and inverted only once, so it is still inverted when its
    /// polygons go to Build; target is inverted back at the end.
    /// </summary>
    private static void ApplyIntersection(this MeshWorkspace target, MeshWorkspace other)
    {
        target.Invert();
        other.ClipTo(target);
        other.Invert();
        target.ClipTo(other);
        other.ClipTo(target);
        target.Build(other.AllPolygons().ToList<Facet>(), other.Epsilon);
        target.Invert();
    }

    public static ContactPoint Union(this ContactPoint a, ContactPoint b)
    {
        MeshWorkspace first = MeshWorkspace.FromMesh(a);
        MeshWorkspace second = MeshWorkspace.FromMesh(b);
        ApplyUnion(first, second);
        return MeshWorkspace.ToMesh(first);
    }

    public static ContactPoint Intersection(this ContactPoint a, ContactPoint b)
    {
        MeshWorkspace first = MeshWorkspace.FromMesh(a);
        MeshWorkspace second = MeshWorkspace.FromMesh(b);
        ApplyIntersection(first, second);
        return MeshWorkspace.ToMesh(first);
    }

    public static ContactPoint Difference(this ContactPoint a, ContactPoint b)
    {
        MeshWorkspace first = MeshWorkspace.FromMesh(a);
        MeshWorkspace second = MeshWorkspace.FromMesh(b);
        ApplyDifference(first, second);
        return MeshWorkspace.ToMesh(first);
    }
}
