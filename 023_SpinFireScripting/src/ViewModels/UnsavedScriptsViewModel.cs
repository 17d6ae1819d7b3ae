/*
 * Backs a dialog that lists the editor's open script items that have unsaved changes. The user
 * picks which ones to save. Apply closes the unchecked items without saving, saves the checked
 * ones (each closes once its save finishes), then re-reads the still-modified items and closes the
 * dialog when none are left. Discard closes every listed item. AllFilesClosed tells the caller
 * whether the editor items were actually closed, or whether the dialog was only cancelled.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Scripting.Views;

#endregion

namespace SpinFire.Scripting.ViewModels
{
    public class UnsavedScriptsViewModel : Screen, IDisposable
    {
        #region Fields

        private readonly IEventAggregator _events;
        private readonly ScriptEditorViewModel _scriptViewModel;
        private bool _isSaving;
        private bool _disposed;
        private List<ScriptEditorItemViewModel> _scriptViewModels;
        private BindableCollection<ScriptEditorItemViewModel> _scriptsToDisplay;
        private bool _allFilesClosed;

        #endregion

        #region Properties

        public bool IsSaving
        {
            get => _isSaving;

            private set
            {
                if (_isSaving == value)
                {
                    return;
                }

                _isSaving = value;
                NotifyOfPropertyChange(() => IsSaving);
            }
        }

        public List<ScriptEditorItemViewModel> ScriptViewModels
        {
            get => _scriptViewModels;
            set => _scriptViewModels = value;
        }

        public BindableCollection<ScriptEditorItemViewModel> ScriptsToDisplay
        {
            get => _scriptsToDisplay;
            private set => _scriptsToDisplay = value;
        }

        public bool AllFilesClosed
        {
            get => _allFilesClosed;
            private set => _allFilesClosed = value;
        }

        public string DescriptionText => _descriptionText;
        private readonly string _descriptionText = Application.Current.TryFindResource("UnsavedScriptsDescription").ToString();
        #endregion

        /// <summary>
        /// A tri-state value: true when every item is checked, false when none are, and null when
        /// some are. An empty list gives true, because no item is unchecked. Setting null counts as
        /// false and unchecks all.
        /// </summary>
        public bool? CheckAll
        {
            get
            {
                var anyScriptUnchecked = ScriptViewModels.Any(d => !d.IsCheckedForSave);
                var anyScriptChecked = ScriptViewModels.Any(d => d.IsCheckedForSave);

                return anyScriptUnchecked switch
                {
                    true when anyScriptChecked => null,
                    _ => !anyScriptUnchecked
                };
            }
            set => ScriptViewModels.Apply(d => d.IsCheckedForSave = value ?? false);
        }

        /// <summary>
        /// Enables the view's close button once it has loaded, when the view is the expected type.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            if (view is UnsavedScriptsView unsavedScriptsView)
            {
                unsavedScriptsView.IsCloseButtonEnabled = true;
            }
        }

        #region Methods

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                ScriptViewModels.Clear();
                ScriptsToDisplay.Clear();
            }

            _disposed = true;
        }

        /// <summary>
        /// CheckAll is computed from the items, so a single checkbox change has to raise its change
        /// by hand for the header box to update.
        /// </summary>
        public void OnCheckboxClick()
        {
            NotifyOfPropertyChange(() => CheckAll);
        }

        /// <summary>
        /// Unchecked items are closed first, without saving. Then the checked items are saved. Any
        /// item that still has changes afterwards, such as one whose save did not complete, stays
        /// listed and keeps the dialog open.
        /// </summary>
        public void Apply()
        {
            IsSaving = true;

            ScriptViewModels
                .Where(d => !d.IsCheckedForSave)
                .Apply(d => _scriptViewModel.DeactivateItem(d, true));

            SaveCheckedItem();

            IsSaving = false;
            RefreshModifiedItems();
            
            if (ScriptsToDisplay.Count == 0)
            {
                AllFilesClosed = true;
                TryClose();
            }
        }

        public void SaveCheckedItem()
        {
            foreach (var scriptToSave in ScriptViewModels.Where(d => d.IsCheckedForSave))
            {
                // The item is closed only through the save's callback, so an item that is not
                // saved is not closed here.
                _scriptViewModel.Save(scriptToSave, () => _scriptViewModel.DeactivateItem(scriptToSave, true));
            }
        }

        /// <summary>
        /// Builds a new display collection rather than changing the old one, and raises the change
        /// by hand, because the private setter does not notify.
        /// </summary>
        private void RefreshModifiedItems()
        {
            ScriptViewModels.Clear();
            ScriptViewModels.AddRange(_scriptViewModel.Items.OfType<ScriptEditorItemViewModel>().Where(d => d.HasChanges));
            ScriptsToDisplay = new BindableCollection<ScriptEditorItemViewModel>(ScriptViewModels);
            NotifyOfPropertyChange(() => ScriptsToDisplay);
        }

        /// <summary>
        /// AllFilesClosed is set before the refresh, so the caller sees true even if an item is
        /// still modified after it is closed.
        /// </summary>
        public void Discard()
        {
            ScriptViewModels.Apply(d => _scriptViewModel.DeactivateItem(d, true));
            AllFilesClosed = true;
            IsSaving = false;
            RefreshModifiedItems();
            TryClose();
        }

        /// <summary>
        /// Closes the dialog without touching any item, so AllFilesClosed stays false.
        /// </summary>
        public void Cancel()
        {
            TryClose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// ScriptViewModels must be created before RefreshModifiedItems, which clears and refills
        /// it. The display name comes from the "CloseAllScripts" key.
        /// </summary>
        public UnsavedScriptsViewModel(IEventAggregator events, ScriptEditorViewModel scriptEditorViewModel)
        {
            _events = events;
            _events.Subscribe(this);

            _scriptViewModel = scriptEditorViewModel;

            IsSaving = false;
            ScriptViewModels = new List<ScriptEditorItemViewModel>();
            this.SetDisplayName("CloseAllScripts");

            RefreshModifiedItems();
        }
        #endregion

        /// <summary>
        /// Finalizer that is called by Garbage Collector. (https://msdn.microsoft.com/en-us/library/ee415524%28v=vs.110%29.aspx)
        /// </summary>
        ~UnsavedScriptsViewModel()
        {
            Dispose(false);
        }
    }
}
