/*
 * Backs a dialog that lists open viewers with unsaved changes and lets the user save the checked
 * ones, discard all, or cancel. UpdateUnsavedFilesListAsync fills ViewerViewModels from the
 * workspace and subscribes to each listed viewer's Deactivated event, then builds ViewersToDisplay
 * from that list, so it must run before anything reads ViewersToDisplay. Apply closes unchecked
 * viewers and then saves checked ones one at a time through the workspace. As each listed viewer
 * deactivates it leaves ViewersToDisplay, and when that empties the dialog closes and publishes
 * ProcessingFinishedMessage.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Workspace.Messages;
using SpinFire.Workspace.Views;

namespace SpinFire.Workspace.ViewModels
{
    public class UnsavedFilesListViewModel : Screen, IDisposable
    {
        private readonly IEventAggregator m_eventAggregator;
        private readonly WorkspaceViewModel m_workspaceViewModel;
        private readonly bool m_isLicenseTimedOut;
        private bool m_disposed;
        private bool m_isSaving;
        private List<ViewerViewModel> m_viewerViewModels;
        private BindableCollection<ViewerViewModel> m_viewersToDisplay;
        private bool m_allFilesClosed;

        public bool IsSaving
        {
            get { return m_isSaving; }
            private set { m_isSaving = value; }
        }

        public List<ViewerViewModel> ViewerViewModels
        {
            get { return m_viewerViewModels; }
            set { m_viewerViewModels = value; }
        }

        public BindableCollection<ViewerViewModel> ViewersToDisplay
        {
            get { return m_viewersToDisplay; }
            private set { m_viewersToDisplay = value; }
        }

        public bool? CheckAll
        {
            // Three-state header checkbox: null when the list mixes checked and unchecked viewers,
            // otherwise true only if none is unchecked. With 3 viewers and 1 checked, both Any
            // calls are true, giving null; an empty list gives true.
            get { return ViewerViewModels.Any(r => !r.IsCheckedForSave) && ViewerViewModels.Any(r => r.IsCheckedForSave) ? null : !ViewerViewModels.Any(r => !r.IsCheckedForSave); }
            // A null value from the indeterminate state counts as false and unchecks every viewer.
            set { ViewerViewModels.Apply(r => r.IsCheckedForSave = value == true); }
        }

        /// <summary>
        /// After a licence timeout the user can't back out; OnViewLoaded uses the same value to
        /// disable the window's close button.
        /// </summary>
        public bool IsCancelVisible => !m_isLicenseTimedOut;

        public bool AllFilesClosed
        {
            get => m_allFilesClosed;
            private set => m_allFilesClosed = value;
        }
        
        public string DescriptionText
        {
            get
            {
                string msgUnsavedChanges = Application.Current.TryFindResource("UnsavedWorkspacesDescription").ToString();
                // On timeout the inactivity notice is prefixed to the usual description.
                if (m_isLicenseTimedOut)
                {
                    object text = Application.Current.TryFindResource("InactivityLogOut");
                    return $"{text} {msgUnsavedChanges}";
                }
                return msgUnsavedChanges;
            }
        }

        public UnsavedFilesListViewModel(IEventAggregator events, WorkspaceViewModel workspaceViewModel, bool isLicenseTimedOut)
        {
            m_eventAggregator = events;
            m_workspaceViewModel = workspaceViewModel;
            m_eventAggregator.Subscribe(this);
            m_isLicenseTimedOut = isLicenseTimedOut;
            IsSaving = false;
            ViewerViewModels = new List<ViewerViewModel>();
            this.SetDisplayName("CloseAllWorkspaces");
        }

        ~UnsavedFilesListViewModel()
        {
            Dispose(false);
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            if (view is UnsavedFilesListView unsavedFilesListView)
            {
                unsavedFilesListView.IsCloseButtonEnabled = IsCancelVisible;
            }
        }
        
        /// <summary>
        /// Runs for each listed viewer when it deactivates, whether through Apply, Discard or the
        /// workspace.
        /// </summary>
        private void ViewerViewModel_OnDeactivated(object sender, DeactivationEventArgs e)
        {
            if (sender is not ViewerViewModel viewerViewModel)
            {
                return;
            }
            
            // Unhooks first, so a later deactivation of the same viewer doesn't reach this dialog
            // again.
            viewerViewModel.Deactivated -= ViewerViewModel_OnDeactivated;

            ViewersToDisplay.Remove(viewerViewModel);

            NotifyOfPropertyChange(() => ViewersToDisplay);

            // The last viewer to leave marks everything closed, clears the saving state, closes
            // the dialog and tells listeners that processing ended.
            if (ViewersToDisplay.Count == 0)
            {
                AllFilesClosed = true;
                IsSaving = false;
                NotifyOfPropertyChange(() => IsSaving);
                
                TryClose();
                m_eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());
            }
        }

        protected override void OnDeactivate(bool close)
        {
            // Closing the dialog by any route, Cancel included, publishes
            // ProcessingFinishedMessage.
            if (close)
            {
                m_eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());
            }

            base.OnDeactivate(close);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            // Only an explicit Dispose unhooks viewers and empties the lists; the finalizer path
            // just sets the flag.
            if (disposing)
            {
                ViewerViewModels.Apply(vm => vm.Deactivated -= ViewerViewModel_OnDeactivated);
                ViewerViewModels.Clear();
                ViewersToDisplay.Clear();
            }

            m_disposed = true;
        }

        /// <summary>
        /// Ticking one item changes IsCheckedForSave, so the header's derived CheckAll value has to
        /// be re-read.
        /// </summary>
        public void OnChekboxClick()
        {
            NotifyOfPropertyChange(() => CheckAll);
        }

        public async void Apply()
        {
            IsSaving = true;
            NotifyOfPropertyChange(() => IsSaving);

            // Closing unchecked viewers first leaves only checked ones for SaveCheckedItem, and
            // each close also drops that viewer from ViewersToDisplay through the Deactivated
            // handler.
            ViewerViewModels.Where(vm => !vm.IsCheckedForSave).Apply(vm => vm.Close());

            await SaveCheckedItem();
        }

        public async Task SaveCheckedItem()
        {
            // A copy: the dialog may close and clear the lists while a save is awaited.
            var matchedItems = ViewerViewModels.Where(vm => vm.IsCheckedForSave).ToList();
            foreach (var vm in matchedItems)
            {
                // The resource text is used as a format string with the file name as its argument.
                m_eventAggregator.PublishOnUIThread(new ProcessingMessageMessage(string.Format($"{Application.Current.TryFindResource("SavingDocumentModel")}...", vm.FileName)));
                
                // The viewer is deactivated without closing, saving silently and waiting for the
                // save; the running AllFilesClosed goes in as AllClosed and the result replaces
                // it.
                AllFilesClosed = await m_workspaceViewModel.DeactivateItemSafe(vm, close: false, new CloseAllDocumentsMessage
                {
                    LicenseTimedOut = m_isLicenseTimedOut,
                    AllClosed = AllFilesClosed,
                    SaveWithoutMessages = true,
                    WaitSaving = true,
                });
                // The first viewer that doesn't report closed stops the loop and re-enables the
                // dialog, leaving later checked viewers unsaved.
                if (!AllFilesClosed)
                {
                    IsSaving = false;
                    NotifyOfPropertyChange(() => IsSaving);
                    break;
                }
            }
        }

        /// <summary>
        /// Lists the given viewer, or every open one, that has unsaved changes; unless the licence
        /// timed out, the others close.
        /// </summary>
        public async Task UpdateUnsavedFilesListAsync(ViewerViewModel viewer = null)
        {
            // Either the single given viewer or every ViewerViewModel item in the workspace,
            // copied to an array because closing items in the loop can change Items.
            ViewerViewModel[] viewers = viewer != null ? new[] { viewer } : m_workspaceViewModel.Items.OfType<ViewerViewModel>().ToArray();
            for (int iViewer = 0; iViewer < viewers.Length; iViewer++)
            {
                ViewerViewModel viewerVM = viewers[iViewer];
                // A viewer that isn't loaded counts as unchanged and HasUnsavedChanges isn't
                // awaited for it.
                bool hasUnsavedChanges = viewerVM.IsLoaded && await viewerVM.HasUnsavedChanges();
                if (hasUnsavedChanges)
                {
                    ViewerViewModels.Add(viewerVM);
                    viewerVM.Deactivated += ViewerViewModel_OnDeactivated;
                }
                else if (!m_isLicenseTimedOut)
                {
                    // Clean viewers close now; after a licence timeout they stay open.
                    m_workspaceViewModel.DeactivateItem(viewerVM, close: true);
                }
            }
            // A fresh collection replaces the old one, so the binding is notified of the new
            // instance.
            ViewersToDisplay = new BindableCollection<ViewerViewModel>(ViewerViewModels);
            NotifyOfPropertyChange(() => ViewersToDisplay);
        }

        public void Discard()
        {
            ViewerViewModels.Apply(vm =>
            {
                // Each close runs on the thread pool and isn't awaited, so AllFilesClosed becomes
                // true before the closes finish.
                Task.Run(() => vm.Close());
            });

            AllFilesClosed = true;
        }

        public void Cancel() => TryClose();

        public void Dispose()
        {
            Dispose(true);
            // The finalizer has nothing left to do once Dispose(true) has run.
            GC.SuppressFinalize(this);
        }
    }
}
