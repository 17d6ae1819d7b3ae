/*
 * Moves one assembly item by a translation delta. UpdateAndApply lets the delta be adjusted during
 * a drag, and Undo and Redo replay the move by flipping the sign of the delta.
 */
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Transactions
{
    public class ItemMovedTransaction : Transaction
    {
        private float m_dx;
        private float m_dy;
        private float m_dz;

        private readonly AssemblyItemModel m_item;

        public override TransactionType TransactionType => TransactionType.ChangeTransform;

        public AssemblyItemModel AssemblyItemModel => m_item;

        /// <summary>
        /// Undo and Redo share this toggle, so they must alternate. A delta of (5,0,0) becomes
        /// (-5,0,0) on Undo, moving the item back, and flips again to (5,0,0) on Redo.
        /// </summary>
        private Transaction InvertDelta()
        {
            m_dx = -m_dx;
            m_dy = -m_dy;
            m_dz = -m_dz;

            Apply();

            return this;
        }

        public override Transaction Undo()
        {
            return InvertDelta();
        }

        public override Transaction Redo()
        {
            return InvertDelta();
        }

        public void Apply()
        {
            // The MatrixKit is disposed as soon as the transform has been applied.
            using (var translation = new HPS.MatrixKit().Translate(m_dx, m_dy, m_dz))
            {
                AssemblyItemModel.ApplyTransform(translation, false);
            }
        }

        public void UpdateAndApply(float dx, float dy, float dz)
        {
            // Only the difference from the stored delta is applied, so the total movement equals
            // the latest arguments: going from (2,0,0) to (5,0,0) moves the item by (3,0,0).
            using (var translation = new HPS.MatrixKit().Translate(dx - m_dx, dy - m_dy, dz - m_dz))
            {
                AssemblyItemModel.ApplyTransform(translation, false);
            }

            m_dx = dx;
            m_dy = dy;
            m_dz = dz;
        }

        /// <summary>
        /// The constructor only stores the delta; the item moves when Apply or UpdateAndApply is
        /// called.
        /// </summary>
        public ItemMovedTransaction(AssemblyItemModel assemblyItem, float dx, float dy, float dz)
        {
            m_item = assemblyItem;
            m_dx = dx;
            m_dy = dy;
            m_dz = dz;
        }
    }
}
