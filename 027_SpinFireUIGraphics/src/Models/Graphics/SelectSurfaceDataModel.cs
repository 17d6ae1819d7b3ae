/*
 * Carries a selected surface as serializable mesh data: point positions, face integers, per-vertex
 * normals and a display text. All four are stored exactly as passed to the constructor, with no
 * checks that their lengths agree. ToString joins the text with the face integers.
 */
using System.Runtime.Serialization;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Models.Graphics
{
    [DataContract]
    public class SelectSurfaceDataModel
    {
        #region Data Members

        private Point3D[] _points;
        /// <summary>
        /// ToString prints these in stored order as one flat comma-separated sequence.
        /// </summary>
        private int[] _faces;
        private Vector3D[] _vertexNormals;
        private string _pointsText;

        [DataMember]
        public Point3D[] Points
        {
            get => _points;
            set => _points = value;
        }

        [DataMember]
        public int[] Faces
        {
            get => _faces;
            set => _faces = value;
        }

        [DataMember]
        public Vector3D[] VertexNormals
        {
            get => _vertexNormals;
            set => _vertexNormals = value;
        }

        [DataMember]
        public string PointsText
        {
            get => _pointsText;
            set => _pointsText = value;
        }

        #endregion
        #region Constructors

        public SelectSurfaceDataModel(Point3D[] points, int[] faces, Vector3D[] vertexNormals, string pointsText)
        {
            Points = points;
            Faces = faces;
            VertexNormals = vertexNormals;
            PointsText = pointsText;
        }

        #endregion

        public override string ToString()
        {
            // A null Faces array prints as empty brackets instead of throwing. For PointsText "S"
            // and Faces {0, 1, 2} the result is "S [0, 1, 2]", and for PointsText "S" with null
            // Faces it is "S []".
            string faces = Faces != null ? string.Join(", ", Faces) : string.Empty;
            return PointsText + " [" + faces + "]";
        }
    }
}
