namespace SpinFire.Common.Transactions
{
    /// <summary>
    /// provides an abstraction of changes that together can be
    /// handled as one unit of work <see cref="SpinFire.Common.Transactions.AggregateTransaction"/>
    /// with the ability to redo changes, as well as removing specific or latest changes.
    /// </summary>
    public abstract class SymmetricTransaction : Transaction
    {
        /// <summary>
        /// Undo and Redo both call Apply, so one Apply must switch between the two states. The
        /// default changes nothing and returns this instance.
        /// </summary>
        public virtual Transaction Apply()
        {
            return this;
        }

        public override Transaction Undo()
        {
            return Apply();
        }

        public override Transaction Redo()
        {
            return Apply();
        }

        protected SymmetricTransaction(string description = null)
            : base(description)
        {
        }
    }
}
