/*
 * Moves a markup by a vector and replays the move on undo and redo by negating the vector and
 * applying it again.
 */
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Graphics.Transactions
{
    public class MarkupMovedTransaction : Transaction
    {
        private readonly MarkupModel _markupModel;
        private HPS.Vector _delta;

        public override TransactionType TransactionType => TransactionType.MoveMarkup;

        public override Transaction Undo()
        {
            // The sign flips on every call, so Undo and Redo must alternate.
            _delta *= -1;
            Apply();

            return this;
        }

        public override Transaction Redo()
        {
            _delta *= -1;
            Apply();

            return this;
        }

        public Transaction Apply()
        {
            // When the markup is not valid, nothing moves, but the delta has already been flipped,
            // so the sign stays in step with later calls.
            if (_markupModel.IsValid)
            {
                _markupModel.Translate(_delta.x, _delta.y, _delta.z);
                _markupModel.MarkupGroupModel.GraphicsModel.UpdateCanvas();
            }

            return this;
        }

        public MarkupMovedTransaction(MarkupModel markupModel, HPS.Vector delta)
        {
            _markupModel = markupModel;
            _delta = delta;
        }
    }
}
