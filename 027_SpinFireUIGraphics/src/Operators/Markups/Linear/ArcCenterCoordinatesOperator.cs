/*
 * Places a markup at the centre of one picked arc or circle. The base operator picks through the
 * single arc model. CreateMarkup first needs the selection's view data and then hands its scale to
 * the static Create. The static Create takes the centre from the arc form or the circle-arc form
 * of the selection, whichever is set.
 */
namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    using SpinFire.Controls.MessageBox;
    using SpinFire.Graphics;
    using SpinFire.Graphics.Models.Markups;
    using SpinFire.Graphics.Utilities;
    using SpinFire.LinearAlgebra.Primitives;
    using SpinFire.UI.Graphics.Canvases;
    using SpinFire.UI.Graphics.Models.Markups.Selection;
    using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
    using SpinFire.UI.Graphics.Views;
    using System.Collections.Generic;
    using System.Windows;

    public class ArcCenterCoordinatesOperator<TInteractiveCanvas, TInteractiveView> : MarkupOperator<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// The only selection this operator uses; it supplies either Arc or CircleArc.
        /// </summary>
        private readonly SelectedArcModel<TInteractiveCanvas, TInteractiveView> _arcModel;

        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
        {
            return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _arcModel };
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // If no view data is found for the picked geometry, no markup is made.
            if (!OperatorUtilities.GetSelectionGeometryViewData(_arcModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData viewData))
            {
                return null;
            }

            return Create(InteractiveCanvas, in initialPoint, _arcModel, viewData.Scale);
        }

        /// <summary>
        /// Arc is checked before CircleArc, so Arc wins when both are set. If neither is set, the
        /// result is null. lengthUnitsFactor defaults to 1 for callers that have no view scale.
        /// </summary>
        internal static ArcCenterCoordinatesModel Create(TInteractiveCanvas interactiveCanvas, in Point3D initialPoint, SelectedArcModel<TInteractiveCanvas, TInteractiveView> arcModel, double lengthUnitsFactor = 1)
        {
            ArcCenterCoordinatesModel newMarkup = null;
            if (arcModel.Arc is not null)
            {
                newMarkup = ArcCenterCoordinatesModel.Create(interactiveCanvas.GraphicsModel, arcModel.Arc.Value.Center, in initialPoint, in lengthUnitsFactor);
            }
            else if (arcModel.CircleArc is not null)
            {
                newMarkup = ArcCenterCoordinatesModel.Create(interactiveCanvas.GraphicsModel, arcModel.CircleArc.Value.Center, in initialPoint, in lengthUnitsFactor);
            }
            return newMarkup;
        }

        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
            {
                { _arcModel, "PickCircleOrArcToLocateItsCenter" }
            };
        }

        /// <summary>
        /// Markups from this operator use HPS world coordinates.
        /// </summary>
        public ArcCenterCoordinatesOperator(Caliburn.Micro.IEventAggregator events, TInteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas, HPS.Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "ArcCenterCoordinates";
            _arcModel = new(interactiveCanvas, HighlightingSegmentKey);
        }
    }
}
