/*
 * Wraps a polyhedron, given as one list of integer indices per face plus a list of normals, around
 * a placed and sized primitive. It keeps both lists as passed and builds the mesh data once.
 */
using MathNet.Numerics.LinearAlgebra;
using SpinFire.LinearAlgebra.Primitives;
using System.Collections.Generic;
using static System.Math;
using System;

internal class PolyhedronMesh : PrimitiveBase
{
    private readonly List<List<int>> faces;
    private readonly List<Vector3D> normals;
    private readonly MeshData mesh;
    public List<List<int>> Faces
    {
        get
        {
            return this.faces;
        }
    }
    public List<Vector3D> Normals
    {
        get
        {
            return this.normals;
        }
    }
    public MeshData Mesh
    {
        get
        {
            return this.mesh;
        }
    }
    public PolyhedronMesh(List<List<int>> faces, in Point3D position, double size, in Vector3D direction, List<Vector3D> normals) : base(in position, in direction, size)
    {
        this.faces = faces;
        this.normals = normals;
        // Reads through the Faces property, so the faces field has to be assigned first or
        // MeshData would receive null.
        this.mesh = new MeshData(this.Faces);
    }
}
