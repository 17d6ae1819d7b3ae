using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;


namespace SpinFire.Common.Transactions
{
    /// <summary>
    /// transaction manager handles changes (for undo and redo functionality) in the entire application.
    /// </summary>
    public class TransactionManager : PropertyChangedBase, IDisposable
    {

        #region Instance Fields / Constructors

        /// <summary>
        /// indicates whether the current instance has already been disposed
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// stack representing changes in the software, enabling undo functionality 
        /// </summary>
        private LimitedSizeStack<Transaction> _changes;

        /// <summary>
        /// stack representing undone changes in the software, enabling redo functionality.
        /// </summary>
        private LimitedSizeStack<Transaction> _actions;
        
        /// <summary>
        /// transaction aggregating all changes until the next commit through <see cref="BeginAggregateTransaction"/>
        /// and <see cref="EndAggregateTransaction"/>
        /// </summary>
        private AggregateTransaction _aggregateTransaction;
        
        /// <summary>
        /// Determines whether the aggregate transaction commits changes to the transaction manager's
        /// change stack.
        /// </summary>
        private AggregateTransaction _blockingTransaction;
        
        /// <summary>
        /// thread lock to ensure stacks are accessed properly
        /// </summary>
        private readonly ReaderWriterLockSlim _rwLock;

        /// <summary>
        /// The event sent when the state of the transaction manager changes
        /// </summary>
        private EventHandler _transactionStateChanged;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionManager">TransactionManager</see> class.
        /// </summary>
        public TransactionManager()
        {
            _rwLock = new ReaderWriterLockSlim();
            // Both stacks take the same limit, read once at construction. Changing the setting
            // later does not resize existing stacks.
            _changes = new LimitedSizeStack<Transaction>(ApplicationSettings.Default.LimitUndoRedoEnabled ? ApplicationSettings.Default.LimitUndoRedo : -1);
            _actions = new LimitedSizeStack<Transaction>(ApplicationSettings.Default.LimitUndoRedoEnabled ? ApplicationSettings.Default.LimitUndoRedo : -1);
            _aggregateTransaction = null;
        }

        ~TransactionManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// performs cleanup tasks when the application is shut down.
        /// </summary>
        /// <param name="disposing">If true the manager is being disposed, otherwise false</param>
        protected virtual void Dispose(Boolean disposing)
        {
            // A finalizer call passes false, so the lock, itself a managed object, is left alone
            // there.
            if (!_disposed)
            {
                if (disposing)
                {
                    _rwLock.Dispose();
                }
                _disposed = true;
            }
        }
        #endregion

        /// <summary>
        /// Is triggered when the state of the Transaction Manager changes (e.g. a transaction has been added,
        /// a transaction has been undone or redone)
        /// </summary>
        public event EventHandler TransactionStateChanged
        {
            add { _transactionStateChanged += value; }
            remove { _transactionStateChanged -= value; }
        }


        /// <summary>
        /// Determines whether a change can currently be undone
        /// </summary>
        public bool CanUndo
        {
            get
            {
                using (_rwLock.Read())
                {
                    return _changes.Count > 0;
                }
            }
        }

        /// <summary>
        /// Determines whether a change can currently be redone.
        /// </summary>
        public bool CanRedo
        {
            get
            {
                using (_rwLock.Read())
                {
                    return _actions.Count > 0;
                }
            }
        }

