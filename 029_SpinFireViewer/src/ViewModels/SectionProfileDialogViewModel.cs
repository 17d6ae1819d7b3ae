/*
 * Shows the profiles of a section cut in a list with visibility check boxes, and copies or exports
 * the visible rows as a table. Activation captures the selected 3D view, keeps a clone of its
 * geometry data and turns profile display on. Deactivation turns profiles off, restores the saved
 * assembly item states, re-applies them to the view and deletes the profiles. The list control is
 * found by name when the view loads; it is then used both to build the export table and to mirror
 * selection messages from the graphics side. CreateUserView can hand the current view to a new
 * user view, after which _graphics3DView is null, so deactivation leaves that view alone.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.UI.Graphics.Messages;
using SpinFire.Viewer.Messages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.ViewModels
{
    public class SectionProfileDialogViewModel : Screen, IExportTableModel, IHandle<SectionProfileMultiSelectMessage>, IHandle<SectionProfileSelectedMessage>, IHandle<UpdateLanguageMessage>
    {
        #region Fields

        /// <summary>
        /// Keeps at most two decimals and drops trailing zeros, in the current culture: 3.14159
        /// gives "3.14", 2.50 gives "2.5" and 4 gives "4".
        /// </summary>
        private const string _doubleFormat = "{0:0.##}";

        private readonly IEventAggregator _events;
        private readonly Graphics3DModel _graphics3DModel;
        private readonly SectionCutModel _sectionCutModel;
        private readonly SectionViewModel _sectionViewModel;

        /// <summary>
        /// Stays null until OnViewLoaded finds the "ProfileList" element; before then the export
        /// table is empty and no columns are added.
        /// </summary>
        private ListView _profileListView;

        /// <summary>
        /// Language key seen at the last activation; null means the title has not been set yet.
        /// </summary>
        private string _currentCulture;

        /// <summary>
        /// The view in which profiles were turned on; it becomes null once handed to a user view,
        /// which skips the restore on deactivation.
        /// </summary>
        private Graphics3DView _graphics3DView;
        /// <summary>
        /// Clone of the view's geometry data taken before profiles were shown, used to restore the
        /// item states afterwards.
        /// </summary>
        private GeometryData _geometryData;

        private readonly BindableCollection<SectionProfileViewModel> _items;

        #endregion

        #region Properties

        public BindableCollection<SectionProfileViewModel> Items => _items;

        /// <summary>
        /// Three-state header check box: true when every profile is visible, false when none is,
        /// null when mixed. An empty list gives true.
        /// </summary>
        public bool? CheckAll
        {
            get
            {
                bool anyNotVisible = Items.Any(a => !a.IsVisible);
                bool anyVisible = Items.Any(a => a.IsVisible);

                if (anyNotVisible && anyVisible)
                    return null;

                return !anyNotVisible;
            }

            // The assigned value is ignored; the target comes from the current state. If all are
            // visible, all are hidden; if none or some are visible, all are shown. For example,
            // with 2 of 3 visible, CheckAll is null, so isVisible is true and all three become
            // visible.
            set
            {
                bool isVisible = !(CheckAll ?? false);

                foreach (SectionProfileViewModel sectionProfileViewModel in Items)
                    sectionProfileViewModel.IsVisible = isVisible;

                NotifyOfPropertyChange(() => IsAnyVisible);
            }
        }

        public bool IsAnyVisible => Items.Any(a => a.IsVisible);

        #endregion

        #region Methods

        private void UpdateDisplayName()
        {
            DisplayName = Application.Current.TryFindResource("SectionProfileDialogTitle").ToString();
        }

        /// <summary>
        /// The clone is taken before profiles are toggled on, so the saved states are those from
        /// before any profile was shown.
        /// </summary>
        private void EnableProfileView()
        {
            _graphics3DView = _graphics3DModel.SelectedGraphics3DView;

            _geometryData = _graphics3DView.GeometryData.Clone();

            _sectionCutModel.ToggleProfilesInView(_graphics3DView, true);
        }

        /// <summary>
        /// No-op when no view is held. The keys of the geometry data in use just before the restore
        /// decide which items get their states re-applied after the saved states are put back.
        /// </summary>
        private void DisableProfileView()
        {
            if (_graphics3DView != null)
            {
                // remove profiles from current view
                GeometryData currentGeometryData = _graphics3DView.GeometryData;

                _sectionCutModel.ToggleProfilesInView(_graphics3DView, false);

                _graphics3DView.AddGeometryData(_geometryData.AssemblyItemStatesByAssemblyItemModel, false);

                _graphics3DModel.ApplyAssemblyStatesToView(_graphics3DView,
                                                            currentGeometryData.AssemblyItemStatesByAssemblyItemModel.Keys.ToList(), true);

                // Also resets the profile face colours.
                _sectionCutModel.ResetProfileFacesColor(true);
            }
        }

        /// <summary>
        /// Passed to NewUserView as a callback. It restores the old view first, then turns the
        /// selected view into a cross-section view whose geometry data is wrapped in
        /// SectionProfilesGeometryData, and re-applies states for the items the view had before the
        /// wrap.
        /// </summary>
        private void DisableDraggingToViewGroup()
        {
            DisableProfileView();

            Graphics3DView graphics3DView = _graphics3DModel.SelectedGraphics3DView;

            graphics3DView.SetCrossSectionView();

            GeometryData currentGeometryData = graphics3DView.GeometryData;

            graphics3DView.GeometryData = new SectionProfilesGeometryData(graphics3DView.GeometryData);

            _graphics3DModel.ApplyAssemblyStatesToView(graphics3DView,
                                                        currentGeometryData.AssemblyItemStatesByAssemblyItemModel.Keys.ToList(), true);
        }

        /// <summary>
        /// Converts from the model's default length unit to its current LengthUnit before
        /// formatting; for example, a converted 12.3456 becomes "12.35".
        /// </summary>
        public string FormatDoubleValue(double value)
        {
            return string.Format(_doubleFormat, _graphics3DModel.ConvertLengthFromDefaultToSpecifiedUnit(value, _graphics3DModel.LengthUnit));
        }

        /// <summary>
        /// Builds the copy or export table from the grid's columns and the visible rows. WPF
        /// control reads go through ExecuteOnUIThread, so this can be called from a worker thread.
        /// Returns null when cancellation is requested mid-way, and returns an empty table that
        /// still carries its extended properties when there is no list or grid view.
        /// </summary>
        public DataTable GetSaveDataTable(CancellationTokenSource cancellationTokenSource)
        {
            DataTable dataTable = new DataTable();

            // Need this in order to market the DataTable has been generated for given views
            dataTable.Locale = CultureInfo.CurrentCulture;

            // Extended properties carry metadata for the export code; the list below is stored by
            // reference, so column indexes added later in the loop are visible through the
            // property.
            dataTable.ExtendedProperties.Add("DataSource", TableModel.DataSource.SectionProfiles);

            List<int> columnsToResize = new List<int>();

            dataTable.ExtendedProperties.Add("ColumnsToResize", columnsToResize);

            if (_profileListView == null)
                return dataTable;

            GridView gridView = TaskUtilities.ExecuteOnUIThread(GetGridView);

            if (gridView == null)
                return dataTable;

            for (int i = 0; i < gridView.Columns.Count; i++)
            {
                if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
                    return null;

                GridViewColumn column = gridView.Columns[i];

                columnsToResize.Add(i);

                // The column name is the Tags value attached to the GridViewColumn and the caption
                // is the header's content; both are WPF objects, hence the UI-thread call.
                DataColumn dataColumn = TaskUtilities.ExecuteOnUIThread(() => new DataColumn
                {
                    ColumnName = Tags.GetTag(column)?.ToString(),
                    Caption = ((GridViewColumnHeader)column.Header).Content?.ToString()
                });

                // don't export visibility
                if (!dataColumn.ColumnName.Equals(nameof(SectionProfileViewModel.IsVisible)))
                    dataTable.Columns.Add(dataColumn);
            }

            // Rows follow the order in which the list control presents its items, and hidden
            // profiles are left out.
            foreach (SectionProfileViewModel sectionProfileViewModel in _profileListView.Items)
            {
                if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
                    return null;

                // Only retrieve if the item is visible
                if (sectionProfileViewModel.IsVisible)
                {
                    DataRow dataRow = dataTable.NewRow();

                    foreach (DataColumn dataColumn in dataTable.Columns)
                    {
                        // Each cell is read from the profile model by the column's tag name, so
                        // the column tags must match property names that the model understands.
                        object data = sectionProfileViewModel.GetPropertyValue(dataColumn.ColumnName);

                        dataRow[dataColumn.ColumnName] = data;
                    }

                    dataTable.Rows.Add(dataRow);
                }
            }

            return dataTable;
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            // Looks up the named ListView in the loaded view; if the element is missing or not a
            // ListView, the field stays null.
            if (view is FrameworkElement locationElement)
                _profileListView = locationElement.FindName("ProfileList") as ListView;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // check culture on last activate
            if (_currentCulture == null || !_currentCulture.Equals(Settings.Default.LanguageKey))
            {
                _currentCulture = Settings.Default.LanguageKey;

                OnLanguageChanged();
            }

            _events.Subscribe(this);

            // Must run before the Update call below, which uses the _graphics3DView captured here.
            EnableProfileView();

            _graphics3DView.Update();

            // Publishes a true DisableCrossSectionViewMessage while the dialog is active;
            // OnDeactivate publishes false first thing.
            _events.PublishOnUIThread(new DisableCrossSectionViewMessage(true));
        }

        protected override void OnDeactivate(bool close)
        {
            _events.PublishOnUIThread(new DisableCrossSectionViewMessage(false));

            // Skipped when the view was handed to a user view, so that view keeps its profiles.
            if (_graphics3DView != null)
            {
                DisableProfileView();

                _graphics3DView.Update();

                _sectionCutModel.DeleteProfiles();
            }

            _events.Unsubscribe(this);

            base.OnDeactivate(close);
        }

        /// <summary>
        /// Brings the list control's selection in line with each item's IsSelected flag, adding or
        /// removing only where the two differ.
        /// </summary>
        public void Handle(SectionProfileMultiSelectMessage message)
        {
            foreach (SectionProfileViewModel sectionProfileViewModel in Items)
            {
                if (sectionProfileViewModel.IsSelected)
                {
                    if (!_profileListView.SelectedItems.Contains(sectionProfileViewModel))
                        _profileListView.SelectedItems.Add(sectionProfileViewModel);
                }
                else
                {
                    if (_profileListView.SelectedItems.Contains(sectionProfileViewModel))
                        _profileListView.SelectedItems.Remove(sectionProfileViewModel);
                }
            }    
        }

        public void Handle(SectionProfileSelectedMessage message)
        {
            // clear current selection
            if (message.SectionProfileModel == null)
            {
                _profileListView.SelectedItems.Clear();

                return;
            }

            SectionProfileViewModel sectionProfileViewModel = new SectionProfileViewModel(message.SectionProfileModel);

            if (!_profileListView.SelectedItems.Contains(sectionProfileViewModel))
                _profileListView.SelectedItems.Add(sectionProfileViewModel);
        }

        public void Handle(UpdateLanguageMessage message)
        {
            OnLanguageChanged();
        }

        /// <summary>
        /// After a row's check box changes, re-evaluates the bound header state and the any-visible
        /// flag.
        /// </summary>
        public void OnVisibilityClick()
        {
            NotifyOfPropertyChange(() => IsAnyVisible);
            NotifyOfPropertyChange(() => CheckAll);
        }

        public void OnRightClick()
        {
            // The context menu is requested only when at least one profile is selected, and it is
            // given the section view model.
            if (Items.Any(a => a.IsSelected))
                _events.PublishOnUIThread(new ContextMenuMessage("SectionProfileContextMenu", _sectionViewModel));
        }

        public void OnLanguageChanged()
        {
            UpdateDisplayName();
        }

        public void OnSelectionChanged()
        {
            // Asks the graphics model to redraw its canvas after the list selection changes.
            _graphics3DModel.UpdateCanvas();
        }

        public void Copy()
        { 
            // A fresh token is never cancelled, so the full table is copied as tab-separated text.
            ExportDataTableBaseModel.CopyText(GetSaveDataTable(new CancellationTokenSource()), "\t");
        }

        public void CreateUserView()
        {
            // When NewUserView reports success, the view belongs to the new user view, so the
            // dialog forgets it and deactivation will neither restore it nor delete its profiles.
            if (_sectionViewModel.Document3DBrowserViewModel.Browser3DViewsViewModel.UserViewGroupViewModel.NewUserView(DisableDraggingToViewGroup, Application.Current.TryFindResource("SectionProfiles").ToString(), true))
                _graphics3DView = null;
        }

        public void Export()
        {
            SectionProfileDataExportModel dataExportModel = new SectionProfileDataExportModel();

            // set the file path
            if (!dataExportModel.GetExportSavePath(_graphics3DModel.FilePath))
                return;

            // Hands this dialog to the document view model as the IExportTableModel that supplies
            // the table.
            _sectionViewModel.Document3DBrowserViewModel.Document3DViewModel.ExportTableData(this, dataExportModel);
        }

        #endregion

        #region Constructors

        public SectionProfileDialogViewModel(IEventAggregator events, Graphics3DModel graphics3DModel, List<SectionProfileModel> sectionProfileModels, SectionViewModel sectionViewModel)
        {
            _events = events;

            _graphics3DModel = graphics3DModel;

            _sectionCutModel = graphics3DModel.SectionCutModel;

            _sectionViewModel = sectionViewModel;

            // One view model per profile model, in the given order; no graphics state is touched
            // until activation.
            _items = new BindableCollection<SectionProfileViewModel>();

            // convert models to view models for binding
            foreach (SectionProfileModel sectionProfileModel in sectionProfileModels)
                Items.Add(new SectionProfileViewModel(sectionProfileModel));
        }

        /// <summary>
        /// Called through ExecuteOnUIThread; returns null when the list uses a view other than a
        /// GridView.
        /// </summary>
        private GridView GetGridView()
        {
            return _profileListView.View as GridView;
        }

        #endregion
    }
}
