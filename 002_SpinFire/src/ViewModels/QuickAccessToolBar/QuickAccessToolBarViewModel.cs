/*
 * Drives a quick access toolbar. A fixed catalogue of default actions is filtered and ordered by
 * the user's stored settings into the available items, and a subset of those is shown as visible
 * items. SetupSettings loads or seeds the stored settings, and ApplySettings must follow it to
 * rebuild both lists and the button states; the constructor and every reload call them in that
 * order. Document, license and language messages from the event aggregator update each item's
 * enable state, and clicks publish QuickAccessToolBarPanelMessage back through the same
 * aggregator. Toggling an item from the context menu edits the lists in place and writes them back
 * to application settings.
 */
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.Commands;
using SpinFire.IO;
using SpinFire.IO.Models.QuickAccessToolBar;
using SpinFire.Messages;
using SpinFire.Models.QuickAccessToolBar;
using SpinFire.Workspace.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SpinFire.ViewModels.QuickAccessToolBar
{
    /// <summary>
    /// Subscribed to the aggregator in the constructor, so it also receives the
    /// QuickAccessToolBarPanelMessage instances it publishes itself; Handle ignores every such
    /// message except SettingsUpdated.
    /// </summary>
    public class QuickAccessToolBarViewModel : PropertyChangedBase, IHandle<LicenseStatusChangedMessage>,
        IHandle<SelectedDocumentMessage>, IHandle<OpenedFileMessage>, IHandle<ClosedActiveDocumentMessage>,
        IHandle<ActivatedDocumentMessage>, IHandle<QuickAccessToolBarPanelMessage>, IHandle<UpdateLanguageMessage>
    {
        private readonly IEventAggregator _events;
        private readonly IWindowManager _windowManager;
        /// <summary>
        /// View models built from the catalogue, in the order of the stored settings' available
        /// list, with at most one entry per Id. Enable state is recomputed over this whole list,
        /// not only over the visible items.
        /// </summary>
        private readonly List<QuickAccessToolBarItemViewModel> _availableItems;
        /// <summary>
        /// Built once per instance, so InitializeViewModel's writes to IsVisible on these items
        /// affect no other toolbar instance.
        /// </summary>
        private readonly List<QuickAccessToolBarItem> _defaultToolBarActions;
        private BindableCollection<QuickAccessToolBarItemViewModel> _visibleItems;
        /// <summary>
        /// Persisted form of the toolbar, read from and written to the QuickAccessToolBar string in
        /// Settings.Default.
        /// </summary>
        private QuickAccessToolBarSettings _toolBarSettings;
        /// <summary>
        /// True while any document is open, whether 2D or 3D; IsItemEnabled uses it for items
        /// flagged as needing a 2D document.
        /// </summary>
        private bool _hasDocument;
        private bool _has3DDocument;
        private ApplicationProperties.ScreenMode _currentScreenMode;
        /// <summary>
        /// Backing delegate for StaticPropertyChanged, which is how the static IsLicensed property
        /// tells bindings to re-read it.
        /// </summary>
        private static PropertyChangedEventHandler staticPropertyChanged;
        private static void NotifyOfStaticPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property)
        {
            // The sender is null because the property is static; the args are built from the
            // property expression.
            staticPropertyChanged?.Invoke(null, property.ToPropertyChangedEventArgs());
        }

        public static event PropertyChangedEventHandler StaticPropertyChanged
        {
            // Compare-and-swap loop: if another thread replaced the delegate between the read and
            // the swap, CompareExchange returns the newer value and the combine is retried on it,
            // so concurrent subscriptions are not lost.
            add
            {
                PropertyChangedEventHandler updated;
                PropertyChangedEventHandler current = staticPropertyChanged;
                PropertyChangedEventHandler expected;

                do
                {
                    expected = current;
                    updated = (PropertyChangedEventHandler)Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref staticPropertyChanged, updated, expected);
                }
                while ((object)current != expected);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that was never
            // added leaves the delegate unchanged.
            remove
            {
                PropertyChangedEventHandler updated;
                PropertyChangedEventHandler current = staticPropertyChanged;
                PropertyChangedEventHandler expected;

                do
                {
                    expected = current;
                    updated = (PropertyChangedEventHandler)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref staticPropertyChanged, updated, expected);
                }
                while ((object)current != expected);
            }
        }

        public bool HasActiveDocument
        {
            get => _hasDocument;
            // There is no equality check, so every assignment raises notifications and recomputes
            // all button states. IsLicensedHasActiveDocument depends on this value, so it is
            // notified too.
            set
            {
                _hasDocument = value;
                NotifyOfPropertyChange(() => HasActiveDocument);
                NotifyOfPropertyChange(() => IsLicensedHasActiveDocument);
                UpdateButtonState();
            }
        } 

        public bool HasActive3DDocument
        {
            get => _has3DDocument;
            // IsLicensedHasActiveDocument does not depend on the 3D flag, so only this property is
            // notified before the button states are recomputed.
            set
            {
                _has3DDocument = value;
                NotifyOfPropertyChange(() => HasActive3DDocument);
                UpdateButtonState();
            }
        } 

        public bool IsLicensedHasActiveDocument => HasActiveDocument && IsLicensed;

        /// <summary>
        /// Read from the product state on every access. Bindings only see a change when a
        /// LicenseStatusChangedMessage raises the static notification.
        /// </summary>
        public static bool IsLicensed => SpinFire.License.ProductState.IsLicensed;

        public BindableCollection<QuickAccessToolBarItemViewModel> VisibleItems
        {
            get => _visibleItems;
            private set
            {
                if (_visibleItems == value)
                {
                    return;
                }

                _visibleItems = value;
                NotifyOfPropertyChange(() => VisibleItems);
            }
        }

        public ApplicationProperties.ScreenMode CurrentScreenMode
        {
            get => _currentScreenMode;
            set
            {
                // IsNormalScreen is derived from this value, so it is notified together with the
                // mode; the early return suppresses both notifications when the mode is unchanged.
                if (_currentScreenMode == value)
                {
                    return;
                }

                _currentScreenMode = value;
                NotifyOfPropertyChange(() => IsNormalScreen);
                NotifyOfPropertyChange(() => CurrentScreenMode);
            }
        }

        public bool IsNormalScreen => CurrentScreenMode == ApplicationProperties.ScreenMode.Normal;

        public IEnumerable<QuickAccessToolBarItemViewModel> AvailableItems => _availableItems;

        public UndoRedoViewModel UndoRedoViewModel { get; }

        /// <summary>
        /// Marks the item visible even when it is already shown. New items are appended, so the
        /// toolbar shows them last; Refresh raises a reset so the bound view redraws.
        /// </summary>
        private void AddVisibleItem(QuickAccessToolBarItemViewModel item)
        {
            if (item == null)
            {
                return;
            }

            item.IsVisible = true;

            if (VisibleItems.Contains(item)) 
            {
                return;
            }

            VisibleItems.Add(item);
            VisibleItems.Refresh();
        }

        /// <summary>
        /// Replaces the in-memory settings with the stored string. A string that fails to parse
        /// yields empty settings, which are then seeded from the catalogue. Stored settings that
        /// already list available items are kept as they are.
        /// </summary>
        private void SetupSettings()
        {
            try
            {
                _toolBarSettings = new QuickAccessToolBarSettings(Settings.Default.QuickAccessToolBar);
            }
            catch (Exception)
            {
                _toolBarSettings = new QuickAccessToolBarSettings();
            }

            if (_toolBarSettings.AvailableItems.Count != 0)
            {
                return;
            }

            // Seeding puts every catalogue entry in both the available and the visible list,
            // copying each entry's IsVisible flag into the available model.
            foreach (var toolBarItem in _defaultToolBarActions)
            {
                var itemModel = new QuickAccessToolBarItemModel
                {
                    Id = toolBarItem.Id,
                    IsVisible = toolBarItem.IsVisible
                };

                if (!_toolBarSettings.AvailableItems.Contains(itemModel))
                {
                    _toolBarSettings.AvailableItems.Add(itemModel);
                }

                if (!_toolBarSettings.VisibleItems.Contains(itemModel))
                {
                    _toolBarSettings.VisibleItems.Add(itemModel);
                }
            }
        }

        /// <summary>
        /// When both flags are set, the 2D check wins and any open document is enough. For example,
        /// QAT_SaveFile sets both and is enabled once _hasDocument is true. QAT_NewDocument needs
        /// only 3D, so it waits for _has3DDocument. Items with neither flag are always enabled
        /// here.
        /// </summary>
        private bool IsItemEnabled(QuickAccessToolBarItemViewModel item)
        {
            if (item.Requires3DDocument || item.Requires2DDocument)
            {
                if (item.Requires2DDocument)
                    return _hasDocument;
                if (item.Requires3DDocument)
                    return _has3DDocument;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds both persisted lists from the live view models: visible items in their
        /// on-screen order, and available items with their current IsVisible flag. Then it
        /// serializes the lists with ToString and saves. Any exception is swallowed, so the toolbar
        /// keeps working from its in-memory state.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                _toolBarSettings.VisibleItems.Clear();
                _toolBarSettings.AvailableItems.Clear();

                foreach (var item in VisibleItems)
                {
                    _toolBarSettings.VisibleItems.Add(new QuickAccessToolBarItemModel { Id = item.Id, IsVisible = true });
                }

                foreach (var item in _availableItems)
                {
                    _toolBarSettings.AvailableItems.Add(new QuickAccessToolBarItemModel { Id = item.Id, IsVisible = item.IsVisible });
                }

                Settings.Default.QuickAccessToolBar = _toolBarSettings.ToString();
                Settings.Default.Save();
            }
            catch
            {
                // ignored.
            }
        }

        /// <summary>
        /// Clears the visible flag even when the item is not shown, and so mirrors AddVisibleItem.
        /// </summary>
        private void RemoveVisibleItem(QuickAccessToolBarItemViewModel item)
        {
            if (item == null)
            {
                return;
            }

            item.IsVisible = false;

            if (!VisibleItems.Contains(item)) 
            {
                return;
            }

            VisibleItems.Remove(item);
            VisibleItems.Refresh();
        }

        /// <summary>
        /// ToDictionary throws if two catalogue entries share an Id, so catalogue Ids must be
        /// unique. Stored Ids with no catalogue entry are skipped, and each match takes its stored
        /// IsVisible flag before it is wrapped as a view model.
        /// </summary>
        private void InitializeViewModel()
        {
            var itemsDictionary = _defaultToolBarActions.ToDictionary(a => a.Id, a => a);
            _availableItems.Clear();

            foreach (var itemModel in _toolBarSettings.AvailableItems)
            {
                if (!itemsDictionary.TryGetValue(itemModel.Id, out var foundItem))
                {
                    continue;
                }

                foundItem.IsVisible = itemModel.IsVisible;
                AddAvailableItem(foundItem);
            }
        }

        /// <summary>
        /// Stored visible Ids are resolved against the available items, not the catalogue, so an Id
        /// that is only in the visible list never shows. The settings order becomes the toolbar
        /// order.
        /// </summary>
        private void UpdateVisibleItems()
        {
            VisibleItems.Clear();

            foreach (var itemModel in _toolBarSettings.VisibleItems)
            {
                var foundAvailableItem = _availableItems.FirstOrDefault(a => a.Id == itemModel.Id);
                if (foundAvailableItem == null)
                {
                    continue;
                }

                VisibleItems.Add(foundAvailableItem);
            }
        }

        /// <summary>
        /// Names, ToolTips and Icons are resource keys; ContextMenuOpened looks item names up with
        /// TryFindResource. Each call returns new objects. Items with a dropdown route clicks to
        /// the entry marked IsDefaultAction; see OnItemClicked.
        /// </summary>
        public static List<QuickAccessToolBarItem> GetDefaultToolBarActions()
        {
            return new List<QuickAccessToolBarItem>{
					new QuickAccessToolBarItem
					{
						Id = "QAT_OpenFile",
						Name = "OpenWorkspace",
						InputGestureText = "Ctrl+O",
						Group = "Default",
						UserControlTemplate = QuickAccessToolBarActionType.SplitButton,
						Icon = "OpenDocumentImage",
						ToolTip = "Open",
						MessageType = QuickAccessToolBarPanelMessage.MessageType.OpenFile,
						IsVisible = true,
						DropdownMenuItems =
						[
							new QuickAccessToolBarMenuItemModel
							{
								Id = "QAT_OpenFile", Name = "OpenWorkspace", InputGestureText = "Ctrl+O", IsDefaultAction = true, Icon = "OpenDocumentImage", ToolTip = "Open", MessageType = QuickAccessToolBarPanelMessage.MessageType.OpenFile
							},
							new QuickAccessToolBarMenuItemModel { Id = "QAT_LoadOnlyAssemblyTree", Name = "LoadOnlyAssemblyTree", ToolTip = "LoadOnlyAssemblyTreeToolTip", MessageType = QuickAccessToolBarPanelMessage.MessageType.LoadOnlyAssemblyTree },
							new QuickAccessToolBarMenuItemModel { Id = "QAT_Import", Name = "Import", ToolTip = "Import", MessageType = QuickAccessToolBarPanelMessage.MessageType.ImportDialog, Requires2DDocument = true, Requires3DDocument = true, IsEnabled = false }
						]
					},
					new QuickAccessToolBarItem
					{
						Id = "QAT_NewDocument",
						Name = "NewDocument",
						Group = "Default",
						UserControlTemplate = QuickAccessToolBarActionType.DropDownButton,
						Icon = "NewDocumentImage",
						ToolTip = "New3DDocument",
						Requires3DDocument = true,
						MessageType = QuickAccessToolBarPanelMessage.MessageType.New3DDocument,
						IsVisible = true,
						DropdownMenuItems =
						[
			            	new QuickAccessToolBarMenuItemModel { Id = "QAT_NewDocument", Name = "NewDocument", IsDefaultAction = true, ToolTip = "New3DDocument", MessageType = QuickAccessToolBarPanelMessage.MessageType.New3DDocument },
						]
					},
					new QuickAccessToolBarItem
					{
						Id = "QAT_Undo",
						Name = "Undo",
						Group = "Default",
						Icon = "UndoImage",
						ToolTip = "Undo",
						IsVisible = true,
						UserControlTemplate = QuickAccessToolBarActionType.UndoButton,
						MessageType = QuickAccessToolBarPanelMessage.MessageType.Undo,
						DropdownMenuItems =
						[
							new QuickAccessToolBarMenuItemModel { Id = "Undo_Default", Name = "Undo", InputGestureText = "Ctrl+Z", IsDefaultAction = true, Icon = "UndoImage", MessageType = QuickAccessToolBarPanelMessage.MessageType.Undo }
						]
					},
					new QuickAccessToolBarItem
					{
						Id = "QAT_Redo",
						Name = "Redo",
						Group = "Default",
						Icon = "RedoImage",
						ToolTip = "Redo",
						IsVisible = true,
						UserControlTemplate = QuickAccessToolBarActionType.RedoButton,
						MessageType = QuickAccessToolBarPanelMessage.MessageType.Redo,
						DropdownMenuItems =
						[
							new QuickAccessToolBarMenuItemModel { Id = "Redo_Default", Name = "Redo", InputGestureText = "Ctrl+Y", IsDefaultAction = true, Icon = "RedoImage", MessageType = QuickAccessToolBarPanelMessage.MessageType.Redo }
						]
					},
					new QuickAccessToolBarItem
					{
						Id = "QAT_SaveFile",
						Name = "SaveFile",
						Group = "Default",
						Icon = "SaveDocumentImage",
						ToolTip = "SaveFile",
						IsVisible = true,
						MessageType = QuickAccessToolBarPanelMessage.MessageType.SaveFile,
						Requires2DDocument = true,
						Requires3DDocument = true
					},
					new QuickAccessToolBarItem
					{
						Id = "QAT_Email",
						Name = "EmailDocument",
						Group = "Default",
						Icon = "EmailDocumentImage",
						ToolTip = "EmailDocument",
						IsVisible = true,
						UserControlTemplate = QuickAccessToolBarActionType.Button,
						MessageType = QuickAccessToolBarPanelMessage.MessageType.EmailDocument,
						Requires2DDocument = true,
						Requires3DDocument = true
					},
					new QuickAccessToolBarItem
					{
						Id = "QAT_Print",
						Name = "Print",
						Group = "Default",
						Icon = "PrintDocumentImage",
						ToolTip = "PrintDocument",
						IsVisible = true,
						UserControlTemplate = QuickAccessToolBarActionType.SplitButton,
						Requires2DDocument = true,
						Requires3DDocument = true,
						DropdownMenuItems =
						[
			            	new QuickAccessToolBarMenuItemModel { Id = "Print_Document", Name = "PrintDocument", Icon = "PrintDocumentImage", IsDefaultAction = true, MessageType = QuickAccessToolBarPanelMessage.MessageType.PrintDocument },
							new QuickAccessToolBarMenuItemModel { Id = "Print_Region", Name = "PrintRegion", Icon = "PrintRegionImage", MessageType = QuickAccessToolBarPanelMessage.MessageType.PrintRegion }
						]
					},
					new QuickAccessToolBarItem
					{
						Id = "QAT_Snapshot",
						Name = "Snapshot",
						Group = "Default",
						Requires3DDocument = true,
						Icon = "NewSnapshotImage",
						ToolTip = "Snapshot",
						IsVisible = true,
						MessageType = QuickAccessToolBarPanelMessage.MessageType.NewSnapshot,
						
						DropdownMenuItems =
						[
							new QuickAccessToolBarMenuItemModel { Id = "Snapshot_New", Name = "Snapshot", IsDefaultAction = true, Icon = "NewSnapshotImage", MessageType = QuickAccessToolBarPanelMessage.MessageType.NewSnapshot }
						]
					}
				};
        }

        /// <summary>
        /// Throws on null. Duplicate Ids are dropped, so the first occurrence in the stored list
        /// keeps its position.
        /// </summary>
        private void AddAvailableItem(QuickAccessToolBarItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // avoid duplication.
            if (_availableItems.Any(a => a.Id == item.Id))
            {
                return;
            }

            _availableItems.Add(new QuickAccessToolBarItemViewModel(_events, item));
        }

        /// <summary>
        /// Flips the item between shown and hidden, then persists at once. Ids that match no
        /// available item are ignored without saving.
        /// </summary>
        private void OnAvailableItemClicked(string item)
        {
            var foundItem = _availableItems.FirstOrDefault(a => a.Id == item);

            if (foundItem == null)
            {
                return;
            }

            if (foundItem.IsVisible)
            {
                RemoveVisibleItem(foundItem);
            }
            else
            {
                AddVisibleItem(foundItem);
            }

            SaveSettings();
        }

        /// <summary>
        /// Expects _toolBarSettings to be loaded already: it rebuilds the available items, then the
        /// visible items from them, then recomputes the enable state, and each step relies on the
        /// one before.
        /// </summary>
        public void ApplySettings()
        {
            InitializeViewModel();
            UpdateVisibleItems();
            UpdateButtonState();
        }

        /// <summary>
        /// The menu is rebuilt from scratch each time it opens, so its check marks always start
        /// from the current IsVisible flags. The Id travels in Tag and is used to find the item
        /// again when it is clicked.
        /// </summary>
        public void ContextMenuOpened(object sender, RoutedEventArgs eventArgs)
        {
            if (!(sender is ContextMenu menu))
            {
                return;
            }

            menu.Items.Clear();
            foreach (var item in _availableItems)
            {
                var menuItem = new MenuItem
                {
                    Header = Application.Current.TryFindResource(item.Name),
                    IsCheckable = true,
                    IsChecked = item.IsVisible,
                    Tag = item.Id
                };
                
                menuItem.Click += (_, _) =>
                {
                    if (!(menuItem.Tag is string str))
                    {
                        return;
                    }

                    OnAvailableItemClicked(str);
                    menuItem.IsChecked = !menuItem.IsChecked;
                };

                menu.Items.Add(menuItem);
            }

            // The separator appears only when at least one item entry precedes it.
            if (_availableItems.Any())
            {
                menu.Items.Add(new Separator());
            }

            // FindResource, unlike the TryFindResource used for item headers, throws when a key is
            // missing, so these two keys must exist in application resources.
            menu.Items.Add(new MenuItem
            {
                Header = Application.Current.FindResource("MoreCommands"),
                Command = new RelayCommand(ShowMoreCommands),
                HeaderTemplate = Application.Current.FindResource("MenuItemHeaderDialogTemplate") as DataTemplate
            });
        }

        /// <summary>
        /// Disabled items do nothing. Where the item has a dropdown with a default entry, that
        /// entry's message type is sent instead of the item's own; for QAT_OpenFile, for example,
        /// the click sends the OpenFile message of its default entry.
        /// </summary>
        public void OnItemClicked(QuickAccessToolBarItemViewModel item)
        {
            if (item == null || !item.IsEnabled)
            {
                return;
            }

            if (item.HasDropdownMenu && item.DefaultMenuItemModel != null)
            {
                var defaultAction = item.DefaultMenuItemModel;
                _events.PublishOnUIThread(new QuickAccessToolBarPanelMessage(defaultAction.MessageType));
                return;
            }

            _events.PublishOnUIThread(new QuickAccessToolBarPanelMessage(item.MessageType));
        }

        /// <summary>
        /// IsLicensed is static, so it needs the static notification; the instance property built
        /// on it is notified separately before the buttons are recomputed.
        /// </summary>
        public void Handle(LicenseStatusChangedMessage message)
        {
            NotifyOfStaticPropertyChanged(() => IsLicensed);
            NotifyOfPropertyChange(() => IsLicensedHasActiveDocument);
            UpdateButtonState();
        }

        public void Handle(SelectedDocumentMessage message)
        {
            HasActiveDocument = message.IsLoaded;
        }

        public void Handle(OpenedFileMessage message)
        {
            HasActiveDocument = true;
        }

        /// <summary>
        /// Both setters run UpdateButtonState, so the states are recomputed twice here. Undo/redo
        /// is told its selection changed because the active document is gone.
        /// </summary>
        public void Handle(ClosedActiveDocumentMessage message)
        {
            HasActiveDocument = false;
            HasActive3DDocument = false;
            UndoRedoViewModel.NotifyOfSelectedItemChanged();
        }

        /// <summary>
        /// The 3D flag is changed only when the message asks for it, so activations that leave that
        /// flag unset keep the previous 3D state. A null message skips the update but still
        /// refreshes undo/redo.
        /// </summary>
        public void Handle(ActivatedDocumentMessage message)
        {
            if (message?.Update3DStatus == true)
            {
                HasActive3DDocument = message.Is3DDocument;
            }

            UndoRedoViewModel.NotifyOfSelectedItemChanged();
        }

        /// <summary>
        /// Reloads the stored settings and rebuilds the toolbar only for SettingsUpdated; this
        /// instance's own click messages land here too and are ignored.
        /// </summary>
        public void Handle(QuickAccessToolBarPanelMessage message)
        {
            if (message.Type != QuickAccessToolBarPanelMessage.MessageType.SettingsUpdated)
            {
                return;
            }

            SetupSettings();
            ApplySettings();
        }

        /// <summary>
        /// The items hold language keys; a reset makes the toolbar look their texts up again.
        /// </summary>
        public void Handle(UpdateLanguageMessage message)
        {
            VisibleItems.Refresh();
        }

        /// <summary>
        /// Without a license, every item is disabled regardless of documents. Sub-items are updated
        /// only under enabled parents and use the document rule alone, so under a disabled parent
        /// they keep their last state.
        /// </summary>
        public void UpdateButtonState()
        {
            var isLicensed = IsLicensed;

            foreach (var item in _availableItems)
            {
                item.IsEnabled = isLicensed && IsItemEnabled(item);

                if (!item.IsEnabled)
                {
                    continue;
                }

                foreach (var subItem in item.DropDownMenuItems)
                {
                    subItem.IsEnabled = IsItemEnabled(subItem);
                }
            }
        }

        /// <summary>
        /// The dialog gets the current settings object. On any result other than true nothing
        /// changes; on true the settings are reloaded from Settings.Default, so only what stored
        /// settings then hold takes effect.
        /// </summary>
        public void ShowMoreCommands()
        {
            var quickAccessCustomDialog = new QuickAccessToolBarCustomizationViewModel(_events, _toolBarSettings);

            var result = _windowManager.ShowDialog(quickAccessCustomDialog);
            if (!result.GetValueOrDefault())
            {
                return;
            }
            
            SetupSettings();
            ApplySettings();
        }

        /// <summary>
        /// The undo/redo view model keeps its own copy of the mode, so both must be set together.
        /// </summary>
        public void UpdateScreenMode(ApplicationProperties.ScreenMode mode)
        {
            CurrentScreenMode = mode;
            UndoRedoViewModel.ScreenMode = mode;
        }

        /// <summary>
        /// Both document flags start false, so items needing a document begin disabled until a
        /// document message arrives.
        /// </summary>
        public QuickAccessToolBarViewModel(ICustomMainWindowManager windowManager ,IEventAggregator events, WorkspaceViewModel workspaceViewModel = null)
        {
            _windowManager = windowManager;

            _events = events;
            _events.Subscribe(this);

            _defaultToolBarActions = GetDefaultToolBarActions();
            _availableItems = new List<QuickAccessToolBarItemViewModel>();
            _visibleItems = new BindableCollection<QuickAccessToolBarItemViewModel>();
            _toolBarSettings = new QuickAccessToolBarSettings();
            UndoRedoViewModel = new UndoRedoViewModel(this._events, workspaceViewModel);
            
            // Must run after the collections and catalogue are created, since SetupSettings and
            // ApplySettings read and fill them.
            SetupSettings();
            ApplySettings();
        }  
    }
}
