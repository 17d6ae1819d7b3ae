/*
 * Shows the state of a floating license server and the users currently holding its licenses, with
 * search, copy and export. Both public constructors chain to the private one and then either query
 * the server through LicenseUtilities.GetLicenseServerStatus under a busy indicator or take a user
 * list supplied by the caller. Either way, floatingLicenseUserItems is filled and
 * CreateItemsFromLicenses rebuilds the bound FloatingLicenseUsers collection, filtered by
 * searchText. Changing SearchText or pressing Return reruns that filter and updates
 * NoMatchesFound. OnViewLoaded captures the ListView, and its GridView columns define the
 * DataTable that Copy and Export build, so before the view loads that table has no columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.Core.Utilities;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Common.Properties;
using SpinFire.Core;
using SpinFire.Common.Utilities;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.Utilities;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Utilities;
using SpinFire.License;
using Caliburn.Micro;
using Screen = Caliburn.Micro.Screen;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Common.ViewModels
{
    public class LicenseServerStatusViewModel : Screen
    {
        /// <summary>
        /// Handed to the busy-indicator helper and to the BusyIndicatorViewModel; the public
        /// constructors always create a fresh EventAggregator for it.
        /// </summary>
        readonly IEventAggregator eventAgg;
        /// <summary>
        /// Server identifiers are fixed at construction; a null constructor argument falls back to
        /// the matching Settings.Default value.
        /// </summary>
        readonly string serverPort;
        readonly string serverId;
        readonly string serverName;
        string searchText;
        string statusDescription;
        BindableCollection<FloatingLicenseUserItemViewModel> licenseUsageItemViewModels;
        private bool noMatchesFound;
        /// <summary>
        /// Stays null until OnViewLoaded finds the list by name, and while it is null
        /// GetSaveDataTable returns an empty table.
        /// </summary>
        ListView licenseUsageListView;
        LicenseStatus serverLicenseStatus;
        /// <summary>
        /// Full unfiltered user list; FloatingLicenseUsers is rebuilt from it on every search.
        /// </summary>
        private List<FloatingLicenseUserItem> floatingLicenseUserItems;

        private readonly BusyIndicatorViewModel busyIndicatorViewModel;
        private string postMessage;

        public LicenseStatus ServerLicenseStatus
        {
            get => serverLicenseStatus;
            // Raises no change notification; the code that fills the items notifies
            // ServerLicenseStatus itself afterwards.
            set => serverLicenseStatus = value;
        }

        public BusyIndicatorViewModel InternalBusyIndicatorViewModel => busyIndicatorViewModel;

        public BindableCollection<FloatingLicenseUserItemViewModel> FloatingLicenseUsers
        {
            get => licenseUsageItemViewModels;
            set
            {
                licenseUsageItemViewModels = value;
                NotifyOfPropertyChange(() => FloatingLicenseUsers);
            }
        }

        public bool NoMatchesFound
        {
            get => noMatchesFound;
            set
            {
                // Skips the notification when the value has not changed.
                if (value == noMatchesFound)
                    return;

                noMatchesFound = value;
                NotifyOfPropertyChange(() => NoMatchesFound);
            }
        }

        public string SearchText
        {
            get => searchText;
            set
            {
                // Only a real change re-filters, and the list is rebuilt before SearchText is
                // notified.
                if (value != searchText)
                {
                    searchText = value;
                    PerformSearch();
                    NotifyOfPropertyChange(() => SearchText);
                }
            }
        }

        public string PostMessage
        {
            get => postMessage;
            // Raises no notification, so a new PostMessage appears only when StatusDescription is
            // next set or notified.
            set => postMessage = value;
        }

        public string StatusDescription
        {
            // Appends PostMessage on its own line; status "A" with post message "B" reads as "A",
            // a newline, then "B".
            get => !string.IsNullOrEmpty(PostMessage)
                ? statusDescription + Environment.NewLine + PostMessage
                : statusDescription;
            set
            {
                statusDescription = value;
                NotifyOfPropertyChange(() => StatusDescription);
            }
        }

        private void PerformSearch()
        {
            CreateItemsFromLicenses();

            // True only when a non-empty search filters out every item; an empty list with no
            // search text does not count as no matches.
            NoMatchesFound = !string.IsNullOrEmpty(searchText) && licenseUsageItemViewModels.Count == 0;
        }

        /// <summary>
        /// Creates the actual items.
        /// </summary>
        private void CreateItemsFromLicenses()
        {
            // Calculate the viewmodels to show.
            licenseUsageItemViewModels.Clear();
            // Each pass creates new view models, so any IsSelected state on the earlier ones is
            // discarded.
            foreach (var item in floatingLicenseUserItems)
            {
                var vm = new FloatingLicenseUserItemViewModel(item);
                // Case-insensitive substring match on Name or Node, so the search "lab" matches
                // the node "LAB-PC2"; empty search text keeps every item.
                if (string.IsNullOrEmpty(searchText) 
                    || vm.Name.Contains(searchText, StringComparison.InvariantCultureIgnoreCase) 
                    || vm.Node.Contains(searchText, StringComparison.InvariantCultureIgnoreCase))
                {
                    licenseUsageItemViewModels.Add(vm);
                }
            }
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            if (!(view is Common.Views.LicenseServerStatusView statusView))
                return;

            // Found by element name in the view's visual tree; a missing or non-ListView element
            // leaves it null.
            licenseUsageListView = VisualTreeHelperEx.FindDescendantByName(statusView, "LicenseUsageListView") as ListView;
        }

        /// <summary>
        /// Attempts to retrieve the status of the server.
        /// </summary>
        public async void GetLicenseServerStatus()
        {
            // As an async void method it returns to its caller at this await, so the constructors
            // finish before the server status is filled in; ConfigureAwait(false) lets the
            // continuation run off the UI thread.
            await TaskUtilities.ExecuteWithBusyIndicatorAsync(eventAgg,
                ShowLicenseServerStatus,
                Application.Current.TryFindResource("RetrievingFloatingLicenseServerStatus").ToString()).ConfigureAwait(false);
        }

        /// <summary>
        /// Attempts to retrieve the status from the server and visually displays the results.
        /// This method is intended to be run asynchronously.
        /// </summary>
        private void ShowLicenseServerStatus()
        {
            // Cleared before the query; the out argument below assigns it again.
            floatingLicenseUserItems = null;
            int served;
            int inUse;

            int error;
            ServerLicenseStatus = LicenseUtilities.GetLicenseServerStatus(
                serverId,
                serverName,
                serverPort,
                out served,
                out inUse,
                out floatingLicenseUserItems,
                out error);

            // On success the description shows the in-use and served counts; otherwise it
            // describes the status code.
            if (ServerLicenseStatus == LicenseStatus.Ok)
            {
                StatusDescription = string.Format(Application.Current.TryFindResource("CountFloatingLicensesInUse").ToString(), inUse, served);
            }
            else
            {
                // The error code is passed as text only when non-zero: 0 gives null and 15 gives
                // "15".
                StatusDescription = LicenseUtilities.GetStatusDescription(
                    ServerLicenseStatus,
                    error == 0 ? null : error.ToString());
            }

            // Rebuilds the visible list using the current search text.
            CreateItemsFromLicenses();
            NotifyOfPropertyChange(() => ServerLicenseStatus);
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            // Return reruns the filter even when the search text is unchanged.
            if (e.Key == Key.Return)
                PerformSearch();
        }

        /// <summary>
        /// The token source is never cancelled, so GetSaveDataTable always returns a full table
        /// here; the tab separates the copied columns.
        /// </summary>
        public void Copy()
        {
            // Create the data table here to make sure all the text is correctly localized.
            LicenseServerStatusUtilities.CopyText(GetSaveDataTable(new CancellationTokenSource()), "\t", StatusDescription);
        }
        public void Export()
        {
            var s = FileFolderPicker.SaveFile(
                Application.Current.TryFindResource("ServerStatusTitle").ToString(),
                null,
                null,
                FileFiltersUtilities.ExportDataFilter,
                Application.Current.TryFindResource("SaveAsDialog").ToString());

            // An empty result from the save dialog, for example after cancelling it, ends the
            // export.
            if (string.IsNullOrWhiteSpace(s))
                return;

            // On failure the message names the chosen file and adds the error text and details.
            IOUtilities.DoActionWithFile(p =>
            {
                if (!LicenseServerStatusUtilities.Save(
                    p,
                    GetSaveDataTable(new CancellationTokenSource()),
                    "Version",
                    ApplicationProperties.StringVersion,
                    string.Format(Application.Current.TryFindResource("ExportLicenseServerStatusInformationHeader").ToString(),
                        "SpinFire Insight"),
                    StatusDescription,
                    out var error))
                {
                    MessageBox.Show(new ErrorData(
                        string.Format(Application.Current.TryFindResource("FailedToExportFile").ToString(), s) + Environment.NewLine + error.Message,
                        error.Details));
                }
            }, s);
        }

        /// <summary>
        /// Builds the export datatable.
        /// This method is needed because all the localized text need to be created on the UI thread.
        /// </summary>
        /// <returns></returns>
        public DataTable GetSaveDataTable(CancellationTokenSource cancellationTokenSource)
        {
            // The same culture sets the table's Locale and the date format used for the cells.
            var ci = ApplicationProperties.CurrentCultureInfo;
            var dt = new DataTable()
            {
                Locale = ci,
            };

            // The resize list is added by reference and filled in the column loop, so it ends up
            // holding every column index.
            dt.ExtendedProperties.Add("DataSource", TableModel.DataSource.LicenseServerStatus);

            var resizeIndexes = new List<int>();
            dt.ExtendedProperties.Add("ColumnsToResize", resizeIndexes);

            if (licenseUsageListView == null)
                return dt;

            // The GridView is read on the UI thread because it belongs to the view.
            var gv = TaskUtilities.ExecuteOnUIThread(GetLicenseServerStatusListViewGridView);

            if (gv == null)
                return dt;

            // Create the columns.
            for (int i = 0; i < gv.Columns.Count; i++)
            {
                // Returning null rather than a partial table marks the build as cancelled.
                if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
                    return null;

                var column = gv.Columns[i];
                resizeIndexes.Add(i);

                // NOTE: This has to be executed on the UI thread because the column headers belong to the UI.
                var dataColumn = TaskUtilities.ExecuteOnUIThread(() =>
                    new DataColumn()
                    {
                        ColumnName = Tags.GetTag(column)?.ToString(),
                        Caption = ((GridViewColumnHeader)column.Header).Content?.ToString(),
                    });
                    // Cells are later written by ColumnName, which comes from the column's tag,
                    // while Caption holds the visible header text.
                    dt.Columns.Add(dataColumn);
            }

            // create rows
            // Make sure to account for "Select All" being checked.
            var allSelected =
                FloatingLicenseUsers.Any(p => p.IsSelected);

            // allSelected is true when at least one item is selected; then only selected items are
            // exported, otherwise every item is. Items are read through the default view, so rows
            // follow the view's order.
            var view = CollectionViewSource.GetDefaultView(FloatingLicenseUsers) as System.Windows.Data.ListCollectionView;
            if (view == null)
                return dt;

            // For en-US this gives a pattern such as "M/d/yyyy h:mm tt".
            var dateFormat = ci.DateTimeFormat.ShortDatePattern + " " + ci.DateTimeFormat.ShortTimePattern;

            for (int i = 0; i < FloatingLicenseUsers.Count; i++)
            {
                if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
                    return null;

                // getting collection item and checking bool.
                if (view.GetItemAt(i) is FloatingLicenseUserItemViewModel collectionItem
                    && (!allSelected || collectionItem.IsSelected))
                {
                    var row = dt.NewRow();

                    // populate the row.
                    foreach (DataColumn column in dt.Columns)
                    {
                        // The item formats its own value for each column key, using the date
                        // format and culture.
                        row[column.ColumnName] = 
                            collectionItem.GetFormattedDataValue(column.ColumnName, dateFormat, ci);
                    }

                    dt.Rows.Add(row);
                }
            }
            return dt;
        }

        /// <summary>
        /// Shared setup for both public constructors: it stores the server details and creates the
        /// empty list and the busy indicator.
        /// </summary>
        private LicenseServerStatusViewModel(string serverName, string serverId, string serverPort, EventAggregator eventAgg)
        {
            this.eventAgg = eventAgg;
            licenseUsageItemViewModels = new BindableCollection<FloatingLicenseUserItemViewModel>();

            this.serverName = serverName;
            this.serverId = serverId;
            this.serverPort = serverPort;

            // The busy indicator listens on the same aggregator that GetLicenseServerStatus passes
            // to the task helper.
            busyIndicatorViewModel = new BusyIndicatorViewModel(this.eventAgg, true);
        }

        internal LicenseServerStatusViewModel(
            List<FloatingLicenseUserItem> floatingLicenseUsers,
            int inUse,
            int served,
            string serverName = null,
            string serverId = null,
            string serverPort = null) 
            : this(
                  serverName ?? Settings.Default.ServerName,
                  serverId ?? Settings.Default.ServerId,
                  serverPort ?? Settings.Default.ServerPort,
                  new EventAggregator())
        {
            // Just use what was provided to us.
            if (floatingLicenseUsers == null)
            {
                // With no list supplied it falls back to querying the server.
                GetLicenseServerStatus();
            }
            else
            {
                // The supplied list is used as given; ServerLicenseStatus keeps its default value.
                this.floatingLicenseUserItems = floatingLicenseUsers;
                StatusDescription = string.Format(Application.Current.TryFindResource("CountFloatingLicensesInUse").ToString(), served, inUse);
                CreateItemsFromLicenses();
                NotifyOfPropertyChange(() => ServerLicenseStatus);
            }
        }

        /// <summary>
        /// Constructor overload for defining the server information.
        /// A null value in any of the parameters will result in the value being set to the default property.
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="serverId"></param>
        /// <param name="serverPort"></param>
        public LicenseServerStatusViewModel(string serverName = null, string serverId = null, string serverPort = null)
        :this(
            serverName ?? Settings.Default.ServerName,
            serverId ?? Settings.Default.ServerId,
            serverPort ?? Settings.Default.ServerPort,
            new EventAggregator())
        {
            // This overload always queries the server.
            GetLicenseServerStatus();
        }

        private GridView GetLicenseServerStatusListViewGridView()
        {
            // Returns null when the list's view is not a GridView, and GetSaveDataTable then
            // returns an empty table.
            return licenseUsageListView.View as GridView;
        }
    }
}
