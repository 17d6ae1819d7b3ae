/*
 * Builds per-vertex normals for an HPS shell. Points and the face list are read lazily from the
 * shell key, moved into world space by the item's net modelling matrix, and each vertex normal is
 * the normalized average of the normals its faces give it. Results are cached until
 * CalculateProperties runs again.
 */
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using Point = HPS.Point;
using Vector = HPS.Vector;

namespace SpinFire.Graphics.Models.Assembly
{
    public class SurfaceShellModel
    {
        private readonly AssemblyItemModel _assemblyItemModel;
        private Point[] _points;
        private int[] _faces;
        private Vector[] _vertexNormals;

        #region Public Properties

        public ShellKey ShellKey { get; private set; }

        public Vector[] VertexNormals
        {
            get
            {
                if (_vertexNormals == null)
                {
                    CalculateProperties();
                }
                return _vertexNormals;
            }
        }

        /// <summary>
        /// Converts the cached normals again on every read.
        /// </summary>
        public Vector3D[] VertexNormals3D => VertexNormals.Select(a => new Vector3D(a.x, a.y, a.z)).ToArray();

        #endregion

        #region Public Methods

        /// <summary>
        /// Only replaces the key; data already computed stays until CalculateProperties runs again.
        /// </summary>
        public void ReloadShellKey(ShellKey shellKey)
        {
            ShellKey = shellKey;
        }

        public void GetPointsAndFaces(out Point3D[] points, out int[] faces)
        {
            if (_points == null)
            {
                CalculateProperties();
            }

            points = _points.ToPoint3Ds();
            // The faces array is copied, so callers cannot change the cache.
            faces = _faces.ToArray();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The face list is a count followed by that many point indices, repeated. For [3,0,1,2,
        /// 3,2,1,3], vertices 1 and 2 receive a normal from both triangles and their average is
        /// used.
        /// </summary>
        public void CalculateProperties()
        {
            ShellKey.ShowPoints(out _points);
            ShellKey.ShowFacelist(out _faces);

            // Points are moved into the item's net modelling space before face normals are taken
            // from them.
            _points = _assemblyItemModel.NetModellingMatrix.Transform(_points);

            int i = 0;

            var vertexNormalHPSSum = new List<Vector>[_points.Length];
            while (i < _faces.Length)
            {
                var polyn = _faces[i];

                ulong[] vertexKeys = new ulong[polyn];

                for (int j = 0; j < polyn; j++)
                {
                    vertexKeys[j] = (ulong)_faces[i + j + 1];
                }

                bool[] areNormalsCompatible;
                HPS.Vector[] hpsNormals;
                ShellKey.ShowVertexNormalsByList(vertexKeys, out areNormalsCompatible, out hpsNormals);
                // If any vertex in the face has no usable normal, all its vertices get the normal
                // of the triangle formed by the face's first three points.
                if (areNormalsCompatible.Contains(false))
                {
                    Vector faceNormal = Math3DUtilities.TriangleNormal(_points[_faces[i + 1]], _points[_faces[i + 2]], _points[_faces[i + 3]]);

                    for (int j = 0; j < polyn; j++)
                    {
                        hpsNormals[j] = faceNormal;
                    }
                }

                for (int j = 0; j < polyn; j++)
                {
                    var vertexIndex = _faces[i + j + 1];
                    //create vertexNormalSum if it's the first time we traverse it
                    if (vertexNormalHPSSum[vertexIndex] == null)
                    {
                        vertexNormalHPSSum[vertexIndex] = new List<Vector>();
                    }
                    //sum up the normals
                    vertexNormalHPSSum[vertexIndex].Add(hpsNormals[j]);
                }

                // Skips the count entry and the face's indices to reach the next face.
                i += polyn + 1;
            }

            // Vertices used by no face keep the default value in this array.
            _vertexNormals = new Vector[vertexNormalHPSSum.Length];
            for (int i2 = 0; i2 < _points.Length; i2++)
            {
                if (vertexNormalHPSSum[i2] != null)
                {
                    Vector sum = vertexNormalHPSSum[i2][0];
                    for (int j2 = 1; j2 < vertexNormalHPSSum[i2].Count; j2++)
                    {
                        sum += vertexNormalHPSSum[i2][j2];
                    }

                    // Dividing by the count before Normalize does not change the direction; the
                    // result is normalized to unit length.
                    sum /= vertexNormalHPSSum[i2].Count;

                    _vertexNormals[i2] = sum.Normalize(false);
                }
            }
        }

        #endregion

        #region Constructor

        public SurfaceShellModel(ShellKey shellKey, AssemblyItemModel assemblyItemModel)
        {
            ShellKey = shellKey;
            _assemblyItemModel = assemblyItemModel;
        }
        #endregion
    }
}
