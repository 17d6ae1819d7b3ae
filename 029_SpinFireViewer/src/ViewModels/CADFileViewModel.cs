/*
 * Hosts the 2D and 3D document view models of one opened file as tabs, with one tab active at a
 * time. Each document is built from a named graphics model and given a name that no other tab
 * uses. Tab renaming runs as follows: starting an edit activates the document, and the edit is
 * committed by Enter or a tab switch and cancelled by Escape or any deactivation. The editing
 * lookup expects at most one document in the editing state. Event aggregator messages pick a
 * document by display name and then a user or CAD view inside it.
 */
namespace SpinFire.Viewer.ViewModels {
    using SpinFire.Common.Interfaces;
    using SpinFire.Common.Utilities;
    using SpinFire.Controls.ExtendedAvalonDock;
    using SpinFire.Controls.Utilities;
    using SpinFire.Graphics;
    using SpinFire.Graphics.Managers;
    using SpinFire.Graphics.Messages;
    using SpinFire.IO.Options.Visualization;
    using SpinFire.UI.Graphics.Canvases;
    using SpinFire.UI.Graphics.Utilities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms.Integration;
    using System.Windows.Input;
    using AvalonDock.Controls;
    using Caliburn.Micro;
    using Microsoft.Web.WebView2.Wpf;
    using ZetaLongPaths;
    using Application = System.Windows.Application;
    using Button = System.Windows.Controls.Button;
    using MessageBox = System.Windows.MessageBox;
    using TextBox = System.Windows.Controls.TextBox;

