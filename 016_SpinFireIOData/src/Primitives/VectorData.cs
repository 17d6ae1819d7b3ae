using SpinFire.LinearAlgebra.Primitives;
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Primitives
{
    /// <summary>
    /// Encapsulates vector data
    /// Represents "Vector".
    /// </summary>
    [XmlType("Vector")]
    public sealed class VectorData
    {
        /// <summary>
        /// X component of a vector
        /// </summary>
        [XmlAttribute("x")]
        public double X { get; set; }

        /// <summary>
        /// Y component of a vector
        /// </summary>
        [XmlAttribute("y")]
        public double Y { get; set; }

        /// <summary>
        /// Z component of a vector
        /// </summary>
        [XmlAttribute("z")]
        public double Z { get; set; }

        /// <summary>
        /// Cast VectorData to Vector3D
        /// </summary>
        /// <param name="vectorData">Instance of VectorData</param>
        public static implicit operator Vector3D(VectorData vectorData)
        {
            // A null VectorData throws here; the XML element must be present for Vector3D members.
            return vectorData.ToVector3D();
        }

        /// <summary>
        /// Cast Vector3D to VectorData
        /// </summary>
        /// <param name="vector">Instance of Vector3D</param>
        public static implicit operator VectorData(Vector3D vector)
        {
            // Vector3D and Point3D both map onto the same x, y and z attributes, so either can be
            // stored in a VectorData element.
            return new VectorData(vector);
        }

        /// <summary>
        /// Cast VectorData to Point3D
        /// </summary>
        /// <param name="vectorData">Instance of VectorData</param>
        public static implicit operator Point3D(VectorData vectorData)
        {
            // The same stored coordinates can be read back as a point or as a vector; the XML does
            // not record which one was written.
            return vectorData.ToPoint3D();
        }

        /// <summary>
        /// Cast Point3D to VectorData
        /// </summary>
        /// <param name="point">Instance of Point3D</param>
        public static implicit operator VectorData(Point3D point)
        {
            return new VectorData(point);
        }

        /// <summary>
        /// Creates an instance of Vector3D based on the VectorData coordinates
        /// </summary>
        /// <returns>Instance of SpinFire.LinearAlgebra.Primitives.Vector3D</returns>
        public Vector3D ToVector3D()
        {
            return new Vector3D(X, Y, Z);
        }

        /// <summary>
        /// Creates an instance of Point3D based on the VectorData coordinates
        /// </summary>
        /// <returns>Instance of SpinFire.LinearAlgebra.Primitives.Point3D</returns>
        public Point3D ToPoint3D()
        {
            return new Point3D(X, Y, Z);
        }

        /// <summary>
        /// VectorData constructor
        /// </summary>
        public VectorData()
        {
            // An element with missing x, y or z attributes reads back as 0 for that component.
            X = 0;
            Y = 0;
            Z = 0;
        }

        /// <summary>
        /// VectorData constructor
        /// </summary>
        /// <param name="vector">vector object</param>
        public VectorData(Vector3D vector)
        {
            X = vector.X;
            Y = vector.Y;
            Z = vector.Z;
        }

        /// <summary>
        /// VectorData constructor
        /// </summary>
        /// <param name="point">point object</param>
        public VectorData(Point3D point)
        {
            X = point.X;
            Y = point.Y;
            Z = point.Z;
        }
    }
}
