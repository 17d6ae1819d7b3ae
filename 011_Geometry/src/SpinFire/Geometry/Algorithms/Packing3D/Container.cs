using System;
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Geometry.Algorithms.Packing3D
{
    /// <summary>
    /// The box that parts are packed into, with its own weight and the weight it may carry.
    /// </summary>
    public class Container
    {
        public Container(IList<Point3D> corners, double weight, double weightCapacity, bool isAdjusted = false)
        {
            Max3DCoordinate = new Box3D(corners);
            Weight = weight;
            WeightCapacity = weightCapacity;
            IsAdjusted = isAdjusted;
        }

        public Container(Container other)
        {
            Max3DCoordinate = other.Max3DCoordinate;
            Weight = other.Weight;
            WeightCapacity = other.WeightCapacity;
            IsAdjusted = other.IsAdjusted;
        }

        /// <summary>The inner box of the container.</summary>
        public Box3D Max3DCoordinate { get; }

        public Box3D Bounds => Max3DCoordinate;

        /// <summary>Tare weight.</summary>
        public double Weight { get; }

        public double WeightCapacity { get; }

        /// <summary>
        /// The flag the callers pass with the corners (set for layer and restored containers);
        /// it is kept with the container and the packers do not read it.
        /// </summary>
        public bool IsAdjusted { get; }

        public double Width => Max3DCoordinate.Width;

        public double Height => Max3DCoordinate.Height;

        public double Depth => Max3DCoordinate.Depth;

        public double Volume => Max3DCoordinate.Volume;

        /// <summary>
        /// The lower half of the container, cut across its longest side; on a tie X goes before Y
        /// and Y before Z.
        /// </summary>
        public static Container SplitAlongLongestDimension(Container container)
        {
            var min = container.Bounds.Min;
            var max = container.Bounds.Max;
            if (container.Width >= container.Height && container.Width >= container.Depth)
                max.X = min.X + container.Width * 0.5;
            else if (container.Height >= container.Depth)
                max.Y = min.Y + container.Height * 0.5;
            else
                max.Z = min.Z + container.Depth * 0.5;
            return new Container(new[] { min, max }, container.Weight, container.WeightCapacity, container.IsAdjusted);
        }
    }
}
