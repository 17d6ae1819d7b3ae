/*
 * Focus operator for 3D canvases that shows a measurement information panel while attached to a
 * view and closes it when detached. Both steps run on the UI thread through Execute.OnUIThread.
 * The panel is not built here: it is requested by publishing a
 * ShowMeasurementInformationPanelMessage through the event aggregator. Stop cancels the focus on
 * the 3D canvas.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Core;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Views;
using System.Windows;
using SpinFire.UI.Graphics.Resources;

namespace SpinFire.UI.Graphics.Operators.Focus
{
    public abstract class Focus3DOperator : FocusOperator
    {
        protected readonly Interactive3DCanvas _interactive3DCanvas;
        protected readonly Interactive3DView _interactive3DView;

        public override void OnViewAttached(View in_attached_view)
        {
            base.OnViewAttached(in_attached_view);

            Execute.OnUIThread(InformationPanelStartFocusOperator);
        }

        public override void OnViewDetached(View in_detached_view)
        {
            base.OnViewDetached(in_detached_view);

            Execute.OnUIThread(InformationPanelEndFocusOperator);
        }

        protected override void Stop()
        {
            _interactive3DCanvas.CancelFocus();
        }

        private void InformationPanelStartFocusOperator()
        {
            // A panel reference that is already held means a panel is open, so no second request
            // is published.
            if (_informationPanel != null) return;
            _events.PublishOnUIThread(new ShowMeasurementInformationPanelMessage(this, _informationMessageResourceKey));
        }

        private void InformationPanelEndFocusOperator()
        {
            // Does nothing if no panel reference was ever assigned.
            _informationPanel?.CloseInformationPanel();
        }

        protected Focus3DOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas, Interactive3DView interactive3DView) 
            : base(events, interactive3DCanvas, interactive3DView)
        {
            _interactive3DCanvas = interactive3DCanvas;
            _interactive3DView = interactive3DView;
        }
    }
}
