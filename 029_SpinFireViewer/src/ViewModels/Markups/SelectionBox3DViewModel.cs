using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Operators.Picking;
using SpinFire.Viewer.EventArguments;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Base for a box that collects parts or surfaces of the 3D scene for a tool window, the 3D
    /// twin of <see cref="SelectionBox2DViewModel"/>. Picked items arrive through
    /// SurfacePartAssemblySelectionMessage while the box's pick operator is active.
    /// </summary>
    public abstract class SelectionBox3DViewModel : PropertyChangedBase, IHandle<SurfacePartAssemblySelectionMessage>, IPickOperatorEventHandler
    {
        public delegate void OnActivatedChangedDelegate(object sender, ActivatedChangedEventArgs e);

        private readonly IEventAggregator _eventAggregator;
        private readonly AssemblyItemSelectionWindowViewModel _selectionWindowViewModel;
        private bool _selectionEnabled;
        private AssemblyItemModel _currentlySelectedItem;
        private bool _removeEnabled;
        private string _name;
        protected BindableCollection<AssemblyItemModel> _selectedItems;

        protected readonly Interactive3DCanvas _interactive3DCanvas;
        protected readonly int _numberOfItemsToSelect;
        protected readonly bool _enableHighlightingOnSelect;

        public event OnActivatedChangedDelegate OnActivatedChanged;

        public SelectionBox3DViewModel PairedSelectionGroup { get; set; }

        public BindableCollection<AssemblyItemModel> SelectedItems
        {
            get => _selectedItems;
            set
            {
                if (_selectedItems != value)
                {
                    _selectedItems = value;
                    NotifyOfPropertyChange(() => SelectedItems);
                    OnSelectedItemsSet(_selectedItems);
                }
            }
        }

        public AssemblyItemModel CurrentlySelectedItem
        {
            get => _currentlySelectedItem;
            set
            {
                _currentlySelectedItem = value;
                RemoveEnabled = _currentlySelectedItem != null;
            }
        }

        public bool RemoveEnabled
        {
            get => _removeEnabled;
            set
            {
                _removeEnabled = value;
                NotifyOfPropertyChange(() => RemoveEnabled);
            }
        }

        public virtual bool ClearEnabled => _selectedItems.Count != 0;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        public bool IsComplete => SelectedItems.Count == _numberOfItemsToSelect;

        public bool SelectionEnabled
        {
            get => _selectionEnabled;
            set
            {
                if (_selectionEnabled != value)
                {
                    SetSelectionEnabled(value);
                }

                NotifyOfPropertyChange(() => SelectionEnabled);
            }
        }

        protected abstract void Select();

        public abstract bool IsAssemblyItemValid(AssemblyItemModel assemblyModel);

        /// <summary>
        /// Starts or cancels picking and records the new state.
        /// </summary>
        protected virtual void SetSelectionEnabled(bool selectionEnabled)
        {
            if (selectionEnabled)
            {
                Select();
            }
            else
            {
                _interactive3DCanvas.CancelMeasurements();
            }

            _selectionEnabled = selectionEnabled;
            OnSelectionEnabledChanged(_selectionEnabled);
        }

        protected virtual void OnSelectedItemsSet(BindableCollection<AssemblyItemModel> selectedItems)
        {
        }

        protected virtual void OnSelectionEnabledChanged(bool selectionEnabled)
        {
        }

        protected virtual void SetSelectedStyle(AssemblyItemModel assemblyItem, bool isSelected)
        {
        }

        /// <summary>
        /// Refreshes the hidden-state text of the listed items when an item's visibility changes.
        /// </summary>
        public void UpdateInvisibleStateForAssemblyItem(object sender, AssemblyItemModel assemblyItemModel)
        {
            NotifyOfPropertyChange(() => SelectedItems);
        }

        void IPickOperatorEventHandler.OnActivate(PickOperator3DBase pickOperator)
        {
            _selectionEnabled = true;
            NotifyOfPropertyChange(() => SelectionEnabled);
            _eventAggregator.Subscribe(this);

            if (PairedSelectionGroup != null)
            {
                PairedSelectionGroup.SelectionEnabled = false;
            }

            _selectionWindowViewModel.SelectionBoxUpdated();
            OnActivatedChanged?.Invoke(this, new ActivatedChangedEventArgs(true));
        }

        void IPickOperatorEventHandler.OnDeactivate(PickOperator3DBase pickOperator)
        {
            _selectionEnabled = false;
            NotifyOfPropertyChange(() => SelectionEnabled);
            _eventAggregator.Unsubscribe(this);

            _selectionWindowViewModel.SelectionBoxUpdated();
            OnActivatedChanged?.Invoke(this, new ActivatedChangedEventArgs(false));
        }

        void IPickOperatorEventHandler.OnPick()
        {
        }

        public virtual void Clear()
        {
            _interactive3DCanvas.Graphics3DModel.UpdateHighlightForMeasurement(SelectedItems.ToList(), false);

            foreach (var assemblyItem in SelectedItems)
            {
                SetSelectedStyle(assemblyItem, false);
            }

            _selectedItems.Clear();
            SelectionEnabled = false;
            NotifyOfPropertyChange(() => ClearEnabled);
            _selectionWindowViewModel.SelectionBoxUpdated();
        }

        public virtual void Remove()
        {
            _interactive3DCanvas.Graphics3DModel.UpdateHighlightForMeasurement(new List<AssemblyItemModel> { CurrentlySelectedItem }, false);

            SetSelectedStyle(CurrentlySelectedItem, false);
            _selectedItems.Remove(CurrentlySelectedItem);
            if (PairedSelectionGroup != null && PairedSelectionGroup.SelectionEnabled)
            {
                PairedSelectionGroup.Select();
            }

            NotifyOfPropertyChange(() => ClearEnabled);
            _selectionWindowViewModel.SelectionBoxUpdated();
        }

        public void Handle(SurfacePartAssemblySelectionMessage message)
        {
            var item = message.AssemblyItem;

            if (IsAssemblyItemValid(item) && _selectedItems.Count < _numberOfItemsToSelect)
            {
                _selectedItems.Add(item);
                item.IsSelectedForMeasurement = _enableHighlightingOnSelect;
                if (_enableHighlightingOnSelect)
                {
                    _interactive3DCanvas.Graphics3DModel.UpdateHighlightForMeasurement(new List<AssemblyItemModel> { item }, true);
                }

                NotifyOfPropertyChange(() => ClearEnabled);
                SetSelectedStyle(item, true);
                NotifyOfPropertyChange(() => SelectedItems);
            }

            _selectionWindowViewModel.SelectionBoxUpdated();
        }

        protected SelectionBox3DViewModel(AssemblyItemSelectionWindowViewModel selectionWindow, IEventAggregator events,
            Interactive3DCanvas interactive3DCanvas, string name, bool enableHighlightingOnSelect = true, int numberOfItemsToSelect = -1)
        {
            _selectionWindowViewModel = selectionWindow;
            _eventAggregator = events;
            _interactive3DCanvas = interactive3DCanvas;
            _enableHighlightingOnSelect = enableHighlightingOnSelect;
            _selectedItems = new BindableCollection<AssemblyItemModel>();
            _numberOfItemsToSelect = numberOfItemsToSelect < 0 ? int.MaxValue - 1 : numberOfItemsToSelect;
            Name = name;
        }
    }
}
