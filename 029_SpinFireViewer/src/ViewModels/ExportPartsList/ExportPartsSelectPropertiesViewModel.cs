/*
 * Backs a dialog where the user picks which columns of the exported parts list are shown. Column
 * entries live in four collections that share the same ColumnTitle objects, and AllColumnTitles
 * hands the view one of them according to the owning export view model's physical-property and
 * attribute flags. While the screen is active, each IsSelected change on a column in the full
 * collection is forwarded by name to the parts list view model. Toggling physical properties,
 * adding attribute columns, and clearing or resetting the grid all reach the grid this way.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Caliburn.Micro;

namespace SpinFire.Viewer.ViewModels.ExportPartsList;

public class ExportPartsSelectPropertiesViewModel : Screen
{
    private readonly ExportPartsViewModel _exportPartsViewModel;

    private BindableCollection<ColumnTitle> _columnTitles;

    private BindableCollection<ColumnTitle> _columnTitlesWithoutPhysicalProperties;
    private BindableCollection<ColumnTitle> _columnTitlesWithoutAttributes;
    private BindableCollection<ColumnTitle> _columnTitlesWithoutAttributesAndPhysicalProperties;

    private bool _attributesColumnsAlreadyAdded;

    public BindableCollection<ColumnTitle> AllColumnTitles
    {
        // The choice follows the parent view model's flags, not this class's
        // _showPhysicalProperties field; e.g. physical off and attributes on gives the first three
        // columns plus any added attribute columns.
        get => _exportPartsViewModel.ShowPhysicalProperties switch
        {
            false when !_exportPartsViewModel.IncludePartsAttributes => _columnTitlesWithoutAttributesAndPhysicalProperties,
            true when !_exportPartsViewModel.IncludePartsAttributes  => _columnTitlesWithoutAttributes,
            false when _exportPartsViewModel.IncludePartsAttributes  => _columnTitlesWithoutPhysicalProperties,
            _                                                        => _columnTitles
        };
        // Only the full collection is replaced; the three filtered collections keep their current
        // items.
        private set
        {
            _columnTitles = value;
            NotifyOfPropertyChange(() => AllColumnTitles);
        }
    }
    
    
    private bool _showPhysicalProperties;
    public bool ShowPhysicalProperties
    {
        get => _showPhysicalProperties;
        set
        {
            // This is true only when both the old and new values are true, so the update runs on
            // every assignment except true over true; e.g. false over false still reapplies false
            // to the physical columns.
            bool hasShowPhysicalPropertiesChanged = value && _showPhysicalProperties;
            _showPhysicalProperties = value;
            if (!hasShowPhysicalPropertiesChanged) UpdateColumnVisibility();
        }
    }

    private void LoadColumnTitles()
    {
        _columnTitles = new BindableCollection<ColumnTitle>
        {
            new("OrderNumber"),
            new("Name"),
            new("Quantity"),
            new("Volume", false),
            new("SurfaceArea", false),
            new("MinimumBoxDx", false),
            new("MinimumBoxDy", false),
            new("MinimumBoxDz", false),
            new("MinimumBoxVolume", false),
            new("Weight", false)
        };
        // Copies the ten initial entries, so attribute columns appended later to _columnTitles do
        // not appear in this collection.
        _columnTitlesWithoutAttributes = new BindableCollection<ColumnTitle>(_columnTitles);
        // Both three-column collections hold the same objects as indices 0 to 2 of the full list,
        // so a selection made through one shows in all of them.
        _columnTitlesWithoutAttributesAndPhysicalProperties = new BindableCollection<ColumnTitle>() { _columnTitles[0], _columnTitles[1], _columnTitles[2] };
        _columnTitlesWithoutPhysicalProperties = new BindableCollection<ColumnTitle>() { _columnTitles[0], _columnTitles[1], _columnTitles[2] };
    }

    /// <summary>
    /// ColumnTitle raises notifications only from IsSelected, so every event reaching here is a
    /// checkbox change.
    /// </summary>
    private void OnColumnVisibilityChanged(object item, PropertyChangedEventArgs e)
    {
        var column = (ColumnTitle)item;
        _exportPartsViewModel.ExportPartsListViewModel.UpdateColumnVisibility(column.Name, column.IsSelected);
    }

    private void UpdateColumnVisibility()
    {
        foreach (ColumnTitle columnTitle in _columnTitles)
        {
            if (columnTitle.Name.Equals("Volume") || columnTitle.Name.Equals("SurfaceArea") || columnTitle.Name.Equals("Weight") || 
                columnTitle.Name.Equals("MinimumBoxDx")|| columnTitle.Name.Equals("MinimumBoxDy")|| columnTitle.Name.Equals("MinimumBoxDz")||columnTitle.Name.Equals("MinimumBoxVolume"))
            {
                // Each assignment raises PropertyChanged, which is forwarded to the grid while the
                // screen is active.
                columnTitle.IsSelected = _showPhysicalProperties;
            }
        }
    }

    private void ListenToColumnCheckbox()
    {
        foreach (var columnTitle in _columnTitles)
        {
            columnTitle.PropertyChanged += OnColumnVisibilityChanged;
        }
    }
    
    private void StopListeningToColumnCheckbox()
    {
        foreach (var columnTitle in _columnTitles)
        {
            columnTitle.PropertyChanged -= OnColumnVisibilityChanged;
        }
    }

    protected override void OnActivate()
    {
        // Subscribes the items present in the full collection at the moment of activation.
        ListenToColumnCheckbox();
    }
    
    protected override void OnDeactivate(bool close)
    {
        // Unsubscribing stops a closed dialog from pushing further visibility changes to the grid.
        StopListeningToColumnCheckbox();
        base.OnDeactivate(close);
    }
    
    public static void OpenExportPartsSelectPropertiesSystemDialog(IWindowManager windowManager, ExportPartsSelectPropertiesViewModel exportPartsSelectPropertiesViewModel)
    {
        // The title text comes from the application resource keyed "SelectColumns", and ShowDialog
        // opens the screen modally.
        exportPartsSelectPropertiesViewModel.DisplayName = Application.Current.TryFindResource("SelectColumns").ToString();
        windowManager.ShowDialog(exportPartsSelectPropertiesViewModel);
    }

    public void AddAttributesColumns()
    {
		// Later calls do not create columns again; they reselect the existing ones whose names are
		// still translation keys.
		if(_attributesColumnsAlreadyAdded) 
        {
			foreach (var columnTitle in _columnTitles.Where(a => _exportPartsViewModel.ExportPartsListViewModel.ColumnTranslation.Keys.Contains(a.Name)))
			{
				columnTitle.IsSelected = true;
			}
			return;
		}
		
		// On the first call, each ColumnTranslation key becomes a column that is selected by
		// default. It goes into the full and no-physical collections, so two keys leave the latter
		// with five items.
		foreach (var columnTitle in _exportPartsViewModel.ExportPartsListViewModel.ColumnTranslation.Keys.Select(a => new ColumnTitle(a)))
        {
            _columnTitles.Add(columnTitle);
            _columnTitlesWithoutPhysicalProperties.Add(columnTitle);
        }

        _attributesColumnsAlreadyAdded = true;
    }

    public void ClearGrid()
    {
        // Works on the collection the view currently sees, and the guard raises notifications only
        // for columns that actually change.
        foreach (var column in AllColumnTitles)
        {
            if (column.IsSelected)
                column.IsSelected = false;
        }
    }

    public void ResetGrid()
    {
        foreach (var column in AllColumnTitles)
        {
            if (!column.IsSelected)
                column.IsSelected = true;
        }
    }

    public void Cancel()
    {
        TryClose();
    }

    public ExportPartsSelectPropertiesViewModel(ExportPartsViewModel exportPartsViewModel)
    {
        _exportPartsViewModel = exportPartsViewModel;
        LoadColumnTitles();
    }

    public class ColumnTitle : PropertyChangedBase
    {
        private bool _isSelected;
        private string _name;
        private string _displayName;
        
        public string Name { get => _name; set => _name = value; }
        
        public string DisplayName { get => _displayName; set => _displayName = value; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
            }
        }

        /// <summary>
        /// Physical-property columns pass false here, so they start hidden.
        /// </summary>
        public ColumnTitle(string name, bool isSelected = true)
        {
            Name = name;
            // Falls back to the raw name when no resource with that key exists.
            DisplayName = Application.Current.TryFindResource(name)?.ToString() ?? name;
            IsSelected = isSelected;
        }
    }
}
