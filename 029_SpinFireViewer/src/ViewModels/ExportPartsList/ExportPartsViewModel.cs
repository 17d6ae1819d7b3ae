using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Caliburn.Micro;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.PInvoke;
using SpinFire.Controls.Utilities;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Export;
using ZetaLongPaths;

namespace SpinFire.Viewer.ViewModels.ExportPartsList
{
    /// <summary>
    /// Export parts list view model
    /// </summary>
    [Export(typeof(ExportPartsViewModel))]
    public class ExportPartsViewModel : ValidatingScreen<ExportPartsViewModel>, IHandle<RefreshSettingsMessage>, IDisposable
    {
        /// <summary>
        /// The number of columns per printed page
        /// </summary>
        private const int ExportColumnsPerPage = 8;

        /// <summary>Active document</summary>
        private readonly DocumentViewModel _myDocumentViewModel;

        /// <summary>
        /// Windows manager
        /// </summary>
        private readonly IWindowManager _myWindowManager;

        /// <summary>
        /// Event aggregator
        /// </summary>
        private readonly IEventAggregator _myEventAggregator;

        /// <summary>
        /// Event aggregator used by the computation busy indicator
        /// </summary>
        private readonly IEventAggregator _myComputationEventAggregator;

        /// <summary>
        /// Graphics3D model
        /// </summary>
        private readonly Graphics3DModel _myGraphics3DModel;

        /// <summary>
        /// Parts list export model
        /// </summary>
        private readonly PartsListExportModel _myPartsListExportModel;

        /// <summary>
        /// Saved export file
        /// </summary>
        private readonly string _mySaveFilePath;

        /// <summary>
        /// The file name for title of export document
        /// </summary>
        private readonly string _myFileName;

        /// <summary>
        /// The hooker used to move window when the assembly opened
        /// </summary>
        private HwndSource _myHooker;

        /// <summary>
        /// The window
        /// </summary>
        private Window myWindow;

        /// <summary>
        /// The tree that has the assemblies
        /// </summary>
        private ExportPartsTreeViewModel _myTree;

        /// <summary>
        /// The list of parts
        /// </summary>
        private ExportPartsListViewModel _myList;

        /// <summary>
        /// The window that selects the columns
        /// </summary>
        private ExportPartsSelectPropertiesViewModel _mySelect;

        /// <summary>
        /// The content control of the assembly tree
        /// </summary>
        private ContentControl _myAssemblyTreePanel;

        /// <summary>
        /// The width of the tree view
        /// </summary>
        private double _myCurrentWidth;

        /// <summary>
        /// The view model of the template selection
        /// </summary>
        private TemplateSelectViewModel _myTemplateSelectViewModel;

        /// <summary>
        /// Flag indicating if the view has been loaded
        /// </summary>
        private bool _isViewInitialized;

        private bool _myDisposed;

        /// <summary>
        /// Gets or sets the ViewModel of the template selection
        /// </summary>
        public TemplateSelectViewModel TemplateSelectViewModel
        {
            get
            {
                return _myTemplateSelectViewModel;
            }

            set
            {
                _myTemplateSelectViewModel = value;
                NotifyOfPropertyChange(() => TemplateSelectViewModel);
            }
        }

        /// <summary>
        /// The busy indicator view model used for computing
        /// </summary>
        public BusyIndicatorViewModel BusyIndicatorComputationViewModel { get; }

        /// <summary>
        /// Gets or sets the view model of the tree.
        /// </summary>
        public ExportPartsTreeViewModel ExportPartsTreeViewModel
        {
            get
            {
                return _myTree;
            }

            set
            {
                _myTree = value;
                NotifyOfPropertyChange(() => ExportPartsTreeViewModel);
            }
        }

