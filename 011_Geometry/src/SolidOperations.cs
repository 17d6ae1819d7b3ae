using System.Linq;

internal static class SolidOperations {
    /// <summary>
    /// The order of these calls differs for each operation. Swapping or dropping a step changes
    /// which operation results.
    /// </summary>
    private static void ApplyUnion(this MeshWorkspace target, MeshWorkspace other)
    {
        target.e(other);
        other.e(target);
        other.f();
        other.e(target);
        other.f();
        target.g(other.h().ToList<Facet>(), other.p_);
    }

    private static void ApplyIntersection(this MeshWorkspace target, MeshWorkspace other)
    {
        target.f();
        target.e(other);
        other.e(target);
        other.f();
        other.e(target);
        other.f();
        target.g(other.h().ToList<Facet>(), other.p_);
        target.f();
    }

    private static void ApplyDifference(this MeshWorkspace target, MeshWorkspace other)
    {
        target.f();
        other.e(target);
        other.f();
        target.e(other);
        other.e(target);
        target.g(other.h().ToList<Facet>(), other.p_);
        target.f();
    }

    /// <summary>
    /// Both inputs are wrapped in new workspaces, and the result is rebuilt from the first one.
    /// </summary>
    public static ContactPoint Union(this ContactPoint a, ContactPoint b)
    {
        MeshWorkspace first = MeshWorkspace.c(a);
        MeshWorkspace second = MeshWorkspace.c(b);
        ApplyUnion(first, second);
        return MeshWorkspace.d(first);
    }

    public static ContactPoint Intersection(this ContactPoint a, ContactPoint b)
    {
        MeshWorkspace first = MeshWorkspace.c(a);
        MeshWorkspace second = MeshWorkspace.c(b);
        ApplyIntersection(first, second);
        return MeshWorkspace.d(first);
    }

    public static ContactPoint Difference(this ContactPoint a, ContactPoint b)
    {
        MeshWorkspace first = MeshWorkspace.c(a);
        MeshWorkspace second = MeshWorkspace.c(b);
        ApplyDifference(first, second);
        return MeshWorkspace.d(first);
    }
}
