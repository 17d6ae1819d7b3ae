/*
 * Computes per-item translation offsets for an exploded view of an assembly. CalculateInitial, or
 * CalculateInitialExplodedVector for one item, must run first: it passes one shared bounding box,
 * started empty, through each item's GetBounds, records the box diagonal as the model size, and
 * stores an unscaled explode vector per item for the selected type and axis. GetOffsets then
 * scales an item's stored vector by a percentage, returning zeros while the shared box is still
 * invalid. Changing the type or axis affects only vectors calculated afterwards.
 */
namespace SpinFire.Graphics.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using HPS;
    using SpinFire.Graphics.Models.Assembly;
    using SpinFire.Graphics.Utilities;
    using SpinFire.IO.Data.Primitives;

    /// <summary>
    /// ExplodedView type
    /// </summary>
    public class ExplodedModel
    {
        /// <summary>
        /// Exploded Type
        /// </summary>
        public enum ExplodeType
        {
            /// <summary>
            /// Linear
            /// </summary>
            Linear,

            /// <summary>
            /// Radial
            /// </summary>
            Radial,

            /// <summary>
            /// Spherical
            /// </summary>
            Spherical
        }

        /// <summary>
        /// Max offset between two exploded assembly items is MaxOffsetMultiplier * exploded model max size
        /// </summary>
        private const float MaxOffsetMultiplier = 8;

        /// <summary>
        /// Diagonal length of the shared bounding box, refreshed on every
        /// CalculateInitialExplodedVector call and used as the divisor of the factor in GetOffsets.
        /// </summary>
        private float _explodedModelSize;
        /// <summary>
        /// Shared box as [min, max], started inverted at float.MaxValue and float.MinValue so any
        /// real bounds fall inside the comparison range; nothing in this class resets it, so it
        /// accumulates across all calls on one instance.
        /// </summary>
        private Point[] _explodedModelBoundingBox;
        /// <summary>
        /// Unscaled explode vector per item; GetOffsets indexes it directly, so asking for an item
        /// that was never calculated throws KeyNotFoundException.
        /// </summary>
        private Dictionary<AssemblyItemModel, HPS.Vector> _initialAssemblyItemsExplodedVectors;
        private ExplodeType _explodeType;
        private Axis _axis;

        /// <summary>
        /// Exploded Type
        /// </summary>
        public ExplodeType SelectedExplodeType
        {
            get => _explodeType;
            set => _explodeType = value;
        }

        /// <summary>
        /// Selected Axis
        /// </summary>
        public Axis SelectedAxis
        {
            get => _axis;
            set => _axis = value;
        }

        /// <summary>
        /// Initialize the exploded model and creates the required default mode
        /// </summary>
        public ExplodedModel()
        {
            // Defaults used until a caller picks otherwise: spherical explosion with the X axis.
            SelectedExplodeType = ExplodeType.Spherical;
            SelectedAxis = Axis.XAxis;
            _explodedModelSize = 0;
            _explodedModelBoundingBox = new[]
            {
                new Point(float.MaxValue, float.MaxValue, float.MaxValue),
                new Point(float.MinValue, float.MinValue, float.MinValue)   
            };
            _initialAssemblyItemsExplodedVectors = new Dictionary<AssemblyItemModel, HPS.Vector>();
        }

        /// <summary>
        /// Set cutoff limit and position for all assembly items
        /// </summary>
        /// <param name="graphicsModel"></param>
        /// <param name="assemblyModels"></param>
        public static void UpdateGraphics(GraphicsModel graphicsModel, List<AssemblyItemModel> assemblyModels)
        {
            // Views without a ViewRectangle are skipped; for the rest the chained calls leave the
            // camera near limit at 0.0, and the canvas is refreshed once after the loop.
            foreach (var gView in graphicsModel.GraphicsViews.Where(a => a.ViewRectangle != null))
            {
                gView.SegmentKey.GetCameraControl().SetNearLimit(0.1f).SetNearLimit(0.0f);
            }

            graphicsModel.UpdateCanvas();
        }

        /// <summary>
        /// Find the initial exploded vector for this particular <paramref name="assemblyItemModel"/>
        /// </summary>
        /// <param name="assemblyItemModel"></param>
        /// <param name="coordinateSystemMatrixElements"></param>
        public void CalculateInitialExplodedVector(AssemblyItemModel assemblyItemModel, float[]  coordinateSystemMatrixElements)
        {
            var wcsMatrix = new MatrixKit(coordinateSystemMatrixElements);
            // modelMatrix is the inverse of wcsMatrix, so the Linear and Spherical cases take the
            // center into the system's local frame and back out again.
            var modelMatrix = new HPS.MatrixKit(coordinateSystemMatrixElements).Invert();
            // Local inverted box so it ends up holding only this item's bounds, while the next
            // call folds the same item into the shared box.
            var objectBoundingBox = new[]
            {
                new Point(float.MaxValue, float.MaxValue, float.MaxValue),
                new Point(float.MinValue, float.MinValue, float.MinValue)
            };
            assemblyItemModel.GetBounds(ref objectBoundingBox, assemblyItemModel.Graphics3DModel.SelectedGraphics3DView);
            assemblyItemModel.GetBounds(ref _explodedModelBoundingBox, assemblyItemModel.Graphics3DModel.SelectedGraphics3DView);
            var model3DBoundingBoxCenter = Point.Midpoint(objectBoundingBox[0], objectBoundingBox[1]);
            // Recomputed on each call, so after CalculateInitial it reflects every item processed.
            _explodedModelSize = (_explodedModelBoundingBox[1] - _explodedModelBoundingBox[0]).Length();
            var initialEv = HPS.Vector.Zero();
            switch (SelectedExplodeType)
            {
                case ExplodeType.Linear:
                    {
                        var tmp = new HPS.Vector(modelMatrix.Transform(model3DBoundingBoxCenter));
                        // Keeps only the selected-axis component; for example a local center of
                        // (3, 4, 5) with the Y axis gives (0, 4, 0) before mapping back.
                        initialEv = new HPS.Vector(SelectedAxis == Axis.XAxis ? tmp.x : 0, SelectedAxis == Axis.YAxis ? tmp.y : 0, SelectedAxis == Axis.ZAxis ? tmp.z : 0);
                        initialEv = wcsMatrix.Transform(initialEv);
                        break;
                    }
                case ExplodeType.Radial:
                    {
                        // Reference line from the origin through a unit point on the chosen axis,
                        // mapped into the system; the vector runs from the nearest point on that
                        // line to the center, so with the X axis and identity elements a center of
                        // (2, 3, 0) gives (0, 3, 0).
                        var refPoint = new[] {Point.Origin(),
                    SelectedAxis == Axis.XAxis ? new Point(1, 0, 0) :
                    SelectedAxis == Axis.YAxis ? new Point(0, 1, 0) : new Point(0, 0, 1)};
                        Math3DUtilities.PointToClosestLine(model3DBoundingBoxCenter, wcsMatrix.Transform(refPoint), out Point tmp);
                        initialEv = model3DBoundingBoxCenter - tmp;
                        break;
                    }
                case ExplodeType.Spherical:
                    {
                        // Keeps the whole round-tripped center, so items move outward from the
                        // system origin in all directions.
                        initialEv = wcsMatrix.Transform(new HPS.Vector(modelMatrix.Transform(model3DBoundingBoxCenter)));
                        break;
                    }
            }
            // The indexer overwrites any earlier vector stored for the same item.
            _initialAssemblyItemsExplodedVectors[assemblyItemModel] = initialEv;
        }

        /// <summary>
        /// Find the initial exploded vectors for all the assembly items
        /// </summary>
        /// <param name="assemblyItemModels"></param>
        /// <param name="modellingMatrixElements"></param>
        public void CalculateInitial(List<AssemblyItemModel> assemblyItemModels, float [] modellingMatrixElements)
        {
            foreach (var item in assemblyItemModels)
            {
                CalculateInitialExplodedVector(item, modellingMatrixElements);
            }
        }
       
        /// <summary>
        /// Calculates the offset values for the exploded assembly item
        /// </summary>
        public void GetOffsets(int percentage, AssemblyItemModel assemblyItemModel, out float dx, out float dy, out float dz)
        {
            // Before any bounds have been gathered the box is still inverted, so no offset is
            // applied.
            if (!BoundingBoxUtilities.IsValid(_explodedModelBoundingBox))
            {
                dx = dy = dz = 0;
                return;
            }
            var meanEnergyCenter = Point.Midpoint(_explodedModelBoundingBox[0], _explodedModelBoundingBox[1]);
            // Zeroes every component except the selected axis, even for Radial and Spherical
            // explosions.
            meanEnergyCenter = new Point(SelectedAxis == Axis.XAxis ? meanEnergyCenter.x : 0, SelectedAxis == Axis.YAxis ? meanEnergyCenter.y : 0, SelectedAxis == Axis.ZAxis ? meanEnergyCenter.z : 0);
            // Example: box (0,0,0) to (10,0,0), X axis, 50 percent: the kept center is (5,0,0),
            // distance 5, 5 / 10 * 0.5 * 8 = 2. A zero model size makes this float division give
            // infinity or NaN instead of throwing.
            var factor = (float)(meanEnergyCenter - _explodedModelBoundingBox[0]).Length() / _explodedModelSize * (percentage * 0.01f) * MaxOffsetMultiplier;
            // The same factor applies to every item, so relative spread comes only from the
            // lengths of the stored vectors.
            var initialExplodedVector = _initialAssemblyItemsExplodedVectors[assemblyItemModel] * factor;
            dx = initialExplodedVector.x;
            dy = initialExplodedVector.y;
            dz = initialExplodedVector.z;
        }
    }
}
