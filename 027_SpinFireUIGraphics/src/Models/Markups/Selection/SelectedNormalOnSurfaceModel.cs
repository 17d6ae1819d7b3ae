/*
 * Surface point picking that also draws the surface normal at the pick point. The normal is shown
 * whenever the base highlights with a stored normal, and hidden otherwise. Non-assembly surfaces
 * are always accepted, and the normal model is disposed before the base cleanup.
 */
using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedNormalOnSurfaceModel : SelectedItemOnSurfaceModel
    {
        private readonly HighlightedNormalModel _highlightedNormal;
        private bool _isDisposed;

        public override string InformationMessageResourceKey => "PickNormalOnSurface";

        protected override bool SelectItemOnSurfaceModel(Interactive3DView interactiveView, SelectionItem selectionItem, ShellKey selectedShellKey, SpinFire.Graphics.Interfaces.ISurface selectedSurfaceItemModel, HPS.Point selectionPoint, HPS.Vector normal)
        {
            // The base hook always returns true and is called only for uniformity, so every pick
            // is accepted.
            base.SelectItemOnSurfaceModel(interactiveView, selectionItem, selectedShellKey, selectedSurfaceItemModel, selectionPoint, normal);
            
            return true;
        }

        protected override void Highlight(bool value)
        {
            base.Highlight(value);

            if (value)
            {
                // Normal is null after a failed pick, so only the marker is hidden then.
                if (Normal != null)
                {
                    _highlightedNormal.Show(Normal.Value);
                }
                else
                {
                    _highlightedNormal.Hide();
                }
            }
            else
            {
                _highlightedNormal.Hide();
            }
        }

        #region Dispose

        /// <summary>
        /// The normal model is disposed before base.Dispose deletes the marker segment that it was
        /// built on.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            // Dispose managed objects
            {
                _highlightedNormal.Dispose();
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }

        #endregion // Dispose

        public SelectedNormalOnSurfaceModel(Interactive3DCanvas interactive3DCanvas, SegmentKey highlightingSegmentKey, bool highlightSelectedSurface = false) : base(interactive3DCanvas, highlightingSegmentKey, true, highlightSelectedSurface)
        {
            // Built on the marker subsegment, which the base translates to each pick point, so the
            // normal is drawn where the pick landed.
            _highlightedNormal = new HighlightedNormalModel(_highlightedItemSegmentKey);
        }
    }
}
