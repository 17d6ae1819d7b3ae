/*
 * Holds snapshots of the camera and geometry undo transaction arrays so two snapshots can be
 * compared. Equality means equal lengths and the same object at each index, not equal content.
 * IsSame checks both lists at once, while GetChanges reports each list separately. UpdateCamera
 * and UpdateGeometry then adopt the other snapshot's array for one list, so a stored baseline can
 * be moved forward one list at a time.
 */
namespace SpinFire.Common.Transactions
{
    /// <summary>
    /// Saves the current transaction state.
    /// </summary>
    public class TransactionState
    {
        #region Members

        /// <summary>
        /// The camera transactions
        /// </summary>
        private Transaction[] cameraTransactions;

        /// <summary>
        /// The geometry transactions
        /// </summary>
        private Transaction[] geometryTransactions;

        #endregion

        public int CameraUndoCount => this.cameraTransactions.Length;

        public int GeometryUndoCount => this.geometryTransactions.Length;

        public bool IsSame(TransactionState transactionState)
        {
            // A null argument counts as different. Counts are compared first, so the index loops
            // below never read past either array.
            if (transactionState is null ||
                CameraUndoCount != transactionState.CameraUndoCount ||
                this.GeometryUndoCount != transactionState.GeometryUndoCount)
            {
                return false;
            }

            // Scans from the highest index down. Two distinct transaction objects at the same
            // index count as a change even if they describe the same operation.
            for (int i = this.CameraUndoCount - 1; i >= 0; i--)
            {
                if (!ReferenceEquals(this.cameraTransactions[i], transactionState.cameraTransactions[i])) return false;
            }

            for (int i = this.GeometryUndoCount - 1; i >= 0; i--)
            {
                if (!ReferenceEquals(this.geometryTransactions[i], transactionState.geometryTransactions[i])) return false;
            }

            return true;
        }

        public void GetChanges(TransactionState transactionState, out bool hasCameraChanges, out bool hasGeometryChanges)
        {
            hasCameraChanges = false;
            hasGeometryChanges = false;

            // Unlike IsSame, a null argument is not checked here and throws. Example: camera
            // counts 3 and 4 set hasCameraChanges at once; with equal counts the loop compares
            // each element.
            if (this.CameraUndoCount != transactionState.CameraUndoCount)
            {
                hasCameraChanges = true;
            }
            else
            {
                for (int i = this.CameraUndoCount - 1; i >= 0; i--)
                {
                    if (!ReferenceEquals(this.cameraTransactions[i], transactionState.cameraTransactions[i]))
                    {
                        hasCameraChanges = true;
                        break;
                    }
                }
            }

            if (this.GeometryUndoCount != transactionState.GeometryUndoCount)
            {
                hasGeometryChanges = true;
                // A geometry count mismatch already settles the result, so the element loop is
                // skipped.
                return;
            }

            for (int i = this.GeometryUndoCount - 1; i >= 0; i--)
            {
                if (!ReferenceEquals(this.geometryTransactions[i], transactionState.geometryTransactions[i]))
                {
                    hasGeometryChanges = true;
                    break;
                }
            }
        }

        public void UpdateCamera(TransactionState transactionState)
        {
            // Shares the other snapshot's array reference rather than copying it.
            this.cameraTransactions = transactionState.cameraTransactions;
        }

        public void UpdateGeometry(TransactionState transactionState)
        {
            this.geometryTransactions = transactionState.geometryTransactions;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cameraTransactions"></param>
        /// <param name="geometryTransactions"></param>
        public TransactionState(Transaction[] cameraTransactions, Transaction[] geometryTransactions)
        {
            this.cameraTransactions = cameraTransactions;
            this.geometryTransactions = geometryTransactions;
        }
    }
}
