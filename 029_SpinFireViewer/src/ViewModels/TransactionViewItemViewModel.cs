/*
 * Decides whether a saved view item is out of date by comparing the item's stored transaction
 * state with the current state of the graphics model's transaction manager. When the two differ, a
 * "*" is appended to the displayed name. The class listens to change events from both the manager
 * and the item model, but acts on manager events only while this item is the selected transaction
 * view. `Dispose` detaches both handlers before the base cleanup.
 */
using Caliburn.Micro;
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Views;
using System;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Transaction view item. save/restore viewer state
    /// </summary>
    public class TransactionViewItemViewModel : ViewItemViewModel
    {
        #region Fields

        /// <summary>
        /// Starts false, so a new item shows no asterisk until its first comparison runs.
        /// </summary>
        private bool _hasUnsavedChanges = false;
        protected TransactionManager _transactionManager;

        #endregion

        #region Properties

        public TransactionViewItemModel TransactionViewItemModel => (TransactionViewItemModel) ViewItemModel;

        public bool HasUnsavedChanges
        {
            get => _hasUnsavedChanges;
            private set
            {
                // Acts only on a real change. It then notifies `Name`, because the suffix is
                // derived from this flag, and asks the 3D graphics model to refresh its view-type
                // label.
                if (_hasUnsavedChanges != value)
                {
                    _hasUnsavedChanges = value;
                    NotifyOfPropertyChange(() => Name);
                    ViewGroupViewModel.Browser3DViewsViewModel.Graphics3DModel.UpdateViewTypeLabel();
                }
            }
        }

        public override string Name
        {
            get
            {
                // For example, a base name of "View 1" with unsaved changes displays as "View 1*".
                // The setter passes the value straight to the base, so the suffix is never stored.
                string saveChanges = (HasUnsavedChanges ? "*" : string.Empty);
                return base.Name + saveChanges;
            }
            set => base.Name = value;
        }

        #endregion

        #region Constructors

        public TransactionViewItemViewModel(IWindowManager windowManager, IEventAggregator events, ViewItemModel viewItemModel, ViewGroupViewModel viewGroupViewModel) : base(windowManager, events, viewItemModel, viewGroupViewModel)
        {
            // The manager is captured once from the item's graphics model. `Dispose` unhooks from
            // this same instance.
            _transactionManager = TransactionViewItemModel.Graphics3DModel.TransactionManager;
            _transactionManager.TransactionStateChanged += TransactionManager_TransactionStateChanged;
            TransactionViewItemModel.TransactionStateChanged += TransactionViewItemModel_TransactionStateChanged;
        }

        #endregion

        #region Methods

        private void TransactionManager_TransactionStateChanged(object sender, EventArgs e)
        {
            // Manager state changes reach every transaction item, but only the currently selected
            // one recomputes its flag.
            if (ViewGroupViewModel.Browser3DViewsViewModel.GetSelectedTransactionViewModel() != this)
                return;

            UpdateHasUnsavedChanges();
        }

        private void TransactionViewItemModel_TransactionStateChanged(object sender, EventArgs e)
        {
            // Changes to this item's own model always trigger a recompute, whether or not the item
            // is selected.
            UpdateHasUnsavedChanges();
        }

        public void UpdateHasUnsavedChanges()
        {
            var transactionState = _transactionManager.GetTransactionState();
            // The item counts as having unsaved changes when `IsSame` reports that its stored
            // state differs from the manager's current state.
            HasUnsavedChanges = !TransactionViewItemModel.TransactionState.IsSame(transactionState);
        }

        public void SetTransactionState()
        {
            TransactionViewItemModel.SetTransactionState();
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Implementation of the Dispose pattern for ViewItemViewModel.
        /// </summary>
        public override void Dispose()
        {
            _transactionManager.TransactionStateChanged -= TransactionManager_TransactionStateChanged;
            TransactionViewItemModel.TransactionStateChanged -= TransactionViewItemModel_TransactionStateChanged;

            base.Dispose();
        }

        #endregion
    }
}
