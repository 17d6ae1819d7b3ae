/*
 * Reuses the inherited axis picking to select whole coordinate systems. Select, Highlight and
 * SetItem come from the base class, so a system is still found by hovering one of its axes. This
 * override lights or clears all three axes of the stored system instead of the single picked axis,
 * and Point exposes that system's origin. The base Select compares only the system, so clicking
 * any axis of the hovered triad confirms it.
 */
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedCoordinateSystemModel : SelectedCoordinateSystemAxisModel
    {
        public const string PickCoordinateSystemResourceKey = "PickCoordinateSystem";

        /// <summary>
        /// Falls back to the world origin when nothing is selected, so callers always receive a
        /// point.
        /// </summary>
        public Point Point => SelectedCoordinateSystem?.Origin ?? Point.Origin();

        #region IPickModel implementation

        public override string InformationMessageResourceKey { get { return PickCoordinateSystemResourceKey; } }

        #endregion

        #region SelectedItemModel<Interactive3DCanvas, Interactive3DView> overrides
        
        protected override void Highlight(bool isHighlight)
        {
            // Unlike the base, this checks the system rather than the axis, so a stored system
            // lights all three axes even when no axis value was picked.
            if (SelectedCoordinateSystem == null)
                return;

            if (isHighlight)
            {
                SelectedCoordinateSystem.HighlightAxis(SpinFire.IO.Data.Primitives.Axis.XAxis);
                SelectedCoordinateSystem.HighlightAxis(SpinFire.IO.Data.Primitives.Axis.YAxis);
                SelectedCoordinateSystem.HighlightAxis(SpinFire.IO.Data.Primitives.Axis.ZAxis);
            }
            else
            {
                SelectedCoordinateSystem.UnhighlightAxis(SpinFire.IO.Data.Primitives.Axis.XAxis);
                SelectedCoordinateSystem.UnhighlightAxis(SpinFire.IO.Data.Primitives.Axis.YAxis);
                SelectedCoordinateSystem.UnhighlightAxis(SpinFire.IO.Data.Primitives.Axis.ZAxis);
            }
        }
        #endregion

        /// <summary>
        /// Selected Coordinate System Model object constructor
        /// </summary>
        /// <param name="interactive3DCanvas">Interactive 3D canvas reference</param>
        public SelectedCoordinateSystemModel(Interactive3DCanvas interactive3DCanvas, SegmentKey highlightingSegmentKey) : base(interactive3DCanvas, highlightingSegmentKey)
        {
        }
    }
}