    public class CADFileViewModel : Conductor<IScreen>.Collection.OneActive,
                                    IHandle<SelectDocumentAndUserViewMessage>,
                                    IHandle<SelectDocumentAndCADViewMessage> {

        /// <summary>
        /// Set only in InitializeDocumentViewModels; it is passed to every new document and is
        /// closed when the last document closes.
        /// </summary>
        private MainViewModel mainViewModel;
        /// <summary>
        /// Number of LostKeyboardFocus events on the name text box to absorb before the handler
        /// detaches itself; set from the count of visible floating windows.
        /// </summary>
        private int undoFocusLostEventsCount = 0;

        /// <summary>
        /// Raised again after documents are added or closed, so the tab strip appears only with two
        /// or more documents.
        /// </summary>
        public bool AreWorkspaceTabsVisible => Items.Count > 1;

        private void DocumentViewModelViewLoaded(object sender, EventArgs e) {
            if (sender is DocumentViewModel documentViewModel) {
                // One-shot: it unsubscribes first, so a later reload of the same view does not
                // restart renaming.
                documentViewModel.ViewLoaded -= DocumentViewModelViewLoaded;
                ActivateDocumentAndStartNameEdit(documentViewModel);
            }
        }

        /// <summary>
        /// With a counter of 2, the first two focus losses lower it to 1 and then 0, and the third
        /// detaches the handler. Every call, including the last, puts the active document back into
        /// editing state.
        /// </summary>
        private void CurrentTabItemNameTextBoxKeyboardFocusChanged(object sender, KeyboardFocusChangedEventArgs e) {
            if (sender is not TextBox) {
                return;
            }

            if (undoFocusLostEventsCount == 0) {
                ((TextBox)sender).LostKeyboardFocus -= CurrentTabItemNameTextBoxKeyboardFocusChanged;
            }
            else {
                undoFocusLostEventsCount--;
            }

            if (ActiveItem is DocumentViewModel documentViewModel) {
                documentViewModel.IsDocumentNameEditing = true;
            }
        }

        /// <summary>
        /// When the document has a group docking manager, the edit is deferred until that manager
        /// has loaded; otherwise the flag is set at once.
        /// </summary>
        private void ActivateDocumentAndStartNameEdit(DocumentViewModel documentViewModel) {
            // Ensure that other dock panel has fully loaded
            if (documentViewModel.GroupDockingManager is not null) {
                DockingManagerUtilities.DoAfterLoaded(documentViewModel.GroupDockingManager,
                    () => {
                        documentViewModel.IsDocumentNameEditing = true;

                        // Each visible floating window adds one focus-lost event to absorb; with
                        // none, no focus handler is attached.
                        int undoEventsCnt = documentViewModel.GroupDockingManager.FloatingWindows.Count(w => w.IsVisible);
                        if (undoEventsCnt > 0) {
                            TextBox? currentTabItemNameTextBox = TextBoxUtilities.GetFocusedTextBox();
                            if (currentTabItemNameTextBox is not null) {
                                undoFocusLostEventsCount = undoEventsCnt;
                                currentTabItemNameTextBox.LostKeyboardFocus += CurrentTabItemNameTextBoxKeyboardFocusChanged;
                            }

                            // Set again after the focus hook is attached, so the edit stays on for
                            // the currently focused text box.
                            documentViewModel.IsDocumentNameEditing = true;
                        }
                    });
            }
            else {
                documentViewModel.IsDocumentNameEditing = true;
            }
        }

        /// <summary>
        /// SingleOrDefault gives null when no document is editing and throws if several are; Cast
        /// throws if any item is not a DocumentViewModel.
        /// </summary>
        private DocumentViewModel? GetDocumentViewModelInNameEditActiveState() {
            return Items.Cast<DocumentViewModel>().SingleOrDefault(item => item.IsDocumentNameEditing);
        }

        /// <summary>
        /// Commits a pending rename only when the typed name is not blank and differs from the
        /// stored name. In that case the trimmed text is made unique, so " Part " with an existing
        /// "Part" becomes "Part (1)". A blank or unchanged name just ends editing and keeps the old
        /// name. The text box defaults to the focused one, and its mouse hook is released unless
        /// unsetMouseHook is false.
        /// </summary>
        internal void SaveDocumentTabItemName(TextBox? currentTabItemNameTextBox = null, bool unsetMouseHook = true) {
            if (GetDocumentViewModelInNameEditActiveState() is { } documentViewModel) {
                currentTabItemNameTextBox ??= TextBoxUtilities.GetFocusedTextBox();

                if (!string.IsNullOrWhiteSpace(documentViewModel.DocumentDisplayName)
                        && documentViewModel.DocumentName != documentViewModel.DocumentDisplayName) {
                    var uniqueGraphicsModelName =
                        GetAvailableNewDocumentName(
                            documentViewModel.DocumentDisplayName.Trim());

                    documentViewModel.DisplayName = uniqueGraphicsModelName;
                    documentViewModel.DocumentName = uniqueGraphicsModelName;
                }

                documentViewModel.IsDocumentNameEditing = false;

                if (unsetMouseHook) {
                    TextBoxUtilities.UnsetMouseHook(currentTabItemNameTextBox);
                }
            }
        }

        /// <summary>
        /// Ends editing without touching DocumentName or DisplayName, and releases the mouse hook
        /// of the focused text box.
        /// </summary>
        internal void CancelDocumentTabItemNameEditing() {
            if (GetDocumentViewModelInNameEditActiveState() is { } documentViewModel) {
                var currentTabItemNameTextBox = TextBoxUtilities.GetFocusedTextBox();
                documentViewModel.IsDocumentNameEditing = false;
                TextBoxUtilities.UnsetMouseHook(currentTabItemNameTextBox);
            }
        }

        /// <summary>
        /// Keyed by DocumentName; ToDictionary throws on duplicate keys, which
        /// GetAvailableNewDocumentName prevents for names it assigns.
        /// </summary>
        internal Dictionary<string, GraphicsModel> GetAllGraphicsModels() {
            return Items.Cast<DocumentViewModel>().ToDictionary(item => item.DocumentName,
                item => item.InteractiveCanvas.GraphicsModel);
        }

        public void OnKeyDown(KeyEventArgs e) {
            // Only key presses that come from a text box, such as the tab name editor, are
            // handled.
            if(e.OriginalSource is not TextBox) {
                return;
            }

            switch (e.Key) {
                case Key.Enter:
                    SaveDocumentTabItemName();
                    break;
                case Key.Escape:
                    CancelDocumentTabItemNameEditing();
                    break;
            }
        }

        public void OnItemsSelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Switching to another document tab commits any rename in progress.
            if (e.AddedItems.Count > 0 && e.AddedItems[0] is DocumentViewModel) {
                SaveDocumentTabItemName();
            }
        }

