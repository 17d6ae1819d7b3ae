/*
 * Carries one snapshot action from the nested SnapshotType enum: new, take, insert or copy to
 * clipboard.
 */
namespace SpinFire.Common.Messages
{
    public class SnapshotMessage
    {
        #region Private

        private readonly SnapshotType snapshotType;
        #endregion

        #region Properties

        public SnapshotType Type => snapshotType;
        #endregion

        #region Constructors

        public SnapshotMessage(SnapshotType snapshotType)
        {
            this.snapshotType = snapshotType;
        }

        #endregion

        #region Nested types

        /// <summary>
        /// NewSnapshot has value 0, so a default SnapshotType value means NewSnapshot.
        /// </summary>
        public enum SnapshotType
        {
            NewSnapshot,

            TakeSnapshot,
            InsertSnapshot,
            CopyToClipboard
        }

        #endregion
    }
}
