using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Drawing;

namespace SpinFire.Viewer.Transactions
{
    /// <summary>
    /// Undoable show/hide of one drawing item, the 2D twin of AssemblyItemVisibilityTransaction.
    /// An unknown (null) state is left as it is.
    /// </summary>
    public class DrawingItemVisibilityTransaction : Transaction
    {
        private readonly DrawingItemModel _drawingItemModel;
        private readonly bool? _newValue;
        private readonly bool? _oldValue;

        public override TransactionType TransactionType
        {
            get { return TransactionType.ChangeDrawingItemVisibility; }
        }

        public override Transaction Undo()
        {
            if (_oldValue != null)
            {
                _drawingItemModel.SetIsVisible(_oldValue.Value);
                _drawingItemModel.DrawingItemViewModel?.NotifyOfIsCheckedChanged();
            }
            return this;
        }

        public override Transaction Redo()
        {
            if (_newValue != null)
            {
                _drawingItemModel.SetIsVisible(_newValue.Value);
                _drawingItemModel.DrawingItemViewModel?.NotifyOfIsCheckedChanged();
            }
            return this;
        }

        public DrawingItemVisibilityTransaction(DrawingItemModel drawingItemModel, bool? newValue, bool? oldValue)
            : base(null)
        {
            _drawingItemModel = drawingItemModel;
            _newValue = newValue;
            _oldValue = oldValue;
        }
    }
}
