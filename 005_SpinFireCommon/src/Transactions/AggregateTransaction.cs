namespace SpinFire.Common.Transactions
{
    using System;
    using System.Collections.Generic;    

    /// <summary>
    /// Aggregates several transactions together into one item. All operations are manipulate in a non-local setting.
    /// </summary>
    public class AggregateTransaction : Transaction
    {
        #region Members

        /// <summary>
        /// Type of the transaction
        /// </summary>
        private readonly TransactionType transactionType;

        /// <summary>
        /// The undo transactions
        /// </summary>
        private Stack<Transaction> undoTransactions;

        /// <summary>
        /// The redo transactions
        /// </summary>
        private Stack<Transaction> redoTransactions;

        /// <summary>
        /// Flag that indicates whether transaction is closed
        /// </summary>
        /// <remarks>When the compound transaction is closed only the last Undo/Redo operation is performed</remarks>
        private bool isClosed;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the contained transactions.
        /// </summary>
        /// <value>
        /// The contained transactions.
        /// </value>
        protected List<Transaction> Transactions
        {
            get
            {
                // Stack.ToArray lists top first, so with undo [A,B,C] (C on top) and redo [D],
                // this gives C, B, A, D.
                List<Transaction> all = new List<Transaction>(this.undoTransactions.ToArray());
                all.AddRange(new List<Transaction>(this.redoTransactions.ToArray()));
                return all;
            }
        }

        /// <summary>
        /// Gets the type of the transaction.
        /// </summary>
        /// <value>
        /// The type of the transaction.
        /// </value>
        public override TransactionType TransactionType => this.transactionType;

        /// <summary>
        /// Gets a value indicating whether this instance is closed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is closed; otherwise, <c>false</c>.
        /// </value>
        public bool IsClosed
        {
            get { return this.isClosed; }
            private set { this.isClosed = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the last transaction can be undone.
        /// </summary>
        public bool CanUndo => this.undoTransactions.Count > 0;

        /// <summary>
        /// Gets a value indicating whether the last transaction can be redone.
        /// </summary>
        public bool CanRedo => this.redoTransactions.Count > 0;

        public override string Description
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (Transaction transaction in this.undoTransactions.ToArray())
                {
                    // Only undoable children are listed, newest first; redone entries are not
                    // included.
                    sb.AppendLine(transaction.Description);
                }

                // TrimEnd drops the newline left by the last AppendLine.
                return sb.ToString().TrimEnd();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Undoes the transactions in the aggregate in reverse order.
        /// <remarks>
        /// If the tansaction is closed, this method will undo all the transactions in one step. If the transaction is open, only the latest transaction will be undone
        /// </remarks>
        /// </summary>
        public override Transaction Undo()
        {
            if (CanUndo)
            {
                // A closed aggregate undoes all its children in one call; an open one undoes only
                // the newest.
                if (IsClosed)
                {
                    while (CanUndo)
                    {
                        // Each undone child goes onto redo. Undoing [A,B,C] (C on top) leaves A on
                        // top of redo, so Redo reapplies A, B, C in their original order.
                        redoTransactions.Push(undoTransactions.Pop().Undo());
                    }
                }
                else
                {
                    redoTransactions.Push(undoTransactions.Pop().Undo());
                }
            }
            // The aggregate itself is returned, even when there was nothing to undo.
            return this;
        }

        /// <summary>
        /// Redoes the transactions in the aggregate in reverse order.
        /// <remarks>
        /// If the tansaction is closed, this method will redo all the transactions in one step. If the transaction is open, only the latest transaction will be redone
        /// </remarks>
        /// </summary>
        public override Transaction Redo()
        {
            // With an empty redo stack both branches do nothing, so checking IsClosed first is
            // equivalent to Undo's order.
            if (IsClosed)
            {
                while (CanRedo)
                {
                    undoTransactions.Push(redoTransactions.Pop().Redo());
                }
            }
            else if (CanRedo)
            {
                undoTransactions.Push(redoTransactions.Pop().Redo());
            }
            
            return this;
        }

        /// <summary>
        /// Pushes the specified transaction on top of this aggregate.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        public void Push(Transaction transaction)
        {
            // A new child discards anything undone but not redone, as in a linear undo history.
            redoTransactions.Clear();
            undoTransactions.Push(transaction);
        }

        /// <summary>
        /// Closes the transaction.
        /// </summary>
        /// <returns>Has content or is empty</returns>
        /// <remarks>If the transaction closes and empty, the client won't clear the undo list.</remarks>
        public bool Close()
        {
            // Children undone while the aggregate was open are dropped here and cannot be redone.
            this.redoTransactions.Clear();
            this.IsClosed = true;
            // False means the aggregate holds nothing to undo.
            return this.CanUndo;
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AggregateTransaction"/> class.
        /// </summary>
        /// <param name="transactionType">Type of the transaction.</param>
        /// <param name="description">The operation.</param>
        public AggregateTransaction(TransactionType transactionType, string description = null)
            : base(description)
        {
            this.transactionType = transactionType;
            this.isClosed = false;

            // Both stacks start empty, so an aggregate closed straight away returns false from
            // Close.
            this.undoTransactions = new Stack<Transaction>();
            this.redoTransactions = new Stack<Transaction>();
        }
    }
}
