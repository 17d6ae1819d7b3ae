/*
 * Reports workspace state for binding: whether a document is active, whether import is enabled,
 * and the paths of open files. Each value is worked out from the workspace view model on every
 * read. Messages from the event aggregator raise change notifications so bound views read the
 * values again.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;

namespace SpinFire.Workspace.ViewModels
{
    public class WorkspaceInfoViewModel : PropertyChangedBase, 
        IHandle<OpenedFileMessage>, IHandle<ImportEnableMessage>, IHandle<ClosedActiveDocumentMessage>
    {
        private readonly WorkspaceViewModel _workspaceViewModel;

        public bool HasActiveDocument
        {
            get { return _workspaceViewModel.ActiveItem != null; }
        }

        public bool IsImportEnabled
        {
            get
            {
                var activeViewModel = _workspaceViewModel.ActiveItem as ViewerViewModel;
                if (activeViewModel != null)
                {
                    return activeViewModel.IsImportEnabled;
                }
                // An active item that is not a ViewerViewModel counts as import-enabled; with no
                // active item, import is disabled.
                return _workspaceViewModel.ActiveItem != null;
            }
        }

        public List<string> OpenedFiles
        {
            // Every item must be a ViewerViewModel, or the cast throws when the list is built.
            get { return _workspaceViewModel.Items.Cast<ViewerViewModel>().Select(a => a.FilePath).ToList(); }
        }

        public void Handle(OpenedFileMessage message)
        {
            NotifyOfPropertyChange(() => HasActiveDocument);
        }

        public void Handle(ImportEnableMessage message)
        {
            NotifyOfPropertyChange(() => IsImportEnabled);
        }

        public void Handle(ClosedActiveDocumentMessage message)
        {
            NotifyOfPropertyChange(() => HasActiveDocument);
        }

        public WorkspaceInfoViewModel(IEventAggregator events, WorkspaceViewModel workspaceViewModel)
        {
            events.Subscribe(this);
            _workspaceViewModel = workspaceViewModel;
        }
    }
}
