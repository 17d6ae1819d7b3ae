/*
 * Backs a WPF window that shows Centro properties for one resource. The resource-info model is
 * either read from a saved XML file, whose path comes from the resource key and file path, or
 * passed in directly. GetCentroProperties then asks the Centro service for the part's DataDocs,
 * the CAD physical and attribute data, and a file-share link, and publishes each through
 * change-notifying properties bound to the view. OnViewLoaded captures the view's ItemsControl and
 * three PropertyGrids, and AddProperties and UpdatePropertyGridFilter work directly on those
 * controls, so both need the view loaded first. Dispose cancels the shared token source and
 * releases the manager's HTTP client.
 */
using Caliburn.Micro;
using SpinFire.Centro.Managers;
using SpinFire.Centro.Models.Catalog;
using SpinFire.Common.Utilities;
using SpinFire.Common.Views;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.PropertyGrid;
using SpinFire.Controls.SpinBox;
using SpinFire.Core;
using SpinFire.Core.Diagnostics;
using SpinFire.IO;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.IO.Centro.Results;
using SpinFire.IO.Data.Utilities;
using SpinFire.IO.Managers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.Core.Utilities;
using Xceed.Wpf.Toolkit.PropertyGrid;
using ZetaLongPaths;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// ViewModel for the window that will display data from a Centro file info model
    /// </summary>
    public partial class CentroResourceInfoViewModel : ValidatingScreen<CentroResourceInfoViewModel>, IDisposable
    {
        #region Fields

        /// <summary>
        /// Created per instance in the private constructor; the same aggregator goes to the busy
        /// indicator and to the task helper in GetCentroProperties.
        /// </summary>
        readonly IEventAggregator eventAggregator;
        readonly DataDocContainerModel<ResourceFileInfoModel> storedResourceFileInfoModel;
        /// <summary>
        /// Read by HasItems whenever the filter is non-blank; UpdatePropertyGridFilter clears it
        /// before refiltering the grids.
        /// </summary>
        readonly List<PropertyItem> filteredProperties;
        /// <summary>
        /// Each instance owns the manager created by its constructor, and Dispose releases its
        /// HTTP client.
        /// </summary>
        SpinFire.Centro.Managers.CentroManager centroManager;

        bool disposed;
        /// <summary>
        /// Passed both to the Centro requests and to the busy-indicator helper; Dispose cancels it,
        /// so in-flight DataDocs and CAD requests see the cancellation.
        /// </summary>
        CancellationTokenSource manualCancellationTokenSource;
        /// <summary>
        /// This and the next three controls stay null until OnViewLoaded receives a
        /// CentroResourceInfoView.
        /// </summary>
        PropertyGrid physicalPropertyGrid;
        PropertyGrid cadPropertyGrid;
        PropertyGrid resourcePropertyGrid;
        ItemsControl dataDocsItemsControl;

        object physicalProperties;
        PropertyAttributeCollection cadProperties;
        List<PropertyAttributeCollection> dataDocs;
        ResourceFileInfoModel resourceFileProperties;
        string filter;
        bool hasDataDocs;
        string fileShareLink;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the filter string for the Property Grid
        /// </summary>
        public string Filter
        {
            get => filter;
            set
            {
                // The static object.Equals treats null and null as equal, so setting the same text
                // again, or null over null, skips the grid refresh entirely.
                if (Equals(value, filter))
                {
                    return;
                }

                filter = value;
                UpdatePropertyGridFilter();
            }
        }

        /// <summary>
        /// Gets or sets whether any DataDocs have been found
        /// </summary>
        public bool HasDataDocs
        {
            get => hasDataDocs;
            // The setter raises no change notification, so callers raise HasDataDocs explicitly
            // after changing it.
            private set => hasDataDocs = value;
        }

        /// <summary>
        /// Gets or sets the the DataDocs access to bind to the item source of the DataDocs ItemsControl
        /// </summary>
        public List<PropertyAttributeCollection> DataDocs
        {
            get => dataDocs;
            set
            {
                dataDocs = value;
                NotifyOfPropertyChange(() => DataDocs);
            }
        }

        /// <summary>
        /// Gets or sets the physical properties accessor to bind to the item source of the PhysicalProperties Property Grid
        /// </summary>
        public object PhysicalProperties
        {
            get => physicalProperties;
            set
            {
                physicalProperties = value;
                NotifyOfPropertyChange(() => PhysicalProperties);
            }
        }

        /// <summary>
        /// Gets or sets the CAD properties accessor to bind to the item source of the CadProperties Property Grid
        /// </summary>
        public PropertyAttributeCollection CadProperties
        {
            get => cadProperties;
            set
            {
                cadProperties = value;
                NotifyOfPropertyChange(() => CadProperties);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ResourceFileInfoModel"/> accessor for data regarding the downloaded resource file
        /// </summary>
        public ResourceFileInfoModel ResourceFileProperties
        {
            get => resourceFileProperties;
            set
            {
                resourceFileProperties = value;
                NotifyOfPropertyChange(() => ResourceFileProperties);
            }
        }

        /// <summary>
        /// Gets the <see cref="ResourceFileInfoModel"/> data, if it exists
        /// </summary>
        public DataDocContainerModel<ResourceFileInfoModel> StoredResourceFileInfo => storedResourceFileInfoModel;

        /// <summary>
        /// Gets or sets the <see cref="BusyIndicatorViewModel"/> for the modal pop-up used to block UI functionality during async processing
        /// </summary>
        public BusyIndicatorViewModel InternalBusyIndicatorViewModel { get; private set; }

        /// <summary>
        /// Gets the flag indicating if the resource file has been downloaded and is available for display in the same
        /// window, or false if it has not and should be displayed in a popup allowing the user to start the download.
        /// </summary>
        public bool IsDownloaded => resourceFileProperties != null;

        /// <summary>
        /// Gets the flag indicating if the Arango resource file information is available
        /// </summary>
        public bool IsAvailable => storedResourceFileInfoModel is not null;

        /// <summary>
        /// Set only by GetCentroProperties, and without a change notification, so bindings pick it
        /// up only if they read it after the lookup finishes.
        /// </summary>
        public string FileShareLink
        {
            get => fileShareLink;
            private set => fileShareLink = value;
        }

        /// <summary>
        /// Gets the flag indicating if the resource has any downloaded info
        /// </summary>
        public bool HasItems => !string.IsNullOrWhiteSpace(filter)
                                    ? filteredProperties.Any()
                                    : dataDocsItemsControl?.Items.Count > 0 ||
                                      physicalPropertyGrid?.Properties.Count > 0 ||
                                      cadPropertyGrid?.Properties.Count > 0 ||
                                      resourcePropertyGrid?.Properties.Count > 0;
        #endregion

        #region Constructors

        /// <summary>
        /// The part key is written into the loaded model because GetCentroProperties needs
        /// Data.CatalogPartKey. If no saved file is found, the model stays null and the part key is
        /// dropped.
        /// </summary>
        public CentroResourceInfoViewModel(string partKey, string resourceKey, string filePath) : this()
        {
            storedResourceFileInfoModel = GetResourceFileInfo(resourceKey, filePath);
            if (storedResourceFileInfoModel is not null)
            {
                storedResourceFileInfoModel.Data.CatalogPartKey = partKey;
            }
        }

        public CentroResourceInfoViewModel(DataDocContainerModel<ResourceFileInfoModel> centroResourceFileInfoModel) : this()
        {
            storedResourceFileInfoModel = centroResourceFileInfoModel;
        }

        /// <summary>
        /// Shared setup for both public constructors; the manager created here is a different
        /// CentroManager type from the static one used in GetResourceFileInfo.
        /// </summary>
        CentroResourceInfoViewModel()
        {
            centroManager = new SpinFire.Centro.Managers.CentroManager();
            manualCancellationTokenSource = new CancellationTokenSource();
            eventAggregator = new EventAggregator();

            filteredProperties = new List<PropertyItem>();

            InternalBusyIndicatorViewModel = new BusyIndicatorViewModel(eventAggregator, true)
            {
                CancelButtonVisibility = Visibility.Collapsed
            };
        }

        /// <summary>
        /// Passing false skips the token source and the manager, and only marks the instance
        /// disposed.
        /// </summary>
        ~CentroResourceInfoViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// This function attempts to get a previously-saved <see cref="ResourceFileInfoModel"/>. We want to catch
        /// exceptions again as there are a number of points of failure (the file is read-only, etc.).
        /// </summary>
        /// <param name="resourceKey">The resource key</param>
        /// <param name="filePath">The file path</param>
        /// <returns>A <see cref="DataDocContainerModel{ResourceFileInfoModel}"/> object, or null if not available</returns>
        static DataDocContainerModel<ResourceFileInfoModel> GetResourceFileInfo(string resourceKey, string filePath)
        {
            // Any failure here, whether building the path, reading the file or deserializing the
            // XML, yields null, the same as a file that does not exist.
            try
            {
                string resourceFileInfoPath = SpinFire.IO.Managers.CentroManager.GetCentroIdFilePath(resourceKey, filePath, true);
                if (ZlpIOHelper.FileExists(resourceFileInfoPath))
                {
                    return SerializationUtilities
                        .DeserializeFromXML<DataDocContainerModel<ResourceFileInfoModel>>(
                            ZlpIOHelper.ReadAllText(resourceFileInfoPath));
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            // Any other view type leaves every control field null.
            if (view is not CentroResourceInfoView centroInfo)
            {
                return;
            }

            dataDocsItemsControl = centroInfo.DataDocs;
            physicalPropertyGrid = centroInfo.PhysicalPropertyGrid;
            cadPropertyGrid = centroInfo.CadPropertyGrid;
            resourcePropertyGrid = centroInfo.ResourcePropertyGrid;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            // Managed members are touched only on the explicit Dispose path, never from the
            // finalizer.
            if (disposing)
            {
                if (manualCancellationTokenSource != null)
                {
                    // The source is cancelled before it is disposed, so running work sees
                    // cancellation rather than a disposed source, and nulling the field keeps a
                    // later call from reaching it.
                    manualCancellationTokenSource.Cancel();
                    manualCancellationTokenSource.Dispose();
                    manualCancellationTokenSource = null;
                }

                centroManager?.ReleaseHttpClient();
            }
            
            // Set on both paths so a second call, or the finalizer after an explicit Dispose,
            // returns at the guard.
            disposed = true;
        }

        #endregion

        #region Public Methods

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already done the cleanup, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        public void AddProperties(DataTable table, CancellationTokenSource cancellationTokenSource)
        {
            // The whole walk runs on the UI thread because it reads item containers and the visual
            // tree.
            Execute.OnUIThread(() =>
            {
                if (dataDocsItemsControl.HasItems)
                {
                    for (int i = 0; i < dataDocsItemsControl.Items.Count; i++)
                    {
                        // ContainerFromIndex returns null for items whose containers have not been
                        // generated yet, and the pattern test skips those items.
                        if (dataDocsItemsControl.ItemContainerGenerator.ContainerFromIndex(i) is FrameworkElement parent)
                        {
                            // The PropertyGrid found under each DataDocs item container receives
                            // the same table and token source as the three fixed grids handled
                            // after the loop.
                            PropertyGrid propertyGrid = VisualTreeHelperEx.FindDescendantByType<PropertyGrid>(parent);
                            AddPropertiesPostIndexChange(propertyGrid, table, cancellationTokenSource);
                        }
                    }
                }

                AddPropertiesPostIndexChange(physicalPropertyGrid, table, cancellationTokenSource);
                AddPropertiesPostIndexChange(cadPropertyGrid, table, cancellationTokenSource);
                AddPropertiesPostIndexChange(resourcePropertyGrid, table, cancellationTokenSource);
            });
        }

        public Task GetCentroProperties(string searchText = null, bool showError = true)
        {
            // Holds at most one error. Each later failure overwrites the earlier one, so a CAD
            // failure replaces a DataDocs error and only the last is shown.
            ErrorData errorData = default;

            return TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(
                                    eventAggregator,
                                    async (cancellationEvent) =>
                                    {
                                        try
                                        {
                                            // A missing part key records an error but does not
                                            // stop the CAD step below. A null stored model,
                                            // meaning IsAvailable is false, throws here and lands
                                            // in the catch.
                                            if (string.IsNullOrEmpty(storedResourceFileInfoModel.Data.CatalogPartKey))
                                            {
                                                errorData = new ErrorData(
                                                    string.Format(Application.Current.TryFindResource("WrongResourceFileInformation").ToString(),
                                                        Environment.NewLine), "");
                                            }
                                            else
                                            {
                                                OperationResult<List<DataDocContainerModel<CustomPropertiesModel>>> dataDocsResult = await centroManager.GetCentroPartDataDocs(
                                                    storedResourceFileInfoModel.Data.CatalogPartKey,
                                                    manualCancellationTokenSource);

                                                if (!dataDocsResult.IsSuccess)
                                                {
                                                    errorData = dataDocsResult.ErrorData;
                                                }
                                                else
                                                {
                                                    // Each returned DataDoc container becomes one
                                                    // collection built from its Data and its Name. The
                                                    // list is replaced outright, not merged.
                                                    DataDocs = dataDocsResult.ReturnValue.Select(model => new PropertyAttributeCollection(model.Data, model.Name)).ToList();

                                                    // A successful but empty result sets this to false,
                                                    // which hides the DataDocs section.
                                                    HasDataDocs = DataDocs.Any();
                                                }
                                            }

                                            // CAD details are requested with the container's Key,
                                            // not the catalog part key. Other resource types reuse
                                            // the stored Data as ResourceFileProperties without a
                                            // request.
                                            if (storedResourceFileInfoModel.Data.CentroType.IsHoopsSupported)
                                            {
                                                OperationResult<CADFileInfoContainerModel> result = await centroManager.GetCadResourceFileInfoModel(
                                                    storedResourceFileInfoModel.Key,
                                                    manualCancellationTokenSource);

                                                if (!result.IsSuccess)
                                                {
                                                    errorData = result.ErrorData;
                                                }
                                                else
                                                {
                                                    PhysicalProperties = result.ReturnValue.PhysicalProperties;
                                                    ResourceFileProperties = result.ReturnValue.Data;

                                                    // When no attribute model comes back, CadProperties
                                                    // keeps whatever value it had before.
                                                    if (result.ReturnValue.CadAttributesModel != null)
                                                    {
                                                        CadProperties = new PropertyAttributeCollection(result.ReturnValue.CadAttributesModel, null);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // This branch alone is enough to make IsDownloaded
                                                // true once the method runs.
                                                ResourceFileProperties = storedResourceFileInfoModel.Data;
                                            }

                                            // The link is computed only when resource properties
                                            // exist, the utility accepts them and the key is
                                            // non-empty; otherwise FileShareLink keeps its earlier
                                            // value.
                                            if (ResourceFileProperties is not null && ResourceLinkUtilities.IsFileShareLinkSupported(ResourceFileProperties))
                                            {
                                                string centroKey = ResourceFileProperties.Key;
                                                if (!string.IsNullOrEmpty(centroKey))
                                                {
                                                    // This request gets a fresh token source, so
                                                    // cancelling or disposing
                                                    // manualCancellationTokenSource does not reach it.
                                                    // When no tenant info comes back, a null tenant id
                                                    // is passed on.
                                                    var operationResult = await centroManager.GetTenantInfo(new CancellationTokenSource());
                                                    FileShareLink = ResourceLinkUtilities.GetFileShareLink(centroKey, operationResult.ReturnValue?.TenantId);
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // Any exception, including a null model, is turned
                                            // into ErrorData so it can be shown like a service
                                            // failure.
                                            errorData = e;
                                        }

                                        if (showError && !errorData.IsEmpty)
                                        {
                                            // Awaited on the UI thread, so the event below is set
                                            // only after the message box closes.
                                            await Execute.OnUIThreadAsync(() => SpinFire.Controls.MessageBox.MessageBox.Show(errorData));
                                        }

                                        // Sets the event supplied by the busy-indicator helper
                                        // before the filter and the notifications below run.
                                        cancellationEvent.Set();

                                        // Goes through the setter. If searchText equals the
                                        // current filter (for example null and null), no
                                        // refiltering happens here.
                                        Filter = searchText;

                                        // Both notifications are raised by hand because
                                        // HasDataDocs and HasItems are computed or set without
                                        // notifying.
                                        NotifyOfPropertyChange(() => HasDataDocs);
                                        NotifyOfPropertyChange(() => HasItems);
                                    },
                                    Application.Current.TryFindResource("RetrievingCentroProperties").ToString(),
                                    true,
                                    manualCancellationTokenSource,
                                    true,
                                    250,
                                    true);
        }

        public void UpdatePropertyGridFilter()
        {
            // Before GetCentroProperties has set ResourceFileProperties there is nothing to
            // filter, so filteredProperties and HasDataDocs keep their old values.
            if (!IsDownloaded)
            {
                return;
            }

            filteredProperties.Clear();

            bool itemFound = false;

            // dataDocsItemsControl is dereferenced without a check, so this method needs the view
            // loaded. The Filter setter reaches it too.
            if (dataDocsItemsControl.HasItems)
            {
                for (int index = 0; index < dataDocsItemsControl.Items.Count; index++)
                {
                    if (dataDocsItemsControl.ItemContainerGenerator.ContainerFromIndex(index) is FrameworkElement parent)
                    {
                        PropertyGrid propertyGrid = VisualTreeHelperEx.FindDescendantByType<PropertyGrid>(parent);
                        SetFilter(propertyGrid, filter);

                        // HasDataDocs depends on whether any DataDocs grid is still visible after
                        // filtering. For example, if a filter hides two of three grids, the flag
                        // stays true.
                        if (propertyGrid.Visibility == Visibility.Visible)
                        {
                            itemFound = true;
                        }
                    }
                }

                HasDataDocs = itemFound;
            }
            else
            {
                // With no DataDocs items, the section is reported empty no matter what the filter
                // is.
                HasDataDocs = false;
            }

            // Forces a layout pass so the ItemsControl reflects the grids' new visibility before
            // the fixed grids are filtered and HasItems is raised.
            dataDocsItemsControl.UpdateLayout();

            SetFilter(physicalPropertyGrid, filter);
            SetFilter(cadPropertyGrid, filter);
            SetFilter(resourcePropertyGrid, filter);

            // HasItems is raised last so it reads the filtered list and counts left by the
            // SetFilter calls above.
            NotifyOfPropertyChange(() => HasDataDocs);
            NotifyOfPropertyChange(() => HasItems);
        }

        #endregion
    }
}
