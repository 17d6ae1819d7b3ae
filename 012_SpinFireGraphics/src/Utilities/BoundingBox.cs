using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>An axis aligned box given by its least and greatest corners.</summary>
    public partial class BoundingBox
    {
        public Point3D Min { get; }
        public Point3D Max { get; }

        public BoundingBox(Point3D min, Point3D max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>The box around all the given boxes.</summary>
        public BoundingBox(BoundingBox[] boxes)
            : this(new Point3D(boxes.Min(b => b.Min.X), boxes.Min(b => b.Min.Y), boxes.Min(b => b.Min.Z)),
                   new Point3D(boxes.Max(b => b.Max.X), boxes.Max(b => b.Max.Y), boxes.Max(b => b.Max.Z)))
        {
        }
    }

    /// <summary>The box of an assembly item's geometry in world space, as the item caches it per view; null when it has none.</summary>
    public sealed class ItemBoundingBox
    {
        public BoundingBox Box { get; }
        public bool IsValid => Box != null;
        public ItemBoundingBox(BoundingBox box) { Box = box; }
    }

    /// <summary>The box of an assembly item's geometry in a coordinate system's axes; null when it has none.</summary>
    public sealed class ProjectedBoundingBox
    {
        public BoundingBox Box { get; }
        public bool IsValid => Box != null;
        public ProjectedBoundingBox(BoundingBox box) { Box = box; }
    }

    public static class BoundingBoxExtensions
    {
        /// <summary>The box of a two point min/max array, as <see cref="BoundingBoxUtilities.InitializeAxisAlignedBoundingBox"/> makes.</summary>
        public static BoundingBox ToBoundingBox(this HPS.Point[] bbox) => new BoundingBox(bbox[0].ToPoint3D(), bbox[1].ToPoint3D());
    }

    public static partial class BoundingBoxUtilities
    {
        /// <summary>The box of the items as drawn in the model's view of the given index.</summary>
        internal static bool CalculateBoundingBox(IList<AssemblyItemModel> items, int viewIndex, out ItemBoundingBox boundingBox)
        {
            var view = items.Count == 0 || viewIndex < 0 ? null : items[0].Graphics3DModel.Graphics3DViews.ElementAtOrDefault(viewIndex);
            BoundingBox box = null;
            var result = view != null && TryGetItemsBoundingBox(view, items, out box);
            boundingBox = new ItemBoundingBox(result ? box : null);
            return result;
        }

        /// <summary>The box of the item, moved by the transform, in the coordinate system's axes.</summary>
        internal static bool CalculateBoundingBox(AssemblyItemModel item, int viewIndex, in Matrix4x4D transform, CoordinateSystemModel coordinateSystem, out ProjectedBoundingBox boundingBox)
        {
            var result = TryGetItemBoundingBox(item, viewIndex, in transform, coordinateSystem, out var box);
            boundingBox = new ProjectedBoundingBox(result ? box : null);
            return result;
        }
    }
}
