/*
 * Sets up a perpendicular-distance measurement between two surfaces picked one after another on a
 * 3D canvas. There are two surface-normal selection models: the first asks for any surface, and
 * the second asks for a parallel one. Just before the second pick becomes active, the surface
 * chosen first is handed to the second model. Measuring the distance itself is left to
 * DistanceOperator and the classes it builds on.
 */
using Caliburn.Micro;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using System.Collections.Generic;
using System.Windows;
using SpinFire.LinearAlgebra.Extensions;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Models.Measurement;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    public class DistanceBetweenTwoSurfacesOperator : DistanceOperator<Interactive3DCanvas, Interactive3DView>
    {
        private readonly SelectedNormalOnSurfaceModel _normalOnSurfaceModel1;
        private readonly SelectedNormalOnSurfaceModel _normalOnSurfaceModel2;

        /// <summary>
        /// Redraws the canvas only when surfaces-on-demand is on and at least one of the two picks
        /// still has no surface item.
        /// </summary>
        private void UpdateNormalMatches()
        {
            if (InteractiveCanvas.Graphics3DModel.IsSurfacesOnDemandEnabled)
            {
                if (_normalOnSurfaceModel1.SelectedSurfaceItemModel == null
                    || _normalOnSurfaceModel2.SelectedSurfaceItemModel == null)
                {
                    InteractiveCanvas.Graphics3DModel.UpdateCanvas();
                }
            }
        }

          /// <summary>
          /// The order sets the pick sequence: the first surface, then the one measured against it.
          /// </summary>
          protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
            => new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[]
            {
                _normalOnSurfaceModel1,
                _normalOnSurfaceModel2
            };

          /// <summary>
          /// Runs between the two picks, so the second model knows which surface was chosen first.
          /// </summary>
          protected override void BeforeActivateNextSelectedItem()
          {
              _normalOnSurfaceModel2.PreviousSelectedSurfaceItemModel = _normalOnSurfaceModel1.SelectedSurfaceItemModel;
          }

          /// <summary>
          /// Maps each selection step to the resource key of its prompt shown to the user.
          /// </summary>
          protected override Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string> GetInformationMessageKeysBySelectedItemModel()
            => new Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string>
            {
                [_normalOnSurfaceModel1] = nameof(Resources.UIStrings.PickFirstSurface),
                [_normalOnSurfaceModel2] = nameof(Resources.UIStrings.PickParallelSurfaceToComputePerpendicularDistance),
            };

        public DistanceBetweenTwoSurfacesOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = nameof(MeasurementType.DistanceBetweenTwoSurfaces);

            // Surface highlighting is off for both picks; the two models share the operator's
            // highlighting segment.
            this._normalOnSurfaceModel1 = new SelectedNormalOnSurfaceModel(
                interactive3DCanvas,
                HighlightingSegmentKey,
                highlightSelectedSurface: false);

            this._normalOnSurfaceModel2 = new SelectedNormalOnSurfaceModel(
                interactive3DCanvas,
                HighlightingSegmentKey,
                highlightSelectedSurface: false);
        }
    }
}
