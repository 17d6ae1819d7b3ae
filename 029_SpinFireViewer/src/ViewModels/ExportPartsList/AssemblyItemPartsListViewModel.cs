using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.ExportPartsList
{
    /// <summary>
    /// One row of the parts list tree of the archive export: an assembly (its children are rows
    /// too), a part (<see cref="PartsItemPartsListViewModel"/>) or the scene
    /// (<see cref="SceneItemPartsListViewModel"/>). It shows the item's order number, quantity,
    /// physical properties and attribute values.
    /// </summary>
    public class AssemblyItemPartsListViewModel : PropertyChangedBase, ISelectable, ITreeSort
    {
        private readonly string _name;
        private int _orderNumber;
        private int _quantity;
        private bool _showPhysicalProperties;
        private bool _isSelected;
        private List<AttributesModel> _partAttributes = new List<AttributesModel>();
        private Dictionary<string, string> _attributesValuesByDesignation = new Dictionary<string, string>();

        public AssemblyBranchItemModel AssemblyBranchItemModel { get; }

        public AssemblyItemPartsListViewModel Parent { get; }

        public BindableCollection<AssemblyItemPartsListViewModel> Children { get; } = new BindableCollection<AssemblyItemPartsListViewModel>();

        public ExportPartsListViewModel ExportPartsListViewModel { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
            }
        }

        public bool CanBeSelected => true;

        ISelectable ISelectable.Parent => Parent;

        public string Name => _name ?? AssemblyBranchItemModel.Name;

        /// <summary>
        /// Depth in the tree: the scene is level 0, its children level 1.
        /// </summary>
        public int Level => Parent == null ? 0 : Parent.Level + 1;

        public int OrderNumber
        {
            get => _orderNumber;
            set
            {
                _orderNumber = value;
                NotifyOfPropertyChange(() => OrderNumber);
            }
        }

        public int Quantity
        {
            get => _quantity;
            set
            {
                _quantity = value;
                NotifyOfPropertyChange(() => Quantity);
            }
        }

        public bool ShowPhysicalProperties
        {
            get => _showPhysicalProperties;
            set
            {
                _showPhysicalProperties = value;
                NotifyOfPropertyChange(() => ShowPhysicalProperties);
            }
        }

        public string FormattedVolume => Graphics3DModel.GetFormattedVolume(AssemblyBranchItemModel.Volume);

        public string FormattedSurfaceArea => Graphics3DModel.GetDisplayArea(AssemblyBranchItemModel.SurfaceArea, true, false);

        public string FormattedWeight => Graphics3DModel.GetFormattedWeight(AssemblyBranchItemModel.Weight);

        public string FormattedMinimumBoxDx => Graphics3DModel.GetDisplayLength(AssemblyBranchItemModel.MinimumBoxDx, true, false);

        public string FormattedMinimumBoxDy => Graphics3DModel.GetDisplayLength(AssemblyBranchItemModel.MinimumBoxDy, true, false);

        public string FormattedMinimumBoxDz => Graphics3DModel.GetDisplayLength(AssemblyBranchItemModel.MinimumBoxDz, true, false);

        public string FormattedMinimumBoxVolume => Graphics3DModel.GetFormattedVolume(AssemblyBranchItemModel.MinimumBoxVolume);

        /// <summary>
        /// Attribute values keyed by the column key the parts list gave each attribute designation.
        /// </summary>
        public Dictionary<string, string> AttributesValuesByDesignation
        {
            get => _attributesValuesByDesignation;
            private set
            {
                _attributesValuesByDesignation = value;
                NotifyOfPropertyChange(() => AttributesValuesByDesignation);
            }
        }

        private Graphics.Graphics3DModel Graphics3DModel => AssemblyBranchItemModel.Graphics3DModel;

        /// <summary>
        /// Two rows stand for the same part when their items share one prototype.
        /// </summary>
        public bool IsPrototypeEqualTo(AssemblyItemPartsListViewModel other)
        {
            var prototypeId = AssemblyBranchItemModel.PrototypeId;
            return other != null && !string.IsNullOrEmpty(prototypeId) && prototypeId == other.AssemblyBranchItemModel.PrototypeId;
        }

        public bool AncestorInList(List<AssemblyItemPartsListViewModel> items)
        {
            return Parent != null && (items.Contains(Parent) || Parent.AncestorInList(items));
        }

        /// <summary>
        /// Reads the item's attributes and gives each new designation a column of the parts list.
        /// </summary>
        public void GetPartAttributes()
        {
            _partAttributes = AssemblyBranchItemModel.GetAttributes();
            foreach (var attribute in _partAttributes.Where(a => !ExportPartsListViewModel.ColumnTranslation.ContainsKey(a.Name)))
            {
                ExportPartsListViewModel.AddColumnToTranslation(attribute.Name);
            }
        }

        public void UpdateAttributeCollection()
        {
            AttributesValuesByDesignation = _partAttributes
                .Where(a => ExportPartsListViewModel?.ColumnTranslation.ContainsKey(a.Name) == true)
                .GroupBy(a => ExportPartsListViewModel.ColumnTranslation[a.Name])
                .ToDictionary(g => g.Key, g => g.First().Value);
        }

        /// <summary>
        /// Builds the rows below this one: parts become leaf rows, assemblies read their own children.
        /// </summary>
        protected void ReadChildren()
        {
            foreach (var child in AssemblyBranchItemModel.Children.Where(c => c.AssemblyBranchItemModel != null))
            {
                if (child.Type == AssemblyItemModel.AssemblyItemType.Part)
                {
                    Children.Add(new PartsItemPartsListViewModel(child.AssemblyBranchItemModel, this));
                }
                else
                {
                    var assemblyRow = new AssemblyItemPartsListViewModel(child.AssemblyBranchItemModel, this, null);
                    assemblyRow.ReadChildren();
                    Children.Add(assemblyRow);
                }
            }
        }

        /// <summary>
        /// The value the parts list sorts and saves a column by: the row's property of the column's
        /// key (OrderNumber, Name, Quantity), else the item's (Volume, Weight, MinimumBoxDx, ...).
        /// </summary>
        object ITreeSort.GetSortingValue(string propertyName)
        {
            return GetType().GetProperty(propertyName)?.GetValue(this, null)
                ?? (AssemblyBranchItemModel == null ? null : typeof(AssemblyBranchItemModel).GetProperty(propertyName)?.GetValue(AssemblyBranchItemModel, null));
        }

        public AssemblyItemPartsListViewModel(AssemblyBranchItemModel assemblyBranchItemModel, AssemblyItemPartsListViewModel parent, string name)
        {
            AssemblyBranchItemModel = assemblyBranchItemModel;
            Parent = parent;
            _name = name;
        }
    }
}