        private void NotifyOfChanges()
        {
            NotifyOfPropertyChange(() => CanUndo);
            NotifyOfPropertyChange(() => CanRedo);
            _transactionStateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Undoes all changes in the current aggregate transaction.
        /// </summary>
        public virtual void Undo()
        {
            // CanUndo releases its read lock before Write() is entered. Taking the write lock
            // while still holding the read lock throws under the default no-recursion policy.
            if (CanUndo)
            {
                using (_rwLock.Write())
                {
                    // Whatever Undo returns is what Redo later pops and replays.
                    _actions.Push(_changes.Pop().Undo());
                }

                // Notification runs outside the write lock so handlers reading CanUndo or CanRedo
                // can take the read lock.
                NotifyOfChanges();
            }
        }

        /// <summary>
        /// Executes all changes in the current aggregate transaction.
        /// </summary>
        public virtual void Redo()
        {
            if (CanRedo)
            {
                using (_rwLock.Write())
                {
                    _changes.Push(_actions.Pop().Redo());
                }

                NotifyOfChanges();
            }
        }

        /// <summary>
        /// pushes transaction to the changes stack.
        /// </summary>
        /// <param name="transaction">the transaction to be pushed to the changes stack. 
        /// </param>
        public void Push(Transaction transaction)
        {
            // An open aggregate takes precedence over a blocking transaction. Only when neither is
            // open does the change reach the undo stack.
            if (_aggregateTransaction != null && !_aggregateTransaction.IsClosed)
            {
                _aggregateTransaction.Push(transaction);
            }
            else if (_blockingTransaction != null && !_blockingTransaction.IsClosed)
            {
                _blockingTransaction.Push(transaction);
            }
            else
            {
                using (_rwLock.Write())
                {
                    // A new change discards the redo history, which no longer follows from the
                    // current state.
                    _actions.Clear();
                    _changes.Push(transaction);
                }
                NotifyOfChanges();
            }
        }

        public void Clear()
        {
            using (_rwLock.Write())
            {
                _actions.Clear();
                _changes.Clear();
            }
            NotifyOfChanges();
        }

        public void Remove(AggregateTransaction transaction)
        {
            if (transaction != null)
            {
                using (_rwLock.Write())
                {
                    // The transaction is removed from whichever stack holds it.
                    _actions.Remove(transaction);
                    _changes.Remove(transaction);
                }
                NotifyOfChanges();
            }
        }
        
        /// <summary>
        /// Begins a new aggregate transaction.
        /// A new aggregate transaction groups multiple changes pushed onto the transaction manager's change stack.
        /// Changes pushed to the transaction manager's stack while this aggregate transaction is active are
        /// grouped with the other changes so they can be undone or redone in one step.
        /// Changes pushed onto the aggregate transaction are permanently pushed to the transaction manager's change
        /// stack when <see cref="EndAggregateTransaction"/> is called.
        /// </summary>
        public void BeginAggregateTransaction(TransactionType transactionType)
        {
            // Any aggregate still open is replaced, and the changes gathered in it are lost.
            _aggregateTransaction = new AggregateTransaction(transactionType);
        }
        
        /// <summary>
        /// Ends an aggregate transaction and commits all changes so they can be redone or undone in one step.
        /// </summary>
        public void EndAggregateTransaction()
        {
            // Close must come first. Push skips a closed aggregate, so the group lands in an open
            // blocking transaction or on the undo stack instead of being pushed into itself.
            if (_aggregateTransaction != null && _aggregateTransaction.Close())
            {
                Push(_aggregateTransaction);
            }
            else
            {
                _aggregateTransaction = null;
            }
        }

        /// <summary>
        /// Aborts an aggregate transaction and undos all changes (to the previous state of the model).
        /// </summary>
        public void AbortAggregateTransaction()
        {
            // Changes gathered so far are undone and never pushed.
            if (_aggregateTransaction != null && _aggregateTransaction.Close())
            {
                _aggregateTransaction.Undo();
            }
            _aggregateTransaction = null;
        }
        
        /// <summary>
        /// Starts a blocking transactions that prevents adding changes to the transaction manager's stack until
        /// <see cref="EndBlockingTransactions"/> has been called.
        /// </summary>
        public void BeginBlockingTransactions(TransactionType transactionType)
        {
            // While this is open, changes, including ended aggregates, collect here.
            // EndBlockingTransactions then drops them, so they never reach the undo stack.
            _blockingTransaction = new AggregateTransaction(transactionType);
        }

        /// <summary>
        /// Ends the blocking of transactions and will allow further changes to be pushed onto the transaction manager's stack.
        /// </summary>
        public void EndBlockingTransactions()
        {
            if (_blockingTransaction != null && _blockingTransaction.Close())
            {
                _blockingTransaction = null;
            }
        }
        
        /// <summary>
        /// returns an array of all changes in the changes stack
        /// </summary>
        public Transaction[] GetChanges()
        {
            using (_rwLock.Read())
            {
                // The array is a snapshot taken under the lock, so callers can iterate it without
                // holding the lock.
                return _changes.ToArray();
            }
        }

        /// <summary>
        /// returns an array of all transactions in the actions stack
        /// </summary>
        public Transaction[] GetRedoActions()
        {
            using (_rwLock.Read())
            {
                return _actions.ToArray();
            }
        }

        public TransactionState GetTransactionState()
        {
            using (_rwLock.Read())
            {
                // Captures which recorded transactions touch the camera or the geometry, for a
                // later comparison in HasChanges.
                return new TransactionState(_changes.Where(a => a.HasCameraChanges).ToArray(), _changes.Where(a => a.HasGeometryChanges).ToArray());
            }
        }

        public Boolean HasChanges(TransactionState transactionState, out Boolean hasCameraChanges, out Boolean hasGeometryChanges)
        {
            // The earlier state is compared with a fresh snapshot of the current undo stack.
            transactionState.GetChanges(GetTransactionState(), out hasCameraChanges, out hasGeometryChanges);
            return hasCameraChanges || hasGeometryChanges;
        }
        #region Implementation of IDisposable
        public void Dispose()
        {
            Dispose(true);
            // The lock has been released, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
