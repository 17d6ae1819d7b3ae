/*
 * A CircularGeometry built from a point, a start vector and a radius that also holds face loops
 * and their normals. The constructor builds an ak from that same normals list and exposes f, g and
 * h through the properties.
 */
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

internal class FaceCluster : CircularGeometry {
    public List<List<int>> Loops {
        get {
            return this.f;
        }
    }

    public List<Vector3D> Normals {
        get {
            return this.g;
        }
    }

    public ak Graph {
        get {
            return this.h;
        }
    }

    public FaceCluster(List<List<int>> loops, in Point3D point, double radius, in Vector3D start, List<Vector3D> normals) : base(
        in point, in start, radius
    )
    {
        this.f = loops;
        this.g = normals;
        this.h = new ak(this.Normals);
    }
}
