/*
 * Places a stamp markup on a 2D canvas in world space, built from whichever StampViewModel is in
 * CurrentStamp when CreateMarkup runs. A single point selection model drives picking and has its
 * own prompt key. The stamp is not dragged after creation. Cancelling clears the canvas
 * measurements and then re-enables handle-based transforms for the stamp that was current.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics.Models.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups.Shapes
{
    public class StampOperator : MarkupOperator<Interactive2DCanvas,Interactive2DView>
    {
        private const string ClickOnSceneToPlaceStampResourceKey = "ClickOnSceneToPlaceStamp";

        private readonly SelectedPointModel<Interactive2DCanvas, Interactive2DView> _selectedPointModel;
        /// <summary>
        /// Set through CurrentStamp; CreateMarkup passes whatever it holds at that moment to
        /// StampModel.Create.
        /// </summary>
        private StampViewModel _currentStamp;
        
        public StampViewModel CurrentStamp { get=>_currentStamp;
            set => _currentStamp = value;
        }

        protected override SelectedItemModel<Interactive2DCanvas, Interactive2DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive2DCanvas, Interactive2DView>[] { _selectedPointModel };
        }

        public override string DisplayNamePostfixResourceKey => null;

        protected override bool IsMarkupDraggingAfterCreating => false;

        protected override void CancelMeasurement()
        {
            // The current markup is captured before CancelMeasurements runs. The cast yields null
            // for any markup that is not a StampModel, and in that case no handles are enabled.
            var stampModel = MarkupModel as StampModel;

            InteractiveCanvas.CancelMeasurements();

            if (stampModel != null)
            {
                InteractiveCanvas.Interactive2DView.EnableTransformByHandles(stampModel);
            }
            
            UpdateGraphicsViews();
        }
        
        protected override Dictionary<SelectedItemModel<Interactive2DCanvas, Interactive2DView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<Interactive2DCanvas, Interactive2DView>, string>
            {
                { _selectedPointModel, ClickOnSceneToPlaceStampResourceKey }
            };
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            return StampModel.Create(InteractiveCanvas.Graphics2DModel, in initialPoint, CurrentStamp);
        }
        
        public StampOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas)
            : base(events, interactive2DCanvas, HPS.Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "Stamp";

            _selectedPointModel = new SelectedPointModel<Interactive2DCanvas, Interactive2DView>(interactive2DCanvas, HighlightingSegmentKey);
        }
    }
}
