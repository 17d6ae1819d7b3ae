/*
 * Drives undo and redo controls for whichever workspace item is active, acting only when that item
 * is a ViewerViewModel. The availability flags and history lists are computed from that viewer on
 * each read, so after every undo, redo or NotifyOfUndoRedoChangedMessage from the event
 * aggregator, all four properties are announced again to refresh the bindings. Multi-step undo and
 * redo take their step count from how many entries are selected in the matching list.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Workspace.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace SpinFire.ViewModels
{
    public class UndoRedoViewModel : PropertyChangedBase, IHandle<NotifyOfUndoRedoChangedMessage>
    {
        private readonly WorkspaceViewModel _workspaceViewModel;
        private ApplicationProperties.ScreenMode _currentScreenMode;
        private ObservableCollection<object> _undoSelectedItems;
        private ObservableCollection<object> _redoSelectedItems;

        public ApplicationProperties.ScreenMode ScreenMode
        {
            get => _currentScreenMode;
            set
            {
                _currentScreenMode = value;
                NotifyOfPropertyChange(() => ScreenMode);
            }
        }
        /// <summary>
        /// Both flags are false, and both lists null, when no item is active or the active item is
        /// not a viewer.
        /// </summary>
        public bool CanUndo => _workspaceViewModel.ActiveItem is ViewerViewModel activeViewer && activeViewer.CanUndo;
        public bool CanRedo => _workspaceViewModel.ActiveItem is ViewerViewModel activeViewer && activeViewer.CanRedo;
        public List<TransactionType> RedoList => (_workspaceViewModel.ActiveItem as ViewerViewModel)?.RedoList;
        public List<TransactionType> UndoList => (_workspaceViewModel.ActiveItem as ViewerViewModel)?.UndoList;

        /// <summary>
        /// These setters raise no notification, and the multi-step actions only read the Count of
        /// the selection.
        /// </summary>
        public ObservableCollection<object> UndoSelectedItems
        {
            get => _undoSelectedItems;
            set
            {
                _undoSelectedItems = value;
            }
        }
        public ObservableCollection<object> RedoSelectedItems
        {
            get => _redoSelectedItems;
            set
            {
                _redoSelectedItems = value;
            }
        }

        /// <summary>
        /// Needed because these four properties have no backing fields and would otherwise never
        /// refresh in the view.
        /// </summary>
        public void NotifyOfSelectedItemChanged()
        {
	        NotifyOfPropertyChange(() => CanRedo);
			NotifyOfPropertyChange(() => CanUndo);
	        NotifyOfPropertyChange(() => RedoList);
	        NotifyOfPropertyChange(() => UndoList);
		}
		public void OnUndoClick()
        {
            if (_workspaceViewModel.ActiveItem is ViewerViewModel viewerModel)
            {
                viewerModel.Undo(1);
                NotifyOfSelectedItemChanged();
            }
        }

        public void OnRedoClick()
        {
            if (_workspaceViewModel.ActiveItem is ViewerViewModel viewerModel)
            {
                viewerModel.Redo(1);
                NotifyOfSelectedItemChanged();
            }
        }

        public void UndoSelectedActions()
        {
            if (_workspaceViewModel.ActiveItem is ViewerViewModel viewerModel)
            {
                // Undoes as many steps as entries are selected, not those particular entries:
                // selecting three rows calls Undo(3).
                viewerModel.Undo(UndoSelectedItems.Count);
                NotifyOfSelectedItemChanged();
            }
        }

        public void RedoSelectedActions()
        {
            if (_workspaceViewModel.ActiveItem is ViewerViewModel viewerModel)
            {
                viewerModel.Redo(RedoSelectedItems.Count);
                NotifyOfSelectedItemChanged();
            }
        }

        public void Handle(NotifyOfUndoRedoChangedMessage message)
        {
            NotifyOfSelectedItemChanged();
        }

        /// <summary>
        /// Subscribing routes NotifyOfUndoRedoChangedMessage to Handle; ScreenMode starts as Normal
        /// through its field, so no notification is raised.
        /// </summary>
        public UndoRedoViewModel(IEventAggregator events,  WorkspaceViewModel workspaceViewModel)
        {
            events.Subscribe(this);
            _currentScreenMode = ApplicationProperties.ScreenMode.Normal;
            _workspaceViewModel = workspaceViewModel;
        }
    }
}
