/*
 * Drives a WPF template editor window: it keeps one page view model as the open document, shows it
 * on a canvas, and lets toolbox prototypes be dragged onto page sections. Pending changes are
 * found by comparing the page's current hash with the one recorded at the last load or save. New,
 * Open, Save and Close all run through the same confirmation and hash-reset steps. Update messages
 * from the event aggregator resize the page, refresh elements and the property grid, and recompute
 * the window title. The docking layout is captured as a default when the view loads, restored from
 * a file in local application data, and written back on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AvalonDock.Layout;
using Caliburn.Micro;
using SpinFire.Common.Attributes;
using SpinFire.Common.Managers;
using SpinFire.Common.Models;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls;
using SpinFire.Controls.DragDropFramework;
using SpinFire.Controls.ExtendedAvalonDock;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.Utilities;
using SpinFire.Core.Diagnostics;
using SpinFire.Messages;
using SpinFire.ViewModels.TemplatesEditor;
using SpinFire.Views;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.ViewModels
{
    [LocalizedDisplayName("TemplateEditor")]
    public class TemplatesEditorViewModel : Screen,
        IHandle<TemplatesEditorUpdatePageMessage>,
        IHandle<TemplatesEditorUpdatePropertyObjectMessage>,
        IHandle<TemplatesEditorUpdateDisplayNameMessage>,
        IHandle<TemplatesEditorDeleteMessage>
    {
        /// <summary>
        /// Used for the font dialog shown by FontDialogShow.
        /// </summary>
        private readonly IWindowManager _windowManager;
        /// <summary>
        /// Receives the four handled message types once the constructor subscribes, and carries the
        /// messages this class publishes.
        /// </summary>
        private IEventAggregator _events;
        /// <summary>
        /// Set only in OnViewLoaded, so any code that touches the canvas, the selection or the zoom
        /// needs the view to be loaded first.
        /// </summary>
        private Controls.TemplateItem.TemplateGrid _canvasPage;
        private PageViewModel _pageViewModel;
        private object _propertyObject;
        private Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid _propertyGrid;
        private string _pathToSave;
        /// <summary>
        /// Baseline hash of the page, recorded by Initialize and after each successful save;
        /// HasPendingChanges compares against it.
        /// </summary>
        private int _hashOfDocument;
        private Controls.Zoombox.ZoomBox _zoombox;
        /// <summary>
        /// Re-entrancy guard for SetDisplayName, also held by Open while a file loads so the title
        /// is computed only once the new page is ready.
        /// </summary>
        private bool _isSettingDisplayName;

        /// <summary>
        /// One layout file shared by every editor instance. SaveLayoutSettings writes it,
        /// ResetLayout overwrites it, and OnViewLoaded reads it.
        /// </summary>
        private static readonly string _templatesEditorLayoutFile =
            ZetaLongPaths.ZlpPathHelper.Combine(ApplicationProperties.LocalApplicationDataPath, "TemplatesEditorLayout.xml");

        /// <summary>
        /// Docking layout serialized from the view as first loaded, before any saved layout is
        /// applied; ResetLayout and failed loads fall back to it.
        /// </summary>
        private string _defaultLayoutSettings;
        /// <summary>
        /// Initial state of each anchorable, keyed by ContentId, handed to every
        /// LayoutAnchorableManager that SubscribeAllAnchorableManagersErros builds.
        /// </summary>
        private Dictionary<string, LayoutContentInitialInfo> _initialLayoutInfo;
        private Dictionary<string, LayoutAnchorableManager> _anchorableManagers;

        /// <summary>
        /// Toolbox prototypes; OnToolBoxMouseMove drags them and OnDrop clones their models, so the
        /// prototypes themselves are never placed on the page.
        /// </summary>
        private readonly List<BaseElementViewModel> _elements;
        public List<BaseElementViewModel> Elements
        {
            get { return _elements; }
        }

        /// <summary>
        /// False when no page exists; otherwise true whenever the page's hash differs from the
        /// baseline taken at the last load or save.
        /// </summary>
        public bool HasPendingChanges
        {
            get
            {
                return _pageViewModel != null && !(_hashOfDocument == _pageViewModel.GetHashCode());
            }
        }

        public object PropertyObject
        {
            get
            {
                return _propertyObject;
            }
            set
            {
                _propertyObject = value;
                NotifyOfPropertyChange(() => PropertyObject);
            }
        }

        public bool HasDocument
        {
            get
            {
                return _pageViewModel != null;
            }
        }

        /// <summary>
        /// The setter refreshes the title with force set, so no asterisk shows; a null or blank
        /// path gives the plain editor title.
        /// </summary>
        public string PathToSave
        {
            get
            {
                return _pathToSave;
            }
            set
            {
                _pathToSave = value;
                SetDisplayName(true);
            }
        }

        /// <summary>
        /// Subscribing here routes all four IHandle messages to this instance for as long as the
        /// aggregator holds the subscription.
        /// </summary>
        public TemplatesEditorViewModel(IEventAggregator events, IWindowManager windowManager)
        {
            _events = events;
            _events.Subscribe(this);
            _windowManager = windowManager;

            // The Label prototype's text comes from the "Label" resource and falls back to the
            // literal "Label" when that resource is missing.
            _elements = new List<BaseElementViewModel>
            {
                new LabelViewModel(null, new LabelModel { StaticText = (Application.Current.TryFindResource("Label") as string) ?? "Label" }),
                new ImageViewModel(null, new ImageModel()),
                new CADViewModel(null, new CADModel()),
                new TableViewModel(null, new TableModel()),
            };
        }

        /// <summary>
        /// Returns a new FontModel built from the dialog's selections when the dialog returns true;
        /// a false or null result returns the model it was given.
        /// </summary>
        private FontModel FontDialogShow(FontModel model)
        {
            var viewModel = new FontDialogViewModel(model, null, null, false, false);
            if (_windowManager.ShowDialog(viewModel).GetValueOrDefault())
            {
                return new FontModel(
                    new SpinFire.IO.Data.Markups.FontData()
                    {
                        Stretch = viewModel.SelectedFamilyTypeface.Stretch,
                        Style = viewModel.SelectedFamilyTypeface.Style,
                        Weight = viewModel.SelectedFamilyTypeface.Weight,
                        IsStrikethrough = viewModel.IsStrikethrough,
                        IsUnderline = viewModel.IsUnderLine,
                        Name = viewModel.SelectedFontFamily.ToString(),
                        Size = viewModel.SelectedFontSize
                    }
                    );
            }

            return model;
        }

        /// <summary>
        /// Displays message asking for confirmation of closing of open template.
        /// </summary>
        /// <returns>True if it should continue, false if not, null if it should stay here</returns>
        private bool? DisplayChangesMessage()
        {
            // The prompt names the file when a path exists, and uses a generic confirmation for a
            // template that has never been saved.
            switch (MessageBox.Show(string.IsNullOrWhiteSpace(_pathToSave) ? Application.Current.TryFindResource("SaveChangesConfirmation").ToString() : string.Format(Application.Current.TryFindResource("CloseDocumentText").ToString(), _pathToSave), Application.Current.TryFindResource("SaveTemplate").ToString(), MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes:
                    // Yes passes Save's result straight through, so a cancelled Save As gives null
                    // and keeps the caller where it is.
                    return Save();
                case MessageBoxResult.No:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Callers assign _pageViewModel before calling, because the baseline hash at the end is
        /// taken from that field rather than from the parameter.
        /// </summary>
        private void Initialize(PageViewModel viewModel)
        {
            var canvasPage = Common.Utilities.TemplatesEditorUtilities.GetMainGrid();
            canvasPage.AllowDrop = true;
            // The model is parsed into a fresh main grid, and that grid is wrapped in a styled
            // Border whose DataContext is the page.
            viewModel.ParseModel(canvasPage);

            var container = new ContentControl();

            var border = new Border()
            {
                Style = (Style)Application.Current.FindResource("PageTemplateBorderStyle"),
                Child = canvasPage,
                DataContext = viewModel
            };
            container.Content = border;

            // Before the view loads, _canvasPage is null, so the container is built but never
            // attached; the page still becomes the property object and the hash baseline.
            if (_canvasPage != null)
            {
                // The canvas only ever holds this one container, and UpdateDocumentPage then sizes
                // it to the page.
                _canvasPage.Children.Clear();
                _canvasPage.Children.Add(container);
                UpdateDocumentPage();
            }

            PropertyObject = viewModel;
            NotifyOfPropertyChange(() => HasDocument);
            // Setting the baseline last makes a freshly created or loaded page count as unchanged.
            _hashOfDocument = _pageViewModel.GetHashCode();
        }

        /// <summary>
        /// Walks the visual content depth-first: a ContentControl goes into its content, a Border
        /// into its child, and a Panel into each of its children.
        /// </summary>
        private void UpdateCanvasPage(UIElement element)
        {
            var control = element as ContentControl;
            if (control != null)
            {
                var inner = control.Content as UIElement;
                if (inner != null)
                {
                    UpdateCanvasPage(inner);
                    return;
                }
            }

            var border = element as Border;
            if (border != null)
            {
                UpdateCanvasPage(border.Child);
                return;
            }

            var panel = element as Panel;
            if (panel != null)
            {
                foreach (UIElement canvasElement in panel.Children)
                {
                    UpdateCanvasPage(canvasElement);
                }
                return;
            }

            // A leaf element, or a ContentControl whose content is not a UIElement, gets Update
            // called only if its DataContext is a BaseElementViewModel.
            var item = element as FrameworkElement;
            if (item != null)
            {
                var baseElement = item.DataContext as BaseElementViewModel;
                if (baseElement != null)
                {
                    baseElement.Update();
                }
            }
        }

        private void UpdateDocumentPage()
        {
            if (_canvasPage.Children != null)
            {
                // Each child is cast to ContentControl, which holds because Initialize places only
                // a ContentControl on the canvas.
                foreach (ContentControl child in _canvasPage.Children)
                {
                    child.Width = _pageViewModel.PageModel.PageSize.Width;
                    child.Height = _pageViewModel.PageModel.PageSize.Height;
                }
            }
        }

        /// <summary>
        /// force leaves out the asterisk. Example: with a path ending in "Report" plus an
        /// extension, and pending changes, the title is "*Report - " followed by the
        /// TemplatesEditor resource text.
        /// </summary>
        private void SetDisplayName(bool force = false)
        {
            // With no path, the plain title is set even when the guard flag is up.
            if (string.IsNullOrWhiteSpace(_pathToSave))
            {
                DisplayName = Application.Current.TryFindResource("TemplatesEditor").ToString();
                return;
            }

            if (_isSettingDisplayName)
            {
                return;
            }

            _isSettingDisplayName = true;
            DisplayName = string.Format("{0}{1} - {2}", !force && HasPendingChanges ? "*" : string.Empty, ZetaLongPaths.ZlpPathHelper.GetFileNameWithoutExtension(_pathToSave), Application.Current.TryFindResource("TemplatesEditor").ToString());
            _isSettingDisplayName = false;
        }

        /// <summary>
        /// The parameter is unused; the method refreshes the title of every current anchorable
        /// manager.
        /// </summary>
        private void _windowManager_SelectAnchorableManagerTitleUpdate(TemplatesEditorView newValue)
        {
            _anchorableManagers.Apply(item => item.Value?.UpdateAnchorableTitle());
        }

        /// <summary>
        /// Writes the current docking layout to the shared file. Any failure is only sent to
        /// telemetry, so closing goes on regardless.
        /// </summary>
        private void SaveLayoutSettings()
        {
            TemplatesEditorView templatesEditorView = GetView() as TemplatesEditorView;
            if (templatesEditorView == null)
            {
                return;
            }

            try
            {
                var layoutSettings = DockingManagerUtilities.GetLayoutSettings(templatesEditorView.DockingManager);
                ZetaLongPaths.ZlpIOHelper.WriteAllText(_templatesEditorLayoutFile, layoutSettings);
            }
            catch (Exception ex)
            {
                TelemetryManager.TrackException(ex);
            }
        }

        /// <summary>
        /// Replaces the saved layout with the default captured in OnViewLoaded, so the reset still
        /// holds if the view is not loaded.
        /// </summary>
        public void ResetLayout()
        {
            ZetaLongPaths.ZlpIOHelper.DeleteFile(_templatesEditorLayoutFile);
            ZetaLongPaths.ZlpIOHelper.WriteAllText(_templatesEditorLayoutFile, _defaultLayoutSettings);

            TemplatesEditorView templatesEditorView = GetView() as TemplatesEditorView;
            if (templatesEditorView == null)
            {
                return;
            }

            // Old managers are hidden and disposed before the layout reloads, and new ones are
            // built from the reloaded layout afterwards.
            UnsubscribeAllAnchorableManagersEvents();
            ErrorData error;
            DockingManagerUtilities.LoadLayoutSettings(templatesEditorView.DockingManager, DockingManagerUtilities.VerifyTemplatesEditorLayoutSettings(ZetaLongPaths.ZlpIOHelper.ReadAllText(_templatesEditorLayoutFile)), false, out error, true);
            UpdateFloatingPosition(templatesEditorView);
            SubscribeAllAnchorableManagersErros();
        }

        /// <summary>
        /// Hides and disposes every manager, then empties the dictionary. It does nothing before
        /// the dictionary exists.
        /// </summary>
        private void UnsubscribeAllAnchorableManagersEvents()
        {
            if (_anchorableManagers == null) return;

            foreach (var anchorableManager in _anchorableManagers.Values)
            {
                anchorableManager.LayoutAnchorable.Hide();
                anchorableManager.Dispose();
            }

            _anchorableManagers.Clear();
        }

        private void SubscribeAllAnchorableManagersErros()
        {
            TemplatesEditorView templatesEditorView = GetView() as TemplatesEditorView;
            if (templatesEditorView == null)
            {
                return;
            }

            // Builds one manager for each anchorable in the layout, keyed by ContentId. ContentIds
            // must be unique because ToDictionary throws on a duplicate key, and an anchorable
            // missing from the initial info gets the default value.
            _anchorableManagers = templatesEditorView.DockingManager.Layout.Descendents()
                    .OfType<LayoutAnchorable>()
                    .Select(x => new LayoutAnchorableManager(templatesEditorView.DockingManager, x, _initialLayoutInfo.GetValueOrDefault(x.ContentId)))
                    .ToDictionary(x => x.ContentId, x => x);
        }

        /// <summary>
        /// The order matters. Controls are cached first, then NewTemplate attaches a page to the
        /// now-known canvas. The initial info and default layout are captured before any saved
        /// layout replaces the one defined in the view.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            var templatesEditorView = view as TemplatesEditorView;
            if (templatesEditorView == null)
            {
                return;
            }

            _propertyGrid = templatesEditorView.PropertyGrid;
            _canvasPage = templatesEditorView.CanvasPage;
            _zoombox = templatesEditorView.ZoomBox;

            // No prompt appears here, because _pageViewModel is still null and HasPendingChanges
            // is therefore false.
            NewTemplate();
            if (templatesEditorView.DockingManager == null)
            {
                return;
            }

            _initialLayoutInfo = templatesEditorView.DockingManager.Layout.Descendents()
                .OfType<LayoutAnchorable>()
                .ToDictionary(x => x.ContentId, x => new LayoutContentInitialInfo(x));

            _defaultLayoutSettings = DockingManagerUtilities.GetLayoutSettings(templatesEditorView.DockingManager);

            if (ZetaLongPaths.ZlpIOHelper.FileExists(_templatesEditorLayoutFile))
            {
                ErrorData error;
                // When the saved layout fails to load, its managers are dropped, the file is
                // overwritten with the default, the default is loaded, and the error is shown
                // asynchronously with the details of the first failure.
                if (!DockingManagerUtilities.LoadLayoutSettings(templatesEditorView.DockingManager, DockingManagerUtilities.VerifyTemplatesEditorLayoutSettings(ZetaLongPaths.ZlpIOHelper.ReadAllText(_templatesEditorLayoutFile)), true, out error, true))
                {
                    UnsubscribeAllAnchorableManagersEvents();
                    ZetaLongPaths.ZlpIOHelper.WriteAllText(_templatesEditorLayoutFile, _defaultLayoutSettings);
                    ErrorData defaultLayoutError;
                    DockingManagerUtilities.LoadLayoutSettings(templatesEditorView.DockingManager, DockingManagerUtilities.VerifyTemplatesEditorLayoutSettings(ZetaLongPaths.ZlpIOHelper.ReadAllText(_templatesEditorLayoutFile)), false, out defaultLayoutError, true);

                    string message = string.Format(Application.Current.TryFindResource("UnableToReadContentOfLayoutFile").ToString(), _templatesEditorLayoutFile);
                    message += string.Format("{0}{1}", Environment.NewLine, Application.Current.TryFindResource("DefaultLayoutWillBeApplied"));

                    Execute.OnUIThreadAsync(() => MessageBox.Show(message, Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand, error.Message));
                }
            }
            else
            {
                // Floating positions are set only when no saved layout exists; a saved layout
                // keeps its own positions.
                UpdateFloatingPosition(templatesEditorView);
            }

            SubscribeAllAnchorableManagersErros();

            _windowManager_SelectAnchorableManagerTitleUpdate(templatesEditorView);
        }

        /// <summary>
        /// Handler for a property grid button: its DataContext is the PropertyItem, and the image
        /// element being edited is that item's Instance.
        /// </summary>
        public static void OnSelectImageClick(Button sender)
        {
            var propertyItem = sender.DataContext as Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem;
            if (propertyItem == null)
            {
                return;
            }

            var image = propertyItem.Instance as ImageViewModel;
            if (image == null)
            {
                return;
            }

            image.SelectNewImage();
        }

        /// <summary>
        /// Places floating panels relative to the view. Toolbox and properties go 25 right of and
        /// 75 below the view's top-left corner. Resources go 175 in from the right edge, so a view
        /// at Left 100 and Width 1200 puts them at FloatingLeft 1125.
        /// </summary>
        public static void UpdateFloatingPosition(TemplatesEditorView templatesEditorView)
        {
            if (templatesEditorView == null)
            {
                return;
            }

            templatesEditorView.ToolBoxView.FloatingLeft = templatesEditorView.Left + 25.0;
            templatesEditorView.ToolBoxView.FloatingTop = templatesEditorView.Top + 75.0;
            templatesEditorView.PropertiesView.FloatingLeft = templatesEditorView.Left + 25.0;
            templatesEditorView.PropertiesView.FloatingTop = templatesEditorView.Top + 75.0;
            templatesEditorView.ResourcesView.FloatingLeft = templatesEditorView.Left + templatesEditorView.Width - 175.0;
            templatesEditorView.ResourcesView.FloatingTop = templatesEditorView.Top + 75.0;
        }

        public void Handle(TemplatesEditorDeleteMessage message)
        {
            Delete();
        }

        /// <summary>
        /// After the page is resized, UpdateLayout forces a layout pass before each element's
        /// Update runs; the title message then lets the asterisk reflect the change.
        /// </summary>
        public void Handle(TemplatesEditorUpdatePageMessage updatePageMessage)
        {
            UpdateDocumentPage();
            _canvasPage.UpdateLayout();
            foreach (ContentControl child in _canvasPage.Children)
            {
                UpdateCanvasPage(child);
            }
            _events.PublishOnUIThreadAsync(new TemplatesEditorUpdateDisplayNameMessage());
        }

        public void Handle(TemplatesEditorUpdatePropertyObjectMessage message)
        {
            // Clearing the property first makes the binding see a change even when the same object
            // is published again; Update then refreshes the grid, which needs the view to be
            // loaded.
            PropertyObject = null;
            PropertyObject = message.PropertyObject;
            _propertyGrid.Update();
        }

        public void Handle(TemplatesEditorUpdateDisplayNameMessage message)
        {
            SetDisplayName();
        }

        /// <summary>
        /// The layout is saved before any prompt, so it is kept even when closing is cancelled.
        /// </summary>
        public void OnClosing(CancelEventArgs args)
        {
            SaveLayoutSettings();
            if (!HasPendingChanges)
            {
                return;
            }

            // Cancel stops the close. Yes closes only if Save returns true. No closes and drops
            // the changes.
            var result = MessageBox.Show(string.IsNullOrWhiteSpace(_pathToSave) ? Application.Current.TryFindResource("SaveChangesConfirmation").ToString() : string.Format(Application.Current.TryFindResource("CloseDocumentText").ToString(), _pathToSave), Application.Current.TryFindResource("Close").ToString(), MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            if (result == MessageBoxResult.Cancel)
            {
                args.Cancel = true;
                return;
            }

            if (result == MessageBoxResult.Yes)
            {
                var saved = Save();
                if (saved == null || saved == false)
                {
                    args.Cancel = true;
                    return;
                }
            }
        }

        public void CloseWindow()
        {
            TryClose(true);
        }

        /// <summary>
        /// For labels the whole Font is edited. For tables the property name picks CellFont or
        /// HeaderFont. A cancelled dialog assigns back the same model.
        /// </summary>
        public void OnChangeFontClick(Button sender)
        {
            var propertyItem = sender.DataContext as Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem;
            if (propertyItem == null)
            {
                return;
            }

            var image = propertyItem.Instance as LabelViewModel;
            if (image != null)
            {
                image.Font = FontDialogShow(image.Font);
            }

            var table = propertyItem.Instance as TableViewModel;
            if (table != null)
            {
                if (propertyItem.PropertyDescriptor.Name == "CellFont")
                {
                    table.CellFont = FontDialogShow(table.CellFont);
                }
                if (propertyItem.PropertyDescriptor.Name == "HeaderFont")
                {
                    table.HeaderFont = FontDialogShow(table.HeaderFont);
                }
            }
        }

        /// <summary>
        /// Only a null answer (Cancel, or a cancelled Save As) stops the reset. Any other answer
        /// replaces the page with a default one, dropping unsaved changes.
        /// </summary>
        public void NewTemplate()
        {
            if (HasPendingChanges)
            {
                var change = DisplayChangesMessage();
                if (change == null)
                {
                    return;
                }
            }

            // Clearing the path resets the title before the new page is built.
            PathToSave = null;
            _pageViewModel = new PageViewModel(_events, Common.Utilities.TemplatesEditorUtilities.GetDefaultPageModel());
            Initialize(_pageViewModel);
        }

        public void Open()
        {
            if (HasPendingChanges)
            {
                var change = DisplayChangesMessage();
                if (change == null)
                {
                    return;
                }
            }

            // An empty path means the picker was dismissed, and the current page stays as it is.
            string pathToFile = FileFolderPicker.OpenFile(filter: FileFiltersUtilities.TemplateFilter);
            if (!string.IsNullOrEmpty(pathToFile))
            {
                // With the guard up, the PathToSave setter skips its title update while the old
                // page is still current; the final SetDisplayName runs after Initialize has reset
                // the baseline, so no asterisk shows.
                _isSettingDisplayName = true;
                PathToSave = pathToFile;
                _pageViewModel = new PageViewModel(_events, Common.Utilities.TemplatesEditorUtilities.LoadPageModel(_pathToSave));
                Initialize(_pageViewModel);
                _isSettingDisplayName = false;
                SetDisplayName();
            }
        }

        /// <summary>
        /// Escape closes and Delete removes the selection. S and A act only while either Ctrl key
        /// is held, giving save and select-all on the canvas.
        /// </summary>
        public void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    TryClose();
                    break;
                case Key.Delete:
                    Delete();
                    break;
                case Key.S:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        Save();
                    }
                    break;
                case Key.A:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        _canvasPage.SelectAll();
                    }
                    break;
            }
        }

        /// <summary>
        /// The prompt text depends on the selection size: one element gets the singular message,
        /// and several get a plural message with the count filled in.
        /// </summary>
        public void Delete()
        {
            int count = _canvasPage.SelectedItems.Count();
            if (count == 0)
            {
                return;
            }

            string title, message;
            if (count == 1)
            {
                title = Application.Current.TryFindResource("DeleteElement").ToString();
                message = Application.Current.TryFindResource("DeleteElementMessage").ToString();
            }
            else
            {
                title = Application.Current.TryFindResource("DeleteElements").ToString();
                message = string.Format(Application.Current.TryFindResource("DeleteElementsMessage").ToString(), count);
            }

            var result = MessageBox.Show(message, title, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                // The loop runs over a ToList snapshot of the selection. Each selected item's
                // DataContext must be a BaseElementViewModel for the cast to succeed.
                foreach (var selectedItem in _canvasPage.SelectedItems.ToList())
                {
                    var baseElement = (BaseElementViewModel)selectedItem.DataContext;
                    baseElement.Delete();
                }
                // Publishing a null property object clears the property grid, which may still be
                // showing a deleted element.
                _events.PublishOnUIThread(new TemplatesEditorUpdatePropertyObjectMessage(null));
            }
        }

        public void OnMouseLeftButtonDown(MouseButtonEventArgs args)
        {
            // A press on the canvas background shows the page's properties; a press elsewhere
            // shows the DataContext of the element that was hit.
            if (args.OriginalSource.Equals(_canvasPage))
            {
                PropertyObject = _pageViewModel;
            }
            else
            {
                var element = args.OriginalSource as FrameworkElement;
                PropertyObject = element.DataContext;
            }
            // The press is raised again on the enclosing LayoutDocumentControl, so the docking
            // control receives it as well.
            var layoutdocumentControl = (args.OriginalSource as DependencyObject).FindParentControlIncludingMe<AvalonDock.Controls.LayoutDocumentControl>();
            if (layoutdocumentControl != null)
                layoutdocumentControl.RaiseEvent(args);
        }

        /// <summary>
        /// Pressing a toolbox element and moving drags its prototype.
        /// </summary>
        public void OnToolBoxMouseMove(MouseEventArgs args)
        {
            var item = args.OriginalSource as FrameworkElement;
            if (args.LeftButton == MouseButtonState.Pressed && item?.DataContext is BaseElementViewModel prototype)
            {
                // The data is keyed by the BaseElementViewModel type, which is the key OnDrop
                // reads it back with.
                DragDrop.DoDragDrop(item, new DataObject(typeof(BaseElementViewModel), prototype), DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// A toolbox element dropped on the page: a copy of its prototype goes into the section
        /// under the pointer, at the point where it was dropped.
        /// </summary>
        public void OnDrop(DragEventArgs args)
        {
            var prototype = args.Data.GetData(typeof(BaseElementViewModel)) as BaseElementViewModel;
            // A section is the first Canvas bound to a SectionViewModel or MainSectionViewModel
            // whose own bounds contain the pointer, tested in that canvas's coordinates.
            var section = _canvasPage.FindVisualChildren<Canvas>().FirstOrDefault(c => (c.DataContext is SectionViewModel || c.DataContext is MainSectionViewModel) && new Rect(c.RenderSize).Contains(args.GetPosition(c)));
            if (prototype == null || section == null)
            {
                return;
            }

            // The model is cloned so the prototype stays unchanged for later drags. A drop at (40,
            // 60) inside the section places the element at X 40, Y 60.
            var model = prototype.Model.Clone();
            model.X = args.GetPosition(section).X;
            model.Y = args.GetPosition(section).Y;
            (section.DataContext as SectionViewModel)?.AddElement(section, model);
            (section.DataContext as MainSectionViewModel)?.AddElement(section, model);
        }

        public void MouseWheel(MouseWheelEventArgs args)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // With Ctrl held, a positive delta zooms in and zero or negative zooms out.
                // Handled stops the wheel from also scrolling.
                if (args.Delta > 0)
                {
                    _zoombox.Increase();
                }
                else
                {
                    _zoombox.Decrease();
                }
                args.Handled = true;
            }
        }

        /// <summary>
        /// Returns the page's save result unchanged. Only a true result resets the baseline and
        /// removes the asterisk, and a page with no path goes through SaveAs.
        /// </summary>
        public bool? Save()
        {
            bool? returnValue;
            if (!string.IsNullOrEmpty(_pathToSave))
            {
                returnValue = _pageViewModel.Save(_pathToSave);
                if (returnValue == true)
                {
                    _hashOfDocument = _pageViewModel.GetHashCode();
                    SetDisplayName(true);
                }
            }
            else
            {
                returnValue = SaveAs();
            }

            return returnValue;
        }

        /// <summary>
        /// Returns null when the picker is dismissed. The path is adopted before saving, so it
        /// stays changed even when the save does not return true.
        /// </summary>
        public bool? SaveAs()
        {
            bool? returnValue = null;

            string pathToFile = FileFolderPicker.SaveFile(Application.Current.TryFindResource("NewTemplate").ToString(), filter: FileFiltersUtilities.TemplateFilter, defaultExtensionIndex: -1);
            if (!string.IsNullOrWhiteSpace(pathToFile))
            {
                PathToSave = pathToFile;
                returnValue = _pageViewModel.Save(_pathToSave);
                if (returnValue == true)
                {
                    _hashOfDocument = _pageViewModel.GetHashCode();
                    SetDisplayName(true);
                }
            }

            return returnValue;
        }
    }
}
