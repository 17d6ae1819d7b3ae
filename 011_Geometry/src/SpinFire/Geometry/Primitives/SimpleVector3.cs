/*
 * Holds a three-component double vector as a mutable struct and provides arithmetic on it and on
 * Point3D. Instance methods such as Add, Subtract and MultScalar change the vector in place. Most
 * static helpers write into a caller-supplied ref result and return nothing. Overloads accepting
 * Point3D and the two explicit conversions copy X, Y and Z field by field, so points and these
 * vectors can be mixed in one calculation.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Runtime.CompilerServices;

namespace SpinFire.Geometry.Primitives
{
    /// <summary>
    /// Lightweight mutable three-component vector.
    /// </summary>
    public struct SimpleVector3
    {
        /// <summary>
        /// Public fields that the methods read and write directly; as this is a struct, changing
        /// one copy leaves other copies unchanged.
        /// </summary>
        public double X;
        public double Y;
        public double Z;

        /// <summary>
        /// Returns the dot product of two vectors.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double Dot(in SimpleVector3 op1, in SimpleVector3 op2)
        {
            // Sums the component products; for example (1, 2, 3) and (4, 5, 6) give 4 + 10 + 18 =
            // 32.
            return op1.X * op2.X + op1.Y * op2.Y + op1.Z * op2.Z;
        }

        /// <summary>
        /// Subtracts the given vector from this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Subtract(in SimpleVector3 op2)
        {
            // Changes this instance, so a caller sees the result only through the variable it
            // called on.
            X -= op2.X;
            Y -= op2.Y;
            Z -= op2.Z;
        }

        /// <summary>
        /// Writes op1 - op2 into res one component at a time; res must be an assignable variable
        /// passed by ref.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Subtract(ref SimpleVector3 res, in SimpleVector3 op1, in SimpleVector3 op2)
        {
            res.X = op1.X - op2.X;
            res.Y = op1.Y - op2.Y;
            res.Z = op1.Z - op2.Z;
        }

        /// <summary>
        /// Takes two points and stores the vector from op2 to op1, letting callers subtract points
        /// without converting them first.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Subtract(ref SimpleVector3 res, in Point3D op1, in Point3D op2)
        {
            res.X = op1.X - op2.X;
            res.Y = op1.Y - op2.Y;
            res.Z = op1.Z - op2.Z;
        }

        /// <summary>
        /// Same component-wise difference, with a vector minus a point, so mixed operands need no
        /// conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Subtract(ref SimpleVector3 res, in SimpleVector3 op1, in Point3D op2)
        {
            res.X = op1.X - op2.X;
            res.Y = op1.Y - op2.Y;
            res.Z = op1.Z - op2.Z;
        }

        /// <summary>
        /// Adds the given vector to this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Add(in SimpleVector3 op2)
        {
            // Adds op2 into this instance in place; nothing is returned.
            X += op2.X;
            Y += op2.Y;
            Z += op2.Z;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Add(ref SimpleVector3 res, in SimpleVector3 op1, in SimpleVector3 op2)
        {
            res.X = op1.X + op2.X;
            res.Y = op1.Y + op2.Y;
            res.Z = op1.Z + op2.Z;
        }

        /// <summary>
        /// Writes the component-wise sum into a Point3D, so the result is a point rather than a
        /// vector.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Add(ref Point3D res, in SimpleVector3 op1, in SimpleVector3 op2)
        {
            res.X = op1.X + op2.X;
            res.Y = op1.Y + op2.Y;
            res.Z = op1.Z + op2.Z;
        }

        /// <summary>
        /// Returns the difference of two vectors.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SimpleVector3 Subtract(in SimpleVector3 op1, in SimpleVector3 op2)
        {
            // Starts from a copy of Zero and then sets every component, so the starting values
            // never reach the result.
            SimpleVector3 result = Zero;
            result.X = op1.X - op2.X;
            result.Y = op1.Y - op2.Y;
            result.Z = op1.Z - op2.Z;
            return result;
        }

        /// <summary>
        /// Stores <c>op1 + op2 * scalar</c> in the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void AddScalarMultVect(ref SimpleVector3 res, in SimpleVector3 op1, in SimpleVector3 op2, double scalar)
        {
            // Stores op1 + op2 * scalar per component; for example (1, 0, 0) + (0, 2, 0) * 3 gives
            // (1, 6, 0).
            res.X = op1.X + op2.X * scalar;
            res.Y = op1.Y + op2.Y * scalar;
            res.Z = op1.Z + op2.Z * scalar;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void AddScalarMultVect(ref Point3D res, in SimpleVector3 op1, in SimpleVector3 op2, double scalar)
        {
            // Same formula, written into a Point3D result.
            res.X = op1.X + op2.X * scalar;
            res.Y = op1.Y + op2.Y * scalar;
            res.Z = op1.Z + op2.Z * scalar;
        }

        /// <summary>
        /// Multiplies this vector by a scalar.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void MultScalar(double scalar)
        {
            // Scales all three components in place; a scalar of 0 sets the vector to (0, 0, 0).
            X *= scalar;
            Y *= scalar;
            Z *= scalar;
        }

        /// <summary>
        /// Stores the cross product of two vectors in the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Cross(ref SimpleVector3 res, in SimpleVector3 op1, in SimpleVector3 op2)
        {
            // Computes the cross product; for example (1, 0, 0) and (0, 1, 0) give X = 0, Y = 0, Z
            // = 1 * 1 - 0 * 0 = 1.
            res.X = op1.Y * op2.Z - op1.Z * op2.Y;
            res.Y = op1.Z * op2.X - op1.X * op2.Z;
            res.Z = op1.X * op2.Y - op1.Y * op2.X;
        }

        /// <summary>
        /// Returns the squared distance between two vectors.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double GetSquaredDistance(in SimpleVector3 op1, in SimpleVector3 op2)
        {
            // Returns the squared distance without a square root; for example (0, 0, 0) and (3, 4,
            // 0) give 9 + 16 = 25.
            return (op1.X - op2.X) * (op1.X - op2.X) + (op1.Y - op2.Y) * (op1.Y - op2.Y) + (op1.Z - op2.Z) * (op1.Z - op2.Z);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double GetSquaredDistance(in Point3D op1, in Point3D op2)
        {
            // Same squared distance, computed directly on two points.
            return (op1.X - op2.X) * (op1.X - op2.X) + (op1.Y - op2.Y) * (op1.Y - op2.Y) + (op1.Z - op2.Z) * (op1.Z - op2.Z);
        }

        /// <summary>
        /// Sets the components.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Set(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Creates a vector from its components.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SimpleVector3 Create(double x, double y, double z)
        {
            // Copies Zero and then sets all three components, so Create(x, y, z) gives the same
            // values as the constructor.
            SimpleVector3 result = Zero;
            result.Set(x, y, z);
            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator Point3D(SimpleVector3 d)
        {
            // Starts from Point3D.Origin and then sets every component, copying the vector's
            // values into a point.
            Point3D result = Point3D.Origin;
            result.Set(d.X, d.Y, d.Z);
            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator SimpleVector3(Point3D p)
        {
            // Copies the point's X, Y and Z into a new vector.
            SimpleVector3 result = Zero;
            result.Set(p.X, p.Y, p.Z);
            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public SimpleVector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// The zero vector.
        /// </summary>
        public static SimpleVector3 Zero = new SimpleVector3(0d, 0d, 0d);
    }
}
