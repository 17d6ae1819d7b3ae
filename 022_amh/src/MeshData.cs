/*
 * Stores one body's points, face indices and X, Y and Z extents. ParticleSystem reads the extents
 * to compute its maxima and inertia vectors.
 */
using SpinFire.LinearAlgebra.Primitives;

internal class MeshData {
    public Point3D[] Points;
    public int[] Faces;
    public double ExtentX;
    public double ExtentY;
    public double ExtentZ;

    public MeshData(Point3D[] points, int[] faces, double extentX, double extentY, double extentZ) {
        this.Points = points;
        this.Faces = faces;
        this.ExtentX = extentX;
        this.ExtentY = extentY;
        this.ExtentZ = extentZ;
    }
}
