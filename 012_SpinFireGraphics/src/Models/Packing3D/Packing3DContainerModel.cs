/*
 * Draws two containers, an outer and an inner one, as wireframes in an HPS scene. The constructor
 * creates a root segment with a named subsegment, inserts twelve edge lines per container from the
 * eight corners of each Max3DCoordinate, and hides lines there. UpdateAndShowPackingContainer
 * includes that subsegment into the graphics model's segment under the selected view's condition,
 * moves the existing lines to the containers' current corners and turns lines on. A flag stops
 * that update from repeating until AllowRefresh or HidePackingContainer clears it.
 * HidePackingContainer removes the include and hides lines, and Dispose releases the line keys and
 * the subsegment key.
 */
using System;
using SpinFire.Geometry.Algorithms.Packing3D;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Packing3D
{
    /// <summary>
    /// Instances hold HPS keys, which are released by Dispose or by the finalizer.
    /// </summary>
    public class Packing3DContainerModel
    {
        /// <summary>
        /// Twelve edges per container, created once in the constructor and afterwards only
        /// repositioned with SetPoints.
        /// </summary>
        private readonly HPS.LineKey[] _outerContainerLines;
        private readonly HPS.LineKey[] _innerContainerLines;
        private readonly Graphics3DModel _graphics3DModel;
        /// <summary>
        /// Non-null only while the subsegment is included into the model segment;
        /// HidePackingContainer treats null as nothing to remove.
        /// </summary>
        private HPS.IncludeKey PackingContainerIncludeKey;
        /// <summary>
        /// Set after a full update; while it is true, UpdateAndShowPackingContainer returns at
        /// once.
        /// </summary>
        private bool _isPackingContainerEstablished;

        /// <summary>
        /// These fields are public and writable; new values are drawn only by the next update that
        /// gets past the flag.
        /// </summary>
        public Container OuterPackingContainer;
        public Container InnerPackingContainer;

        /// <summary>
        /// Subsegment holding all 24 lines; its line visibility is what shows or hides both
        /// wireframes.
        /// </summary>
        public HPS.SegmentKey PackingContainerKey;

        /// <summary>
        /// Allow refresh of Packing Results Container
        /// </summary>
        public void AllowRefresh()
        {
            // Clears the guard so the next UpdateAndShowPackingContainer redoes the include and
            // repositions the lines; it does not remove an existing include.
            _isPackingContainerEstablished = false;
        }

        /// <summary>
        /// Shows the Packing Container that was updated with transformation
        /// </summary>
        public void UpdateAndShowPackingContainer()
        {
            /***To prevent container being showed twice as in real packing-case a user clicks the button twice***/
            if (_isPackingContainerEstablished)
            {
                return;
            }

            // The include uses the conditional expression at the selected view's Index, so the
            // container appears under that view's condition.
            PackingContainerIncludeKey =
                _graphics3DModel.ModelSegmentKey.IncludeSegment(PackingContainerKey,
                    _graphics3DModel.ViewConditionalExpressions[_graphics3DModel.SelectedGraphics3DView.Index]);

            var modelPointsForOuterContainer = OuterPackingContainer.Max3DCoordinate.Corners.ToHpsPoints();

            _outerContainerLines[0].SetPoints(new[] { modelPointsForOuterContainer[0], modelPointsForOuterContainer[1] });
            _outerContainerLines[1].SetPoints(new[] { modelPointsForOuterContainer[1], modelPointsForOuterContainer[2] });
            _outerContainerLines[2].SetPoints(new[] { modelPointsForOuterContainer[2], modelPointsForOuterContainer[3] });
            _outerContainerLines[3].SetPoints(new[] { modelPointsForOuterContainer[0], modelPointsForOuterContainer[3] });
            _outerContainerLines[4].SetPoints(new[] { modelPointsForOuterContainer[4], modelPointsForOuterContainer[5] });
            _outerContainerLines[5].SetPoints(new[] { modelPointsForOuterContainer[5], modelPointsForOuterContainer[6] });
            _outerContainerLines[6].SetPoints(new[] { modelPointsForOuterContainer[6], modelPointsForOuterContainer[7] });
            _outerContainerLines[7].SetPoints(new[] { modelPointsForOuterContainer[4], modelPointsForOuterContainer[7] });
            _outerContainerLines[8].SetPoints(new[] { modelPointsForOuterContainer[0], modelPointsForOuterContainer[4] });
            _outerContainerLines[9].SetPoints(new[] { modelPointsForOuterContainer[1], modelPointsForOuterContainer[5] });
            _outerContainerLines[10].SetPoints(new[] { modelPointsForOuterContainer[2], modelPointsForOuterContainer[6] });
            _outerContainerLines[11].SetPoints(new[] { modelPointsForOuterContainer[3], modelPointsForOuterContainer[7] });

            var modelPointsForInnerContainer = InnerPackingContainer.Max3DCoordinate.Corners.ToHpsPoints();

            _innerContainerLines[0].SetPoints(new[] { modelPointsForInnerContainer[0], modelPointsForInnerContainer[1] });
            _innerContainerLines[1].SetPoints(new[] { modelPointsForInnerContainer[1], modelPointsForInnerContainer[2] });
            _innerContainerLines[2].SetPoints(new[] { modelPointsForInnerContainer[2], modelPointsForInnerContainer[3] });
            _innerContainerLines[3].SetPoints(new[] { modelPointsForInnerContainer[0], modelPointsForInnerContainer[3] });
            _innerContainerLines[4].SetPoints(new[] { modelPointsForInnerContainer[4], modelPointsForInnerContainer[5] });
            _innerContainerLines[5].SetPoints(new[] { modelPointsForInnerContainer[5], modelPointsForInnerContainer[6] });
            _innerContainerLines[6].SetPoints(new[] { modelPointsForInnerContainer[6], modelPointsForInnerContainer[7] });
            _innerContainerLines[7].SetPoints(new[] { modelPointsForInnerContainer[4], modelPointsForInnerContainer[7] });
            _innerContainerLines[8].SetPoints(new[] { modelPointsForInnerContainer[0], modelPointsForInnerContainer[4] });
            _innerContainerLines[9].SetPoints(new[] { modelPointsForInnerContainer[1], modelPointsForInnerContainer[5] });
            _innerContainerLines[10].SetPoints(new[] { modelPointsForInnerContainer[2], modelPointsForInnerContainer[6] });
            _innerContainerLines[11].SetPoints(new[] { modelPointsForInnerContainer[3], modelPointsForInnerContainer[7] });

            // Lines are turned on only after all points are updated.
            PackingContainerKey.GetVisibilityControl().SetLines(true);

            _isPackingContainerEstablished = true;
        }

        /// <summary>
        /// Hides the Packing Container. If Packing Results Module is enabled, there is no need to hide it
        /// </summary>
        public void HidePackingContainer()
        {
            // Returns without change when nothing is included, or when the graphics model reports
            // packing data displayed, so the container stays visible alongside packing results.
            if (PackingContainerIncludeKey == null || _graphics3DModel.IsPackingDataDisplayed)
                return;

            // The include is deleted from the scene before its key is disposed and nulled; the
            // guard is then cleared so the next update includes the subsegment again.
            PackingContainerIncludeKey.Delete();
            PackingContainerIncludeKey.Dispose();
            PackingContainerIncludeKey = null;
            PackingContainerKey.GetVisibilityControl().SetLines(false);
            _isPackingContainerEstablished = false;
        }

        public void Dispose()
        {
            // Null checks on each array and each element let this run on a partly built instance,
            // for example from the finalizer after the constructor stopped partway.
            if (_outerContainerLines != null)
            {
                foreach (var line in _outerContainerLines)
                {
                    line?.Dispose();
                }
            }

            if (_innerContainerLines != null)
            {
                foreach (var line in _innerContainerLines)
                {
                    line?.Dispose();
                }
            }

            // The include key is not touched here; only HidePackingContainer deletes it.
            PackingContainerKey?.Dispose();
        }

        public Packing3DContainerModel(Graphics3DModel graphics3DModel, Container outerPackingContainer,Container innerPackingContainer)
        {
            OuterPackingContainer = outerPackingContainer;

            InnerPackingContainer = innerPackingContainer;

            _outerContainerLines = new HPS.LineKey[12];
            _innerContainerLines = new HPS.LineKey[12];

            // Each instance creates its own root segment, and only the named subsegment is kept,
            // through PackingContainerKey.
            var rootSegmentKey = HPS.Database.CreateRootSegment();
            PackingContainerKey = rootSegmentKey.Subsegment("3D Packing Container Segment");
            // Lines start hidden, and the subsegment is not included anywhere until
            // UpdateAndShowPackingContainer runs.
            PackingContainerKey.GetVisibilityControl().SetLines(false);

            // Corners come from Max3DCoordinate and are converted to HPS points; the outer edges
            // are inserted in the same order that UpdateAndShowPackingContainer later rewrites
            // them.
            var hpsModelPointsForOuterContainer = OuterPackingContainer.Max3DCoordinate.Corners.ToHpsPoints();

            _outerContainerLines[0] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForOuterContainer[0], hpsModelPointsForOuterContainer[1]
            });
            _outerContainerLines[1] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForOuterContainer[1], hpsModelPointsForOuterContainer[2]
            });
            _outerContainerLines[2] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForOuterContainer[2], hpsModelPointsForOuterContainer[3]
            });
            _outerContainerLines[3] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForOuterContainer[0], hpsModelPointsForOuterContainer[3]
            });
            _outerContainerLines[4] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForOuterContainer[4], hpsModelPointsForOuterContainer[5]
            });
            _outerContainerLines[5] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForOuterContainer[5],hpsModelPointsForOuterContainer[6]
            });
            _outerContainerLines[6] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForOuterContainer[6], hpsModelPointsForOuterContainer[7]
            });
            _outerContainerLines[7] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForOuterContainer[4], hpsModelPointsForOuterContainer[7]
            });
            _outerContainerLines[8] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForOuterContainer[0], hpsModelPointsForOuterContainer[4]
            });
            _outerContainerLines[9] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForOuterContainer[1], hpsModelPointsForOuterContainer[5]
            });
            _outerContainerLines[10] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForOuterContainer[2], hpsModelPointsForOuterContainer[6]
            });
            _outerContainerLines[11] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForOuterContainer[3], hpsModelPointsForOuterContainer[7]
            });

            // The inner container's edges go into the same subsegment, so one visibility setting
            // controls both wireframes.
            var hpsModelPointsForInnerContainer = InnerPackingContainer.Max3DCoordinate.Corners.ToHpsPoints();

            _innerContainerLines[0] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForInnerContainer[0], hpsModelPointsForInnerContainer[1]
            });
            _innerContainerLines[1] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForInnerContainer[1], hpsModelPointsForInnerContainer[2]
            });
            _innerContainerLines[2] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForInnerContainer[2], hpsModelPointsForInnerContainer[3]
            });
            _innerContainerLines[3] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForInnerContainer[0], hpsModelPointsForInnerContainer[3]
            });
            _innerContainerLines[4] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForInnerContainer[4], hpsModelPointsForInnerContainer[5]
            });
            _innerContainerLines[5] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForInnerContainer[5],hpsModelPointsForInnerContainer[6]
            });
            _innerContainerLines[6] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForInnerContainer[6], hpsModelPointsForInnerContainer[7]
            });
            _innerContainerLines[7] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForInnerContainer[4], hpsModelPointsForInnerContainer[7]
            });
            _innerContainerLines[8] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForInnerContainer[0], hpsModelPointsForInnerContainer[4]
            });
            _innerContainerLines[9] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForInnerContainer[1], hpsModelPointsForInnerContainer[5]
            });
            _innerContainerLines[10] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForInnerContainer[2], hpsModelPointsForInnerContainer[6]
            });
            _innerContainerLines[11] = PackingContainerKey.InsertLine(new[]
            {
                hpsModelPointsForInnerContainer[3], hpsModelPointsForInnerContainer[7]
            });

            // The graphics model is stored last; only the update and hide methods use it.
            _graphics3DModel = graphics3DModel;
        }

        /// <summary>
        /// The finalizer calls the same Dispose, so the line and segment keys are released even if
        /// Dispose is never called directly.
        /// </summary>
        ~Packing3DContainerModel()
        {
            Dispose();
        }
    }
}
