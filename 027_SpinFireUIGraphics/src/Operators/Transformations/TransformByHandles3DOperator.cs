/*
 * 3D variant of the handle-transform operator that takes its model from the 3D canvas on attach
 * and sets it to null on detach. The typed property mirrors every change into the base's generic
 * model field. As a result, handle picking and dragging in the base use the canvas's model only
 * while the operator is attached.
 */
using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Widgets.Transformations;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Transformations
{
    public class TransformByHandles3DOperator : TransformByHandlesOperator<Interactive3DCanvas, Interactive3DView>
    {
        public TransformByHandles3DOperator(Interactive3DCanvas interactive3DCanvas, Interactive3DView interactive3DView)
            : base(interactive3DCanvas, interactive3DView)
        {

        }

        private TransformByHandles3DModel _transformByHandles3DModel;
        public TransformByHandles3DModel TransformByHandles3DModel
        {
            get { return _transformByHandles3DModel; }
            set
            {
                // An unchanged instance is not reassigned; any new value, including null, is
                // copied into the base field too.
                if (_transformByHandles3DModel != value)
                {
                    _transformByHandles3DModel = value;
                    _transformByHandlesModel = value;
                }
            }
        }

        public override void OnViewAttached(View in_attached_view)
        {
            base.OnViewAttached(in_attached_view);
            TransformByHandles3DModel = _interactiveCanvas.TransformByHandlesModel;
        }

        public override void OnViewDetached(View in_detached_view)
        {
            base.OnViewDetached(in_detached_view);
            TransformByHandles3DModel = null;
        }
    }
}
