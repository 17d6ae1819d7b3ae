/*
 * Holds the points of a selected edge and a display text as a data-contract type whose two members
 * are serialized. ToString builds its label from the text alone and ignores the points.
 */
using System.Runtime.Serialization;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Models.Graphics
{
    [DataContract]
    public class SelectEdgeDataModel
    {
        #region Data Members

        private Point3D[] _points;
        private string _pointsText;

        [DataMember]
        public Point3D[] Points
        {
            get => _points;
            set => _points = value;
        }

        [DataMember]
        public string PointsText
        {
            get => _pointsText;
            set => _pointsText = value;
        }

        #endregion
        #region Constructors

        public SelectEdgeDataModel(Point3D[] points, string pointsText)
        {
            Points = points;
            PointsText = pointsText;
        }

        #endregion

        public override string ToString()
        {
            // Appends a closing parenthesis to PointsText. A null PointsText yields just ")",
            // because string concatenation treats null as empty.
            return PointsText + ")";
        }
    }
}
