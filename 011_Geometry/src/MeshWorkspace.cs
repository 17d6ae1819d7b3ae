using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A binary space partition of a closed triangle mesh, the working form for solid operations:
/// each node splits space by the plane of one triangle and keeps the triangles lying in it.
/// </summary>
internal sealed class MeshWorkspace
{
    private const double DefaultEpsilon = 1e-5;

    private Vector3D normal;
    private double offset;
    private bool hasPlane;
    private MeshWorkspace front;
    private MeshWorkspace back;
    private readonly List<Facet> polygons = new List<Facet>();

    /// <summary>How far from a plane a point still counts as on it.</summary>
    public double Epsilon { get; private set; } = DefaultEpsilon;

    public static MeshWorkspace FromMesh(ContactPoint mesh)
    {
        var workspace = new MeshWorkspace();
        workspace.Build(mesh.EnumerateTriangles().ToList(), DefaultEpsilon);
        return workspace;
    }

    /// <summary>The triangles as a mesh, each corner a vertex of its own.</summary>
    public static ContactPoint ToMesh(MeshWorkspace workspace)
    {
        var vertices = new List<Point3D>();
        var faces = new List<int>();
        foreach (var triangle in workspace.AllPolygons())
        {
            faces.Add(3);
            foreach (var corner in triangle.Enumerate())
            {
                faces.Add(vertices.Count);
                vertices.Add(corner);
            }
        }

        return new ContactPoint(vertices, faces);
    }

    /// <summary>Adds triangles to the tree, splitting them by the node planes they cross.</summary>
    public void Build(List<Facet> triangles, double epsilon)
    {
        Epsilon = epsilon;
        if (triangles.Count == 0)
            return;
        if (!hasPlane)
        {
            normal = triangles[0].ComputeNormal();
            offset = normal.Dot((Vector3D)triangles[0].First);
            hasPlane = true;
        }

        var frontList = new List<Facet>();
        var backList = new List<Facet>();
        foreach (var triangle in triangles)
            Split(triangle, polygons, polygons, frontList, backList);
        if (frontList.Count > 0)
            (front ??= new MeshWorkspace()).Build(frontList, epsilon);
        if (backList.Count > 0)
            (back ??= new MeshWorkspace()).Build(backList, epsilon);
    }

    /// <summary>Turns the solid inside out: every triangle and plane faces the other way.</summary>
    public void Invert()
    {
        for (int i = 0; i < polygons.Count; i++)
            polygons[i] = Flip(polygons[i]);
        normal = -normal;
        offset = -offset;
        front?.Invert();
        back?.Invert();
        (front, back) = (back, front);
    }

    /// <summary>Removes the parts of this tree's triangles that lie inside the other solid.</summary>
    public void ClipTo(MeshWorkspace other)
    {
        var kept = other.ClipPolygons(polygons);
        polygons.Clear();
        polygons.AddRange(kept);
        front?.ClipTo(other);
        back?.ClipTo(other);
    }

    public IEnumerable<Facet> AllPolygons()
    {
        var all = new List<Facet>(polygons);
        if (front != null)
            all.AddRange(front.AllPolygons());
        if (back != null)
            all.AddRange(back.AllPolygons());
        return all;
    }

    private List<Facet> ClipPolygons(List<Facet> triangles)
    {
        if (!hasPlane)
            return new List<Facet>(triangles);
        var frontList = new List<Facet>();
        var backList = new List<Facet>();
        foreach (var triangle in triangles)
            Split(triangle, frontList, backList, frontList, backList);
        frontList = front != null ? front.ClipPolygons(frontList) : frontList;
        backList = back != null ? back.ClipPolygons(backList) : new List<Facet>();
        frontList.AddRange(backList);
        return frontList;
    }

    /// <summary>Sorts a triangle by this node's plane, cutting it in two when it crosses the plane.</summary>
    private void Split(Facet triangle, List<Facet> coplanarFront, List<Facet> coplanarBack, List<Facet> frontList, List<Facet> backList)
    {
        var corners = triangle.Enumerate().ToArray();
        var sides = new int[3];
        int all = 0;
        for (int i = 0; i < 3; i++)
        {
            double t = normal.Dot((Vector3D)corners[i]) - offset;
            sides[i] = t < -Epsilon ? 2 : t > Epsilon ? 1 : 0;
            all |= sides[i];
        }

        switch (all)
        {
            case 0:
                (normal.Dot(triangle.ComputeNormal()) > 0 ? coplanarFront : coplanarBack).Add(triangle);
                return;
            case 1:
                frontList.Add(triangle);
                return;
            case 2:
                backList.Add(triangle);
                return;
        }

        var frontPoints = new List<Point3D>();
        var backPoints = new List<Point3D>();
        for (int i = 0; i < 3; i++)
        {
            int j = (i + 1) % 3;
            if (sides[i] != 2)
                frontPoints.Add(corners[i]);
            if (sides[i] != 1)
                backPoints.Add(corners[i]);
            if ((sides[i] | sides[j]) == 3)
            {
                double t = (offset - normal.Dot((Vector3D)corners[i])) / normal.Dot(corners[j] - corners[i]);
                var cut = corners[i] + (corners[j] - corners[i]) * t;
                frontPoints.Add(cut);
                backPoints.Add(cut);
            }
        }

        AddFan(frontPoints, frontList);
        AddFan(backPoints, backList);
    }

    private static void AddFan(List<Point3D> points, List<Facet> target)
    {
        for (int i = 2; i < points.Count; i++)
            target.Add(new Facet(points[0], points[i - 1], points[i]));
    }

    private static Facet Flip(Facet triangle) => new Facet(triangle.Third, triangle.Second, triangle.First);
}