        /// <summary>
        /// Gets or sets the view model of the list.
        /// </summary>
        public ExportPartsListViewModel ExportPartsListViewModel
        {
            get
            {
                return _myList;
            }

            set
            {
                _myList = value;
                NotifyOfPropertyChange(() => ExportPartsListViewModel);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the hidden parts should be included
        /// </summary>
        public bool IncludeHidden
        {
            get
            {
                return _myPartsListExportModel.IncludeHiddenParts;
            }

            set
            {
                _myPartsListExportModel.IncludeHiddenParts = value;
                // Reassigning the same model makes the tree rebuild with the new hidden-parts
                // setting.
                ExportPartsTreeViewModel.ExportModel = _myPartsListExportModel;
                NotifyOfPropertyChange(() => IncludeHidden);

                // Including hidden parts changes which parts are measured, so the cached physical
                // properties are thrown away and computed again.
                if (value && ShowPhysicalProperties)
                {
                    _isInitialized = false;
                    ShowPhysicalProperties = true;
                }
            }
        }

        private bool _isInitialized;

        /// <summary>
        /// Gets or sets a value indicating if the physical properties should be calculated.
        /// </summary>
        public bool ShowPhysicalProperties
        {
            get
            {
                return ExportPartsListViewModel.ShowPhysicalProperties;
            }

            set
            {
                // Turning this on before any computation only starts the computation. The value
                // takes effect when AsyncComputePhysicalProperties finishes and sets it again, and
                // until then the getter returns the old value.
                if (value && !_isInitialized)
                {
                    AsyncComputePhysicalProperties();
                    return;
                }

                ExportPartsListViewModel.ShowPhysicalProperties = value;
                _mySelect.ShowPhysicalProperties = value;
                NotifyOfPropertyChange(() => ShowPhysicalProperties);
                ExportPartsTreeViewModel.RefreshList();
            }
        }

        /// <summary>
        /// Computes the physical properties asynchronously
        /// </summary>
        private async void AsyncComputePhysicalProperties()
        {
            // Cancellation token source for the async task
            var cancellationTokenSource = new CancellationTokenSource();

            // The dialog message
            var dialogMessage = Application.Current.TryFindResource("PhysicalProperties").ToString();

            // Async task that computes the physical properties
            var asyncTask = TaskUtilities
              .ExecuteWithBusyIndicatorAsync(_myComputationEventAggregator, () => ExportPartsListViewModel.ComputePhysicalProperties(_myComputationEventAggregator, cancellationTokenSource.Token),
              dialogMessage, false, cancellationTokenSource, false);

            // Wait for the task to finish
            await asyncTask;

            // If the user canceled the async task, stop execution
            if (cancellationTokenSource.IsCancellationRequested)
            {
                // On cancel, _isInitialized stays false and the property keeps its previous value,
                // so the next request computes again.
                return;
            }

            // Set the initialized flag for the computation of the physical properties
            _isInitialized = true;

            // Runs the setter again now that _isInitialized is true, so this time it applies the
            // value instead of starting another computation.
            ShowPhysicalProperties = true;
        }

        private bool _myIncludePartsAttributes;

        /// <summary>
        /// Gets or sets the flag indicating if the parts attributes should be included
        /// </summary>
        public bool IncludePartsAttributes
        {
            get
            {
                return _myIncludePartsAttributes;
            }

            set
            {
                // Attribute columns are added only when the option is turned on. Turning it off
                // only hides them through the list view model. The change notification is raised
                // even when nothing changed.
                if (value != _myIncludePartsAttributes)
                {
                    _myIncludePartsAttributes = value;
                    ExportPartsListViewModel.SetAttributesVisibility(value);

                    if (value)
                    {
                        _mySelect.AddAttributesColumns();
                    }
                }
                NotifyOfPropertyChange(() => IncludePartsAttributes);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the sorting is ascending.
        /// </summary>
        public bool IsAscendSort
        {
            get
            {
                return _myPartsListExportModel.IsAscendSort;
            }

            set
            {
                _myPartsListExportModel.IsAscendSort = value;
                NotifyOfPropertyChange(() => IsAscendSort);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the assembly is opened
        /// </summary>
        public bool IsAssemblyOpened
        {
            get
            {
                return _myPartsListExportModel.IsAssemblyOpened;
            }

            set
            {
                // Set the value for the IsAssemblyOpen field
                _myPartsListExportModel.IsAssemblyOpened = value;

                // Update the layout only if we are initialized
                if (_isViewInitialized)
                {
                    // CompositionTarget is null when the window is not being presented. The resize
                    // is skipped then, but the flag is still stored.
                    if (_myHooker?.CompositionTarget != null)
                    {
                        // Set the current width of the assembly tree panel (if opened) or it's default content width
                        _myCurrentWidth = _myAssemblyTreePanel.IsVisible ? _myAssemblyTreePanel.ActualWidth : _myAssemblyTreePanel.Width;

                        Point[] pts;

                        if (_myPartsListExportModel.IsAssemblyOpened)
                        {
                            // Opening the panel grows the window to the left so that its right
                            // edge stays in place. For example, Left 500, Width 800 and a 250
                            // panel give Left 250 and Width 1050. Closing reverses this.
                            pts = new Point[]
                            {
                                new Point(myWindow.Left - _myCurrentWidth, myWindow.Top),
                                new Point(myWindow.Width + _myCurrentWidth, myWindow.Height)
                            };
                        }
                        else
                        {
                            pts = new Point[]
                            {
                                new Point(myWindow.Left + _myCurrentWidth, myWindow.Top),
                                new Point(myWindow.Width - _myCurrentWidth, myWindow.Height)
                            };
                        }

                        // Set the window to the new values
                        HwndWinapi.SetWindowPos(
                            _myHooker.Handle,
                            new IntPtr(-1), // HWND_TOPMOST
                            Convert.ToInt32(pts[0].X),
                            Convert.ToInt32(pts[0].Y),
                            Convert.ToInt32(pts[1].X),
                            Convert.ToInt32(pts[1].Y),
                            SWPFlags.SWP_NOZORDER | SWPFlags.SWP_SHOWWINDOW);
                    }
                }

                NotifyOfPropertyChange(() => IsAssemblyOpened);
            }
        }

        /// <summary>
        /// The mode of the parts list.
        /// </summary>
        public enum ListMode
        {
            /// <summary>
            /// Flattens the parts list.
            /// </summary>
            Flatten,

            /// <summary>
            /// Makes a hierarchic list.
            /// </summary>
            Hierarchic
        }

        /// <summary>
        /// Gets or sets a value indicating if the list is flattened.
        /// </summary>
        public ListMode Flatten
        {
            get
            {
                return _myPartsListExportModel.Flatten ? ListMode.Flatten : ListMode.Hierarchic;
            }

            set
            {
                _myPartsListExportModel.Flatten = value == ListMode.Flatten;
                ExportPartsTreeViewModel.ExportModel = _myPartsListExportModel;
                NotifyOfPropertyChange(() => Flatten);

                if (!_myPartsListExportModel.Flatten && ShowPhysicalProperties)
                {
                    _isInitialized = false;
                    ShowPhysicalProperties = true;
                }

                if (_myPartsListExportModel.Flatten == false && IncludePartsAttributes)
                {
                    ExportPartsListViewModel.UpdateAttributesValuesByType();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if the current view has validation errors
        /// </summary>
        public bool NoValidationErrors => !HasErrorsByGroup() && TemplateSelectViewModel.NoValidationErrors;

        /// <summary>
        /// Gets the values of the report placeholders
        /// </summary>
        /// <returns>The placeholder values by name</returns>
        private Dictionary<string, object> GetReportPlaceholders()
        {
            var placeholders = new Dictionary<string, object>();

            placeholders.Add(LabelModel.DynamicValues.FileName.ToString(), string.Format("{0}: {1}", Application.Current.FindResource("ApplicationFile"), _myFileName));
            placeholders.Add(LabelModel.DynamicValues.DocumentName.ToString(), string.Format("{0}: {1}", Application.Current.FindResource("Document"), DisplayName));
            placeholders.Add(LabelModel.DynamicValues.UserName.ToString(), string.Format("{0}: {1}", Application.Current.FindResource("PrintedBy"), Environment.UserName));
            placeholders.Add(LabelModel.DynamicValues.DateTime.ToString(), string.Format("{0}: {1} {2}", Application.Current.FindResource("PrintedOn"), DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString()));
            // Fixed at page 1 of 1 for these placeholders.
            placeholders.Add(LabelModel.DynamicValues.TotalPages.ToString(), 1);
            placeholders.Add(LabelModel.DynamicValues.PageNumber.ToString(), 1);
            placeholders.Add("CADModel", _myGraphics3DModel.GetScreenshot(System.Drawing.Size.Empty));

            return placeholders;
        }

        /// <summary>
        /// Called when the validation result of dependency changes
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event data</param>
        private void CurrentTemplateOptionsChanged(object sender, EventArgs e)
        {
            NotifyOfPropertyChange(() => NoValidationErrors);
        }

        /// <summary>
        /// Dispose function
        /// </summary>
        /// <param name="disposing">Flag indicating if we are executiong the dispose code</param>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose may be called more than once. Only the first call does anything.
            if (_myDisposed)
            {
                return;
            }

            // The event handler is removed only on explicit disposal. From the finalizer the
            // template view model may already have been collected.
            if (disposing)
            {
                // Unsubscribe to the dependency options changed
                TemplateSelectViewModel.TemplateOptionsChanged -= CurrentTemplateOptionsChanged;
            }

            _myDisposed = true;
        }

        /// <summary>
        /// Called when the view is loaded
        /// </summary>
        /// <param name="view">The view</param>
        protected override void OnViewLoaded(object view)
        {
            FrameworkElement frameworkElement = view as FrameworkElement;

            if (frameworkElement != null)
            {
                myWindow = frameworkElement.FindName("ExportPartsWindow") as Window;
                _myAssemblyTreePanel = frameworkElement.FindName("AssemblyTreePanel") as ContentControl;

                if (myWindow != null)
                {
                    _myHooker = PresentationSource.FromVisual(myWindow) as HwndSource;

                    if (_myAssemblyTreePanel != null)
                    {
                        _myCurrentWidth = _myAssemblyTreePanel.ActualWidth;
                    }

                    // These restores run the setters while _isViewInitialized is still false, so
                    // the saved open state does not shift the window by the panel width a second
                    // time. IncludeHidden also rebuilds the tree list.
                    IsAssemblyOpened = _myPartsListExportModel.IsAssemblyOpened;

                    IncludeHidden = _myPartsListExportModel.IncludeHiddenParts;

                    // Without a saved location the window is centred on screen.
                    if (!_myPartsListExportModel.WindowLocation.IsEmpty)
                    {
                        myWindow.Left = _myPartsListExportModel.WindowLocation.X;
                        myWindow.Top = _myPartsListExportModel.WindowLocation.Y;
                    }
                    else
                    {
                        myWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }

                    if (!_myPartsListExportModel.WindowSize.IsEmpty)
                    {
                        myWindow.Width = _myPartsListExportModel.WindowSize.Width;
                        myWindow.Height = _myPartsListExportModel.WindowSize.Height;
                    }
                }
            }

            // This must come last so that the restores above do not resize the window.
            _isViewInitialized = true;
        }

        /// <summary>
        /// Called on screan deactivation
        /// </summary>
        /// <param name="close">a value indicating whether to close.</param>
        protected override void OnDeactivate(bool close)
        {
            // Settings are saved every time the window is deactivated, not only when it closes.
            // ApplySettings reads myWindow, so the view must have been loaded.
            ApplySettings();

            Settings.Default.Save();

            ExportPartsListViewModel.Dispose();
        }

        /// <summary>
        /// Handle refresh settings messages
        /// </summary>
        /// <param name="message">The message</param>
        public void Handle(RefreshSettingsMessage message)
        {
            // ApplySettings broadcasts with this as the sender. Ignoring our own message stops the
            // settings from being read straight back in.
            if (ReferenceEquals(message.Sender, this))
            {
                return;
            }

            if (!(message.Settings is ExportPartsListSettings))
            {
                return;
            }

            TemplateSelectViewModel.TemplatePath = message.Settings["PrintTemplatePath"] as string;
            TemplateSelectViewModel.UseDefaultTemplate = (bool)message.Settings["UseDefaultPrintTemplate"];

            // If parsing fails, pageOrientation keeps the enum's default value.
            Enum.TryParse(message.Settings["PrintPageOrientation"].ToString(), true, out PageOrientation pageOrientation);
            TemplateSelectViewModel.Orientation = pageOrientation;
        }

        /// <summary>
        /// Applies the selected settings
        /// </summary>
        public void ApplySettings()
        {
            // The list's current sort is what gets stored, so the next window opens with the same
            // sort.
            SortDescription sorting = ExportPartsListViewModel.CurrentSort;
            _myPartsListExportModel.SortColumn = sorting.PropertyName;
            _myPartsListExportModel.IsAscendSort = sorting.Direction == ListSortDirection.Ascending;

            // Position and size are truncated to whole numbers.
            _myPartsListExportModel.WindowLocation = new System.Drawing.Point((int)myWindow.Left, (int)myWindow.Top);
            _myPartsListExportModel.WindowSize = new System.Drawing.Size((int)myWindow.Width, (int)myWindow.Height);

            _myPartsListExportModel.TemplatePath = TemplateSelectViewModel.TemplatePath;
            _myPartsListExportModel.UseDefaultTemplate = TemplateSelectViewModel.UseDefaultTemplate;
            _myPartsListExportModel.PrintPageOrientation = TemplateSelectViewModel.Orientation.ToString();

            // Other open windows pick up the template choice through this message. Nothing is
            // broadcast when there is no settings object.
            if (_myPartsListExportModel.Settings != null)
            {
                _myPartsListExportModel.Settings.Save();
                _myEventAggregator.PublishOnUIThread(new RefreshSettingsMessage(this, _myPartsListExportModel.Settings.GetApplicationSettingsBase()));
            }
        }

        /// <summary>
        /// Toggles the assembly
        /// </summary>
        public void ToggleAssembly()
        {
            IsAssemblyOpened = !IsAssemblyOpened;
        }

        /// <summary>
        /// Closes the window
        /// </summary>
        public void CloseWindow()
        {
            TryClose();
        }

        /// <summary>
        /// Copy function
        /// </summary>
        public void Copy()
        {
            var watch = new Stopwatch();
            watch.Start();
            // The clipboard text is tab separated so that it pastes as columns.
            ExportDataTableBaseModel.CopyText(ExportPartsListViewModel.GetSaveDataTable(
              _myPartsListExportModel.NameOffsetPerLevel), "\t");
            TelemetryManager.TrackEvent(TelemetryManager.ExportPartsList, _myGraphics3DModel.TelemetryId,
                new Dictionary<string, string> { { TelemetryManager.Format, "Clipboard}" } },
                new Dictionary<string, double> { { TelemetryManager.Timing, watch.ElapsedMilliseconds } });
        }

        /// <summary>
        /// Save function
        /// </summary>
        public void Save()
        {
            var initialValues = IOUtilities.GetInitialValues(_mySaveFilePath);

            var saveResult = FileFolderPicker.SaveFile(initialValues.FileName, initialValues.Directory, null,
                FileFiltersUtilities.ExportDataFilter);

            // An empty result means the dialog was cancelled. The previous SavePath is kept.
            if (string.IsNullOrWhiteSpace(saveResult))
            {
                return;
            }

            var watch = new Stopwatch();
            watch.Start();
            // SavePath is set before Export and read back below for the format and file size.
            _myPartsListExportModel.SavePath = saveResult;

            if (_myPartsListExportModel.Export(ExportPartsListViewModel.GetSaveDataTable(
              _myPartsListExportModel.NameOffsetPerLevel),
              GetPageModel(), GetReportPlaceholders(), out ErrorData error) == false)
            {
                SpinFire.Controls.MessageBox.MessageBox.Show(error);
                return;
            }

            TelemetryManager.TrackEvent(TelemetryManager.ExportPartsList, _myGraphics3DModel.TelemetryId,
                new Dictionary<string, string> { { TelemetryManager.Format, ZlpPathHelper.GetExtension(_myPartsListExportModel.SavePath).Substring(1) } },
                new Dictionary<string, double> { { TelemetryManager.FileSize, ZlpIOHelper.GetFileLength(_myPartsListExportModel.SavePath) }, { TelemetryManager.Timing, watch.ElapsedMilliseconds } });
        }

        /// <summary>
        /// Prints the document
        /// </summary>
        public void Print()
        {
            // Settings are applied first so the print view model receives the current template,
            // orientation and window state.
            ApplySettings();
            var viewModel = new PrintPreviewViewModel(
              _myDocumentViewModel,
              _myFileName,
              GetReportPlaceholders(),
              _myGraphics3DModel,
              null,
              ExportPartsListViewModel.GetPrintTable(ExportColumnsPerPage),
              _myPartsListExportModel.Settings.GetApplicationSettingsBase());

            viewModel.SetDocument();
            viewModel.Print(myWindow);
        }

        /// <summary>
        /// Gets the page model for Print and Save methods
        /// </summary>
        /// <returns></returns>
        public PageModel GetPageModel()
        {
            // A custom template is loaded from its path only when the default template is turned
            // off.
            if (TemplateSelectViewModel.UseDefaultTemplate == false)
            {
                return TemplatesEditorUtilities.LoadPageModel(TemplateSelectViewModel.TemplatePath);
            }

            return TemplatesEditorUtilities.GetDefaultTablePageModel(TableModel.DataSource.PartsList);
        }

        /// <summary>
        /// Previews the print document
        /// </summary>
        public void Preview()
        {
            // Applied first for the same reason as in Print.
            ApplySettings();
            var printPreviewViewModel = new PrintPreviewViewModel(
              _myDocumentViewModel,
              _myFileName,
              GetReportPlaceholders(),
              _myGraphics3DModel,
              null,
              ExportPartsListViewModel.GetPrintTable(ExportColumnsPerPage),
              _myPartsListExportModel.Settings.GetApplicationSettingsBase())
            {
                DisplayName = string.Format("{0} - {1}", Application.Current.TryFindResource("PrintPreview"), _myFileName)
            };
            _myWindowManager.ShowDialog(printPreviewViewModel);
        }

        /// <summary>
        /// Select the columns
        /// </summary>
        public void SelectColumns()
        {
            ExportPartsSelectPropertiesViewModel.OpenExportPartsSelectPropertiesSystemDialog(_myWindowManager, _mySelect);
        }

        /// <summary>
        /// Dispose function
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportPartsViewModel"/> class
        /// </summary>
        /// <param name="documentViewModel">The document view model</param>
        /// <param name="windowManager">The window manager</param>
        /// <param name="events">The events</param>
        /// <param name="graphics3DModel">The Graphics3D model</param>
        /// <param name="filePath">The file path</param>
        /// <param name="exportModel">The export model</param>
        /// <param name="scene">The scene item.</param>
        public ExportPartsViewModel(DocumentViewModel documentViewModel, IWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel, string filePath, PartsListExportModel exportModel, SceneItemModel scene)
        {
            _myDocumentViewModel = documentViewModel;
            _myWindowManager = windowManager;
            _myEventAggregator = events;
            // The subscription is needed to receive RefreshSettingsMessage from other windows.
            _myEventAggregator.Subscribe(this);

            _myGraphics3DModel = graphics3DModel;
            _myPartsListExportModel = exportModel;

            _mySaveFilePath = filePath;
            _myFileName = ZlpPathHelper.GetFileNameFromFilePath(filePath);

            // The list, tree and column selector must all exist before any bound property setter
            // runs, because those setters use them without null checks.
            ExportPartsListViewModel = new ExportPartsListViewModel(_myEventAggregator, _myPartsListExportModel);
            ExportPartsTreeViewModel = new ExportPartsTreeViewModel(_myEventAggregator, scene, _myFileName, _myPartsListExportModel);
            _mySelect = new ExportPartsSelectPropertiesViewModel(this);
            // Forces the first request for physical properties to compute them.
            _isInitialized = false;

            TemplateSelectViewModel = new TemplateSelectViewModel(exportModel.TemplatePath, exportModel.UseDefaultTemplate, exportModel.PrintPageOrientation);
            TemplateSelectViewModel.TemplateOptionsChanged += CurrentTemplateOptionsChanged;

            // A separate aggregator keeps busy-indicator messages for the physical properties
            // computation away from the main subscribers.
            _myComputationEventAggregator = new EventAggregator();
            BusyIndicatorComputationViewModel = new BusyIndicatorViewModel(_myComputationEventAggregator, true);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ExportPartsViewModel"/> class.
        /// </summary>
        ~ExportPartsViewModel()
        {
            Dispose(false);
        }
    }
}
