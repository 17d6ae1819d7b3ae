using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Primitives
{
    /// <summary>
    /// Stores list of points
    /// Represent element "PointArray"
    /// </summary>
    [XmlRoot("PointArray")]
    public sealed class PointArrayData
    {
        /// <summary>
        /// Points collection
        /// </summary>
        [XmlArray("Points")]
        [XmlArrayItem(Type = typeof(VectorData), ElementName = "Point")]
        public Point3D[] Points { get; set; }

        /// <summary>
        /// A null PointArrayData here throws, since ToPointArray is called on it without a check.
        /// </summary>
        public static implicit operator Point3D[](PointArrayData pointArrayData)
        {
            // The caller gets the same array instance, not a copy, so changes to it show in this
            // object.
            return pointArrayData.ToPointArray();
        }

        /// <summary>
        /// The array is stored by reference; a null array gives an object whose Points is null.
        /// </summary>
        public static implicit operator PointArrayData(Point3D[] points)
        {
            return new PointArrayData(points);
        }

        /// <summary>
        /// Return array of points
        /// </summary>
        /// <returns>Array of points</returns>
        public Point3D[] ToPointArray()
        {
            return Points;
        }

        /// <summary>
        /// Constructoor
        /// </summary>
        public PointArrayData()
        {
            // Points stays null until set, so an empty object returns null from ToPointArray
            // rather than an empty array.
            Points = null;
        }

        /// <summary>
        /// Constructor from another pointArrayData
        /// </summary>
        public PointArrayData(PointArrayData pointArrayData)
        {
            // Only the array reference is shared, so both objects see later changes to its
            // elements; a null argument throws.
            Points = pointArrayData.Points;
        }

        /// <summary>
        /// Constructor based on point collection
        /// </summary>
        /// <param name="points">Collection of points</param>
        public PointArrayData(Point3D[] points)
        {
            Points = points;
        }
    }
}
