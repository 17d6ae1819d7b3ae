using SpinFire.Geometry.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SparseMatrixD = MathNet.Numerics.LinearAlgebra.Double.SparseMatrix;

/// <summary>
/// Represents a triangle mesh using shared vertices accross triangles to minimize storage.
/// </summary>
internal class ContactPoint : IFormattable, IArea
{
    /// <summary>
    /// Gets the vertices of this mesh.
    /// </summary>
    /// <value>
    /// The vertices.
    /// </value>
    readonly Point3D[] my_Vertices;

    /// <summary>
    /// Gets the indices of this mesh.
    /// </summary>
    /// <value>
    /// The indices.
    /// </value>
    /// <remarks>The vertices of triangle <c>i</c> are defined by <c>EnumerateFaces()[i]</c>. Each sub-list contains a count of the number of 
    /// vertices in the polygon followed by the indices into the Vertices array of the index in that vertex.</remarks>
    readonly int[] my_Indices;

    /// <summary>
    /// Gets the vertices of this mesh.
    /// </summary>
    /// <value>
    /// The vertices.
    /// </value>
    public Point3D[] Vertices => my_Vertices;

    /// <summary>
    /// Gets the indices of this mesh.
    /// </summary>
    /// <value>
    /// The indices.
    /// </value>
    /// <remarks>The vertices of triangle <c>i</c> are defined by <c>EnumerateFaces()[i]</c>. Each sub-list contains a count of the number of 
    /// vertices in the polygon followed by the indices into the Vertices array of the index in that vertex.</remarks>
    public int[] Faces => my_Indices;

    /// <summary>
    /// Gets the indices defining each triangle in this mesh.
    /// </summary>
    public IEnumerable<int[]> EnumerateFaces()
    {
        // Faces are stored flat as a count followed by that many vertex indices, so the step is
        // count + 1. For example, {3,0,1,2,3,2,3,0} yields {0,1,2} and then {2,3,0}.
        for (int n = 0; n < my_Indices.Length;)
        {
            int count = my_Indices[n];

            int[] triIndices = new int[count];
            for (int m = 0; m < count; m++)
            {
                triIndices[m] = my_Indices[n + m + 1];
            }

            // Each yielded array is a fresh copy, so changing it leaves the mesh unchanged.
            yield return triIndices;

            n += count + 1;
        }
    }

    /// <summary>
    /// Gets the triangles in this mesh.
    /// </summary>
    /// <returns></returns>
    public IEnumerable<Facet> EnumerateTriangles()
    {
        // Unlike EnumerateFaces, this steps by a fixed 4, so it reads the intended triangles only
        // when every face count is 3.
        for (int n = 0; n < my_Indices.Length; n += 4)
        {
            yield return new Facet(
                in my_Vertices[my_Indices[n + 1]],
                in my_Vertices[my_Indices[n + 2]],
                in my_Vertices[my_Indices[n + 3]]);
        }
    }

    /// <summary>
    /// Returns triangles in simple vector3 format.
    /// </summary>
    /// <param name="triangles">Triangles in this mesh.</param>
    public void ToTriangles(out SimpleTriangle[] triangles)
    {
        // There is one entry per 4 indices, on the same rule that every face is a triangle.
        triangles = new SimpleTriangle[(my_Indices.Length / 4)];

        int i = 0;
        int j = 0;
        while (i < my_Indices.Length)
        {
            // An array element is a variable, so Set changes the stored struct in place rather
            // than a copy.
            triangles[j].Set(
                in my_Vertices[my_Indices[i + 1]],
                in my_Vertices[my_Indices[i + 2]],
                in my_Vertices[my_Indices[i + 3]]
                );

            i = i + 4;
            ++j;
        }
    }