        /// <summary>
        /// Picks the first item whose DisplayName matches. Activation is marshalled to the UI
        /// thread, but the user view is selected right away on the calling thread. If no name
        /// matches, nothing happens.
        /// </summary>
        public void Handle(SelectDocumentAndUserViewMessage message) {
            IScreen document = Items.FirstOrDefault(item => item.DisplayName == message.DocumentName);

            if (document is DocumentViewModel documentViewModel) {
                Execute.OnUIThread(() => ActivateItem(documentViewModel));

                if (documentViewModel is Document3DViewModel viewModel) {
                    viewModel.SelectUserView(message.UserViewName);
                }
            }
        }

        /// <summary>
        /// Same lookup as the user-view handler, but selects a CAD view in a 3D document.
        /// </summary>
        public void Handle(SelectDocumentAndCADViewMessage message) {
            IScreen document = Items.FirstOrDefault(item => item.DisplayName == message.DocumentName);

            if (document is DocumentViewModel documentViewModel) {
                Execute.OnUIThread(() => ActivateItem(documentViewModel));

                if (documentViewModel is Document3DViewModel viewModel) {
                    viewModel.SelectCADView(message.CADViewName);
                }
            }
        }

        public void StartDocumentNameEdit(DocumentViewModel documentViewModel) {
            // Any rename in progress on another document is committed first, which keeps the
            // editing state on a single document.
            SaveDocumentTabItemName();

            if (documentViewModel.Equals(ActiveItem)) {
                documentViewModel.IsDocumentNameEditing = true;
            }
            else {
                // Read before ActivateItem, so the choice between deferring and starting now uses
                // the state from before activation.
                bool isInitialized = documentViewModel.IsInitialized;

                if (!isInitialized) {
                    // Subscribed before activation, so a ViewLoaded raised during ActivateItem
                    // still starts the rename.
                    documentViewModel.ViewLoaded += DocumentViewModelViewLoaded;
                }

                ActivateItem(documentViewModel);

                if (isInitialized) {
                    ActivateDocumentAndStartNameEdit(documentViewModel);
                }
            }
        }

        /// <summary>
        /// Does nothing when there are no documents.
        /// </summary>
        public void ActivateLastItem() {
            if (Items is not null && Items.Count > 0) {
                ActivateItem(Items[Items.Count - 1]);
            }
        }

        /// <summary>
        /// Any rename in progress is cancelled on every deactivation, whether or not the item
        /// closes.
        /// </summary>
        public override void DeactivateItem(IScreen item, bool close) {
            base.DeactivateItem(item, close);
            CancelDocumentTabItemNameEditing();

            if (close) {
                try {
                    NotifyOfPropertyChange(() => AreWorkspaceTabsVisible);
                    if (item is DocumentViewModel documentViewModel) {
                        documentViewModel.Dispose();
                    }

                    // When a single document remains, its toolbars are refreshed on the UI thread,
                    // since tabs are no longer shown.
                    if (Items.Count == 1) {
                        Execute.OnUIThread(() => {
                            (ActiveItem as DocumentViewModel)?.UpdateDocumentToolBars();
                            (ActiveItem as DocumentViewModel)?.UpdateOnlyGraphicsToolBar(false);
                        });
                    }
                }
                finally {
                    // Runs even if Dispose throws. When the last document closes outside a reload,
                    // the main view model is closed through the dispatcher; if mainViewModel is
                    // null, the condition holds but Close is not called.
                    if (Items.Count == 0) {
                        if (mainViewModel?.IsReloadingDocument != true) {
                            Application.Current.Dispatcher.Invoke(() => mainViewModel?.Close());
                        }
                    }
                }
            }
        }

