using System;
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Options
{
    /// <summary>
    /// The cell of a cubic grid of the given size that holds a point: cell (i, j, k) covers
    /// i * size &lt;= x &lt; (i + 1) * size, and likewise for y and z.
    /// </summary>
    public readonly struct GridPoint3d : IEquatable<GridPoint3d>
    {
        private readonly long _i, _j, _k;

        private GridPoint3d(long i, long j, long k)
        {
            _i = i;
            _j = j;
            _k = k;
        }

        public GridPoint3d(ref Point3D point, float granularity)
            : this((long)Math.Floor(point.X / granularity), (long)Math.Floor(point.Y / granularity), (long)Math.Floor(point.Z / granularity))
        {
        }

        /// <summary>
        /// The cell itself and the 26 cells around it.
        /// </summary>
        public IEnumerable<GridPoint3d> GetNeighborPoints()
        {
            for (var i = -1; i <= 1; i++)
                for (var j = -1; j <= 1; j++)
                    for (var k = -1; k <= 1; k++)
                        yield return new GridPoint3d(_i + i, _j + j, _k + k);
        }

        public bool Equals(GridPoint3d other) => _i == other._i && _j == other._j && _k == other._k;

        public override bool Equals(object obj) => obj is GridPoint3d other && Equals(other);

        public override int GetHashCode() => (int)(_i * 73856093 ^ _j * 19349663 ^ _k * 83492791);
    }
}
