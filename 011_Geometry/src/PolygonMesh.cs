using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A polygon mesh as the graphics models hand it on: points and a face list in which each face is
/// its corner count followed by its corner indices (the mesh this part calls ContactPoint).
/// </summary>
public sealed class PolygonMesh
{
    public PolygonMesh(Point3D[] vertices, int[] faceList)
    {
        Vertices = vertices;
        FaceList = faceList;
    }

    public Point3D[] Vertices { get; }

    public int[] FaceList { get; }
}

public static class PolygonMeshUtilities
{
    /// <summary>The mesh with its faces wound consistently, each closed part outward (see OrientationFixer).</summary>
    public static PolygonMesh Normalize(PolygonMesh mesh)
    {
        ContactPoint oriented = new ContactPoint(mesh.Vertices, mesh.FaceList).OrientConsistently();
        return new PolygonMesh(oriented.Vertices, oriented.Faces);
    }
}

public static class SurfaceUtilities
{
    /// <summary>
    /// The area of the faces (each split into a fan of triangles) and their area-weighted centre,
    /// both rounded to the given number of decimals.
    /// </summary>
    public static double GetSurfaceArea(Point3D[] points, int[] faceList, out Point3D center, double decimals)
    {
        double area = 0d, x = 0d, y = 0d, z = 0d;
        for (int i = 0; i < faceList.Length; i += faceList[i] + 1)
        {
            for (int k = 2; k < faceList[i]; k++)
            {
                Point3D a = points[faceList[i + 1]], b = points[faceList[i + k]], c = points[faceList[i + k + 1]];
                double triangleArea = Facet.Area(in a, in b, in c);
                area += triangleArea;
                x += triangleArea * (a.X + b.X + c.X) / 3d;
                y += triangleArea * (a.Y + b.Y + c.Y) / 3d;
                z += triangleArea * (a.Z + b.Z + c.Z) / 3d;
            }
        }
        int digits = (int)decimals;
        center = area > 0d
            ? new Point3D(System.Math.Round(x / area, digits), System.Math.Round(y / area, digits), System.Math.Round(z / area, digits))
            : new Point3D(double.NaN, double.NaN, double.NaN);
        return System.Math.Round(area, digits);
    }
}
