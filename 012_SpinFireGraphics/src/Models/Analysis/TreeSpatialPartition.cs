using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Analysis
{
    public static class TreeSpatialPartition
    {
        /// <summary>
        /// Builds a bounding-volume tree over the items. Nodes split at the median along their
        /// longest side until they hold leafSize items (8 when not positive) or reach maxDepth.
        /// </summary>
        public static TreeSpatialPartition<ISpatialItem> Create(IEnumerable<ISpatialItem> items, int leafSize, int maxDepth)
        {
            return new TreeSpatialPartition<ISpatialItem>(items.ToList(), leafSize > 0 ? leafSize : 8, maxDepth);
        }
    }

    /// <summary>
    /// A bounding-volume tree that finds the nearest item hit by a ray.
    /// </summary>
    public class TreeSpatialPartition<T> where T : class, ISpatialItem
    {
        private readonly Point3D _minimum;
        private readonly Point3D _maximum;
        private readonly List<T> _items;
        private readonly TreeSpatialPartition<T>[] _children;

        public TreeSpatialPartition(List<T> items, int leafSize, int maxDepth)
        {
            _minimum = items.Count == 0 ? Point3D.Origin : new Point3D(items.Min(i => i.Minimum.X), items.Min(i => i.Minimum.Y), items.Min(i => i.Minimum.Z));
            _maximum = items.Count == 0 ? Point3D.Origin : new Point3D(items.Max(i => i.Maximum.X), items.Max(i => i.Maximum.Y), items.Max(i => i.Maximum.Z));

            if (items.Count <= leafSize || maxDepth <= 0)
            {
                _items = items;
                return;
            }

            var size = _maximum - _minimum;
            Func<T, double> axis = size.X >= size.Y && size.X >= size.Z ? i => i.Center.X : size.Y >= size.Z ? (i => i.Center.Y) : i => i.Center.Z;
            var sorted = items.OrderBy(axis).ToList();
            var half = sorted.Count / 2;
            _children = new[]
            {
                new TreeSpatialPartition<T>(sorted.GetRange(0, half), leafSize, maxDepth - 1),
                new TreeSpatialPartition<T>(sorted.GetRange(half, sorted.Count - half), leafSize, maxDepth - 1)
            };
        }

        /// <summary>
        /// The nearest item hit by the ray from origin along the unit direction, skipping the
        /// excluded one; false when nothing is hit.
        /// </summary>
        public bool TryGetNearestHit(in Point3D origin, in Vector3D direction, T excluded, out T item, out double distance)
        {
            item = null;
            distance = double.MaxValue;
            Search(origin, direction, excluded, ref item, ref distance);
            return item != null;
        }

        private void Search(in Point3D origin, in Vector3D direction, T excluded, ref T nearest, ref double distance)
        {
            if (!HitsBox(origin, direction, distance))
                return;

            if (_children == null)
            {
                foreach (var candidate in _items)
                {
                    if (candidate == excluded)
                        continue;

                    var hit = candidate.Intersect(origin, direction);
                    if (hit.HasValue && hit.Value < distance)
                    {
                        distance = hit.Value;
                        nearest = candidate;
                    }
                }

                return;
            }

            foreach (var child in _children)
                child.Search(origin, direction, excluded, ref nearest, ref distance);
        }

        /// <summary>Slab test of the ray against this node's box, up to the given distance.</summary>
        private bool HitsBox(in Point3D origin, in Vector3D direction, double maxDistance)
        {
            double near = 0, far = maxDistance;
            var origins = new[] { origin.X, origin.Y, origin.Z };
            var directions = new[] { direction.X, direction.Y, direction.Z };
            var minimums = new[] { _minimum.X, _minimum.Y, _minimum.Z };
            var maximums = new[] { _maximum.X, _maximum.Y, _maximum.Z };
            for (var i = 0; i < 3; i++)
            {
                if (Math.Abs(directions[i]) < 1e-15)
                {
                    if (origins[i] < minimums[i] || origins[i] > maximums[i])
                        return false;
                    continue;
                }

                var t1 = (minimums[i] - origins[i]) / directions[i];
                var t2 = (maximums[i] - origins[i]) / directions[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                    return false;
            }

            return true;
        }
    }
}