    /// <summary>
    /// Gets the neighbors to each node of the mesh.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns>Array containing a list of indices for each node.</returns>
    public T[] BuildAdjacency<T>() where T : System.Collections.Generic.ICollection<int>, new()
    {
        var result = new T[my_Vertices.Length];
        for (int i = 0; i < my_Vertices.Length; ++i)
        {
            result[i] = new T();
        }

        // Every polygon edge, including the closing one from the last node back to the first, is
        // added in both directions. A neighbour shared by two faces is added twice, so a List<int>
        // keeps duplicates and a HashSet<int> does not.
        foreach (var elementNodes in EnumerateFaces())
        {
            for (int n = 0; n < elementNodes.Length; n++)
            {
                int n1 = elementNodes[n], n2 = elementNodes[(n + 1) % elementNodes.Length];
                result[n1].Add(n2);
                result[n2].Add(n1);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the area of this mesh.
    /// </summary>
    /// <returns>Area.</returns>
    public double Area()
    {
        // GetTriArea reads only the first three indices of each face.
        return EnumerateFaces().Sum(GetTriArea);
    }

    /// <summary>
    /// Determines whether [is closed].
    /// </summary>
    /// <returns><c>true</c> if [is closed]; otherwise, <c>false</c>.</returns>
    public bool IsClosed()
    {
        // Each edge is normalised to (smaller, larger) so both directions count alike. The mesh is
        // closed when every edge occurs an even number of times, and an empty mesh returns true.
        return
            EnumerateFaces()
            .SelectMany(tri => tri.Zip(tri.Skip(1).Concat(tri.Take(1)), (a, b) => a < b ? new { c = a, d = b } : new { c = b, d = a }))
            .GroupBy(elem => elem.c)
            .All(group => group.GroupBy(g2 => g2.d).All(g2 => g2.Count() % 2 == 0));
    }

    double GetTriArea(int[] nodes) => Facet.Area(in my_Vertices[nodes[0]], in my_Vertices[nodes[1]], in my_Vertices[nodes[2]]);

    /// <summary>
    /// Computes the minimum distance from the given point to this mesh.
    /// </summary>
    /// <param name="point">Point.</param>
    /// <param name="distance">Min distance.</param>
    /// <returns>The flag indicating that the triangle is present.</returns>
    public bool TryGetDistance(in Point3D point, out double distance)
    {
        distance = double.MaxValue;

        // On an empty mesh, distance stays double.MaxValue and false is returned.
        if (my_Indices.Length == 0) return false;

        //For each triangle, compute the distance, storing the minimum distance.
        for (var n = 1; n < my_Indices.Length; n += 4 /* increment by 1 for polygon patch count and 3 for each well triangle's vertex indices */)
        {
            // n starts at 1 to skip each count, so n, n+1 and n+2 are the vertex indices of one
            // triangle.
            double thisDistance = PointQuadDistance.Distance(in point,
                in my_Vertices[my_Indices[n]], in my_Vertices[my_Indices[n + 1]], in my_Vertices[my_Indices[n + 2]], out _);
            if (thisDistance < distance)
                distance = thisDistance;
        }
        return true;
    }

    /// <summary>
    /// Gets a sparse matrix of the adjacency matrix.
    /// </summary>
    /// <returns></returns>
    public SparseMatrixD BuildAdjacencyMatrix()
    {
        var numVertices = my_Vertices.Length;
        var numPolys = my_Indices.Length / 4;

        var mat = new SparseMatrixD(numVertices, numVertices);

        for (Int32 i = 0; i < numPolys; i++)
        {
            Int32 offset = 4 * i;

            int[] ids = new int[] { my_Indices[offset + 1], my_Indices[offset + 2], my_Indices[offset + 3] };

            Array.Sort(ids);

            // All six ordered pairs are written so the matrix stays symmetric. An edge shared by
            // two triangles is set to 1 again rather than summed, and the diagonal is never set.
            mat[ids[0], ids[1]] = 1;
            mat[ids[0], ids[2]] = 1;
            mat[ids[1], ids[2]] = 1;
            mat[ids[1], ids[0]] = 1;
            mat[ids[2], ids[0]] = 1;
            mat[ids[2], ids[1]] = 1;
        }

        return mat;
    }

    /// <summary>
    /// Returns a new ContactPoint with the specified vector added to each element of the current mesh.
    /// </summary>
    /// <param name="vector">Vector to add.</param>
    /// <returns>ContactPoint.</returns>
    public ContactPoint Translate(Vector3D vector)
    {
        // The int[] goes through the IEnumerable<int> constructor, which copies the indices into a
        // new array.
        return new ContactPoint(my_Vertices.Select(elem => elem.Add(vector)).ToArray(), my_Indices);
    }

    /// <summary>
    /// Returns a newly initialized ContactPoint with the specified mesh transform applied to this polygon set.
    /// </summary>
    /// <param name="transform">Mesh transform.</param>
    /// <returns>Transformed patch set.</returns>
    public ContactPoint Transform(in Matrix4x4D transform)
    {
        return new ContactPoint(transform.Transform(my_Vertices), my_Indices);
    }

    /// <summary>
    /// Creates a newly initialized ContactPoint consisting of the specified meshes and their vertices and element indices.
    /// </summary>
    /// <param name="items">Items.</param>
    /// <exception cref="ArgumentNullException">Null argument.</exception>
    public ContactPoint(IList<ContactPoint> items)
    {
        // Copy vertices.
        my_Vertices = items.SelectMany(elem => elem.Vertices).ToArray();

        // The combined length equals the sum of the inputs, because counts are copied and only
        // vertex indices change.
        my_Indices = new int[items.Sum(elem => elem.Faces.Length)];

        // Copy indices.
        int vertexBias = 0, copyTarget = 0;
        foreach (var item in items)
        {
            var indices = item.Faces;
            for (int copySrc = 0; copySrc < indices.Length;)
            {
                // The count is copied unchanged, and its absolute value gives how many indices
                // follow it.
                int count = Math.Abs(my_Indices[copyTarget++] = indices[copySrc++]);
                for (int n = 0; n < count; n++)
                {
                    // Each vertex index is shifted by the vertex total of the earlier meshes. Two
                    // meshes of 3 vertices, each with {3,0,1,2}, give {3,0,1,2,3,3,4,5}.
                    my_Indices[copyTarget++] = indices[copySrc + n] + vertexBias;
                }
                copySrc += count;
            }
            vertexBias += item.Vertices.Length;
        }
    }

    /// <summary>
    /// Returns a string that represents the current element.
    /// </summary>
    /// <returns>A string that represents the current element.</returns>
    public override string ToString()
    {
	    return ToString("G", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns a string that represents the current element.
    /// </summary>
    /// <param name="format">Formatting parameters.</param>
    /// <returns>A string that represents the current element.</returns>
    public string ToFormattedString(string format)
    {
        return ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns a string that represents the current element.
    /// </summary>
    /// <param name="format">Formatting parameters.</param>
    /// <returns>A string that represents the current element.</returns>
    public string ToString(string format, IFormatProvider? formatProvider)
    {
        var builder = new StringBuilder();
        builder.Append("{" + string.Join(", ", my_Indices) + "}").Append(Environment.NewLine).Append("{" + string.Join(", ", my_Vertices) + "}");
        return builder.ToString();
    }

    /// <summary>
    /// Creates a copy sharing the vertices and indices of the specified mesh.
    /// </summary>
    /// <param name="source">Mesh to copy.</param>
    protected ContactPoint(ContactPoint source)
    {
        // Both arrays are shared, not copied, so a change through either instance shows in the
        // other.
        this.my_Vertices = source.Vertices;
        this.my_Indices = source.Faces;
    }

    /// <summary>
    /// Initializes the instance from triangles
    /// </summary>
    /// <param name="vertices"></param>
    /// <param name="triangles"></param>
    public ContactPoint(IEnumerable<Point3D> vertices, IEnumerable<int> triangles)
    {
        this.my_Vertices = vertices.ToArray();
        this.my_Indices= triangles.ToArray();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ContactPoint"/> class.
    /// </summary>
    /// <param name="vertices">Vertices.</param>
    /// <param name="indices">indices.</param>
    public ContactPoint(IEnumerable<Point3D> vertices, IEnumerable<IList<int>> indices)
    {
        this.my_Vertices = vertices.ToArray();
        // Each face is prefixed with its size, so {0,1,2} and {2,3,0} give {3,0,1,2,3,2,3,0}.
        this.my_Indices = indices.SelectMany(elem => Enumerable.Concat(new [] { elem.Count }, elem)).ToArray();
    }

}
