/*
 * Stores the camera before and after a change, and on undo or redo sets the matching kit on the
 * view and then calls UpdateCameraKit. Both kits are kept as given and reused on every call.
 */
using SpinFire.Common.Transactions;

namespace SpinFire.Graphics.Transactions
{
    public class CameraTransaction : Transaction
    {
        public override TransactionType TransactionType => TransactionType.ChangeCamera;

        private readonly GraphicsView _graphicsView;
        private readonly HPS.CameraKit _oldCameraKit;
        private readonly HPS.CameraKit _newCameraKit;

        public override Transaction Undo()
        {
            _graphicsView.SetCamera(_oldCameraKit, true);
            _graphicsView.UpdateCameraKit();
            return this;
        }

        public override Transaction Redo()
        {
            _graphicsView.SetCamera(_newCameraKit, true);
            _graphicsView.UpdateCameraKit();
            return this;
        }

        public CameraTransaction(GraphicsView graphicsView, HPS.CameraKit oldValue, HPS.CameraKit newValue)
        {
            _graphicsView = graphicsView;
            _oldCameraKit = oldValue;
            _newCameraKit = newValue;
        }
    }
}
