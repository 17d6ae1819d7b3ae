using System;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// A dictionary key for a direction: vectors whose components fall in the same cell of a grid
    /// of the given tolerance are one key, so near-identical normals share an entry.
    /// </summary>
    public readonly struct ToleranceKey : IEquatable<ToleranceKey>
    {
        private readonly long _x;
        private readonly long _y;
        private readonly long _z;

        public ToleranceKey(ref Vector3D vector, float tolerance)
        {
            Vector = vector;
            _x = (long)Math.Round(vector.X / tolerance);
            _y = (long)Math.Round(vector.Y / tolerance);
            _z = (long)Math.Round(vector.Z / tolerance);
        }

        /// <summary>The vector the key was made from.</summary>
        public Vector3D Vector { get; }

        public bool Equals(ToleranceKey other) => _x == other._x && _y == other._y && _z == other._z;

        public override bool Equals(object obj) => obj is ToleranceKey other && Equals(other);

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = _x.GetHashCode();
                hash = (hash * 397) ^ _y.GetHashCode();
                return (hash * 397) ^ _z.GetHashCode();
            }
        }
    }
}
