/*
 * Holds one optional selected point and its display text as a data-contract type. The point is
 * nullable, so an instance can carry text with no coordinates.
 */
using System.Runtime.Serialization;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Models.Graphics
{
    [DataContract]
    public class SelectPointDataModel
    {
        #region Data Members

        /// <summary>
        /// Null means no coordinates were supplied; ToString does not read this field.
        /// </summary>
        private Point3D? _point;
        private string _pointText;

        [DataMember]
        public Point3D? Point
        {
            get => _point;
            set => _point = value;
        }

        [DataMember]
        public string PointText
        {
            get => _pointText;
            set => _pointText = value;
        }

        #endregion
        #region Constructors

        public SelectPointDataModel(Point3D? point, string pointText)
        {
            Point = point;
            PointText = pointText;
        }

        #endregion

        public override string ToString()
        {
            // Only PointText feeds the label, with ")" appended. A null text gives ")".
            return PointText + ")";
        }
    }
}