        public void InitializeDocumentViewModels(ISlaveToMasterCommunication pipeChannel,
                                                 ICustomMainWindowManager windowManager,
                                                 IEventAggregator events,
                                                 string filePath,
                                                 bool expandTree,
                                                 Dictionary<string, GraphicsModel> graphicsModelsByName,
                                                 MainViewModel mainViewModel) {
            // Subscription and the mainViewModel field are set before AddDocuments, because each
            // document constructor receives that field.
            events.Subscribe(this);
            this.mainViewModel = mainViewModel;

            // Uses the shared visualization options from VisualizationUtilities.
            AddDocuments(pipeChannel,
                         windowManager,
                         events,
                         filePath,
                         expandTree,
                         graphicsModelsByName,
                         VisualizationUtilities.Visualization2DOptions,
                         VisualizationUtilities.Visualization3DOptions);
        }

        /// <summary>
        /// For each entry, the view control and view model are created on the UI thread, using the
        /// options that match the model's type. A 2D model gets the aggregator only if it has none.
        /// The document is then uniquely named, has its graphics initialized, is optionally marked
        /// as added, and is appended to Items. Names are checked against documents added earlier in
        /// the same loop.
        /// </summary>
        public void AddDocuments(ISlaveToMasterCommunication pipeChannel,
                                 ICustomMainWindowManager windowManager,
                                 IEventAggregator events,
                                 string filePath,
                                 bool expandTree,
                                 Dictionary<string, GraphicsModel> graphicsModelsByName,
                                 Visualization2DOptions visualization2DOptions,
                                 Visualization3DOptions visualization3DOptions,
                                 bool setDocumentStateToAdded = false
                                 ) {

            foreach (var graphicsModelByName in graphicsModelsByName) {
                var document = TaskUtilities.ExecuteOnUIThread<DocumentViewModel>(() => {
                    graphicsModelByName.Value.CreateViewControl(graphicsModelByName.Value.Type == DocumentType.Document3D ? visualization3DOptions : visualization2DOptions);
                    if (graphicsModelByName.Value.Type == DocumentType.Document3D) {
                        return new Document3DViewModel(pipeChannel,
                                                       windowManager,
                                                       events,
                                                       filePath,
                                                       expandTree,
                                                       new Interactive3DCanvas((Graphics3DModel)graphicsModelByName.Value),
                                                       visualization3DOptions,
                                                       mainViewModel);
                    }
                    else {
                        graphicsModelByName.Value.Events ??= events;
                        return new Document2DViewModel(pipeChannel,
                                                       windowManager,
                                                       events,
                                                       filePath,
                                                       new Interactive2DCanvas((Graphics2DModel)graphicsModelByName.Value),
                                                       visualization2DOptions,
                                                       mainViewModel);
                    }
                });

                if (document is not null) {
                    // The dictionary key is only a base name; it gets a numbered suffix if another
                    // tab already uses it.
                    string newDocumentName = GetAvailableNewDocumentName(graphicsModelByName.Key);
                    document.DisplayName = newDocumentName;
                    document.DocumentName = newDocumentName;

                    document.InitializeGraphics();

                    if (setDocumentStateToAdded) {
                        document.MarkAsAdded();
                    }

                    Items.Add(document);
                    NotifyOfPropertyChange(() => AreWorkspaceTabsVisible);
                }
            }
        }

        /// <summary>
        /// Appends " (n)" with the smallest n from 1 upward that is free. For example, "Sheet" with
        /// "Sheet" and "Sheet (1)" present gives "Sheet (2)". The comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        public string GetAvailableNewDocumentName(string documentName) {
            var sufix = 0;
            string newDocumentName = documentName;
            List<DocumentViewModel> documents = Items.Cast<DocumentViewModel>().ToList();

            while (documents.Any(d => d.DocumentName.Equals(newDocumentName))) {
                sufix++;
                newDocumentName = $"{documentName} ({sufix})";
            }

            return newDocumentName;
        }

        public void UpdateFilePath(string filePath) {
            // The conductor's title becomes the file name, while each document keeps the full
            // path.
            DisplayName = ZlpPathHelper.GetFileNameFromFilePath(filePath);
            foreach (DocumentViewModel documentViewModel in Items.Cast<DocumentViewModel>()) {
                documentViewModel.FilePath = filePath;
            }
        }
    }
}
