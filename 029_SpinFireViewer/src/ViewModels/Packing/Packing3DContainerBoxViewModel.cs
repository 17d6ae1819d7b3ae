/*
 * Keeps the list of packing containers, the selected container and the padding limits that follow
 * from that selection. The constructor loads containers through Packing3DContainerUtilities.Load
 * and picks the container named in the saved Viewer3DSettings value, or else the first one.
 * Setting SelectedContainer stores its name and resets the padding maxima. It then asks the owning
 * Packing3DViewModel to refresh its containers and, while the results window is closed, to redraw
 * the preview. Column-header clicks sort the ListView captured by OnContainerListViewLoaded and
 * move a triangle adorner onto the clicked header.
 */
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics;
using SpinFire.UI.Graphics.Canvases;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace SpinFire.Viewer.ViewModels.Packing
{
    public class Packing3DContainerBoxViewModel : PropertyChangedBase
    {
        private readonly IEventAggregator _eventAggregator;
        private Packing3DViewModel Packing3DViewModel { get { return _packing3DViewModel; } }

        private Interactive3DCanvas _interactive3DCanvas;
        private BindableCollection<Packing3DContainerViewModel> _containers;
        /// <summary>
        /// Selection is tracked by name, not by reference, so the getter can still resolve it after
        /// _containers is replaced by a new collection.
        /// </summary>
        private string _selectedContainerName;

        private ListView _containersListView;
        private GridViewColumnHeader _containersCurrentGridViewColumnHeader;
        private Packing3DContainerBoxViewModel.GridViewSortAdorner _containersCurrentAdorner;
        /// <summary>
        /// Holds the tag of the last sorted column; a second click on the same tag flips the
        /// direction instead of resetting to ascending.
        /// </summary>
        private string _containersCurrentSortColumn;

        private readonly Packing3DViewModel _packing3DViewModel;

        private PackingParametersViewModel _dimensionPadding;
        public PackingParametersViewModel DimensionPadding
        {
            get
            {
                return _dimensionPadding;
            }
            set
            {
                _dimensionPadding = value;
            }
        }

        private bool _isSelectionOpen;
        public bool IsSelectionOpen
        {
            get
            {
                return _isSelectionOpen;
            }
            set
            {
                _isSelectionOpen = value;
            }
        }

        public BindableCollection<Packing3DContainerViewModel> Containers
        {
            get
            {
                return _containers;
            }
        }

        public Packing3DContainerViewModel SelectedContainer
        {
            get
            {
                // If the stored name matches no container, including when it is null, the first
                // container is returned, or null when the list is empty.
                if (!_containers.Any(a => a.Name == _selectedContainerName))
                {
                    return _containers.FirstOrDefault();
                }

                return _containers.First(a => a.Name == _selectedContainerName);
            }
            set
            {
                if (value != null)
                {
                    // Re-selecting a container with the current name skips the padding reset and
                    // the IsSelectionOpen change, but the refresh steps below still run.
                    if (_selectedContainerName != value.Name)
                    {
                        _selectedContainerName = value.Name;

                        IsSelectionOpen = false;

                        // This has to follow the name update, because InitializeDimensionPadding
                        // reads SelectedContainer, which resolves through _selectedContainerName.
                        InitializeDimensionPadding();

                        NotifyOfPropertyChange(() => IsSelectionOpen);
                    }
                }
                else if (_containers.Select(a => a.Name).Contains(Viewer3DSettings.Default.Selected3DPackingContainer))
                {
                    SelectedContainer = Containers.First(a => a.Name == Viewer3DSettings.Default.Selected3DPackingContainer);
                }
                else
                {
                    // When the list is empty it is replaced with the default containers, so
                    // First() has an element to return.
                    if (!_containers.Any())
                    {
                        _containers = Packing3DContainerUtilities.GetDefaultPacking3DContainers(null);
                    }
                    SelectedContainer = Containers.First();
                }

                // During construction _packing3DViewModel is assigned only after
                // InitializeContainers, so this block is skipped for the initial selection.
                if (Packing3DViewModel != null)
                {
                    Packing3DViewModel.UpdateResetEnabledFlag();
                    Packing3DViewModel.Packing3DContainerModel.AllowRefresh();

                    Packing3DViewModel.UpdateContainers();

                    if (!Packing3DViewModel.IsPackingResultsWindowOpen)
                    {
                        Packing3DViewModel.SetPreviewMode();
                        var view = (GraphicsView)_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView;
                        view.Update();
                    }
                }

                SelectedContainer?.Select(_containers);

                NotifyOfPropertyChange(() => SelectedContainer);
            }
        }

        private void InitializeDimensionPadding()
        {
            // Padding is cleared before the new maxima are applied. Without a selected container
            // only the padding is cleared.
            DimensionPadding.Clear();
            if (SelectedContainer == null)
            {
                return;
            }
            // Each padding maximum is a tenth of the matching inner dimension; for example, an
            // InnerWidth of 1200 gives a left/right maximum of 120.
            DimensionPadding.LeftRightControl.MaximumValue = SelectedContainer.InnerWidth / 10.0;
            DimensionPadding.TopBottomControl.MaximumValue = SelectedContainer.InnerHeight / 10.0;
            DimensionPadding.FrontBackControl.MaximumValue = SelectedContainer.InnerLength / 10.0;
        }

        private void InitializeContainers()
        {
            string path = null;
            // When Load returns false, _containers keeps its current contents; in the constructor
            // that is the empty collection.
            if (Packing3DContainerUtilities.Load(ref path, out var containers, out var errorData))
            {
                _containers = new BindableCollection<Packing3DContainerViewModel>(containers);

                if (_containers.Select(a => a.Name).Contains(Viewer3DSettings.Default.Selected3DPackingContainer))
                {
                    SelectedContainer = _containers.First(a => a.Name == Viewer3DSettings.Default.Selected3DPackingContainer);
                }
                else if (_containers.Count > 0)
                {
                    SelectedContainer = _containers.First();
                }
                // When the list is empty, SelectedContainer is null and the stored name becomes
                // null as well.
                _selectedContainerName = SelectedContainer?.Name;
            }
        }

        public void Clear()
        {
            // The list's items source is detached so that a Caliburn Micro update doesn't
            // unset the selected container while the containers are reloaded.
            // It is set back once InitializeContainers() has done the refresh.
            if (_containersListView != null)
            {
                _containersListView.ItemsSource = null;
            }

            InitializeContainers();
            // Called here because the setter resets padding only when the selected name changes,
            // which reloading the same saved container does not do.
            InitializeDimensionPadding();

            if (_containersListView != null)
            {
                _containersListView.ItemsSource = _containers;
            }
        }

        public void UpdateTitles()
        {
            DimensionPadding.UpdateTitles();
        }

        public void OnContainerListViewLoaded(object control)
        {
            if (control is ListView listView)
            {
                _containersListView = listView;
            }
        }

        public void OnContainerColumnHeaderClick(string tag, object sender)
        {
            // Expects OnContainerListViewLoaded to have stored the ListView first; tag is used as
            // the property name to sort by.
            var sortDescriptions = _containersListView.Items.SortDescriptions;
            var gridViewColumnHeader = sender as GridViewColumnHeader;
            var currentDirection = ListSortDirection.Ascending;

            if (string.IsNullOrEmpty(_containersCurrentSortColumn) || !_containersCurrentSortColumn.Equals(tag))
            {
                _containersCurrentSortColumn = tag;
            }
            else
            {
                if (sortDescriptions.Count > 0)
                {
                    // The direction flips because Ascending is 0 and Descending is 1: (0+1)%2
                    // gives Descending and (1+1)%2 gives Ascending.
                    currentDirection = (ListSortDirection)(((int)sortDescriptions[0].Direction + 1) % 2);
                }
            }

            if (_containersCurrentGridViewColumnHeader != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(_containersCurrentGridViewColumnHeader);
                // GetAdornerLayer can return null when the header has no adorner layer above it,
                // hence the null-conditional calls.
                layer?.Remove(_containersCurrentAdorner);
            }

            _containersCurrentGridViewColumnHeader = gridViewColumnHeader;
            _containersCurrentAdorner = new Packing3DContainerBoxViewModel.GridViewSortAdorner(_containersCurrentGridViewColumnHeader, currentDirection);
            var newLayer = AdornerLayer.GetAdornerLayer(_containersCurrentGridViewColumnHeader);
            newLayer?.Add(_containersCurrentAdorner);

            // Clearing first keeps a single sort key, so the clicked column alone decides the
            // order.
            sortDescriptions.Clear();
            sortDescriptions.Add(new SortDescription(_containersCurrentSortColumn, currentDirection));
        }

        public Packing3DContainerBoxViewModel(
            IEventAggregator events,
            Interactive3DCanvas interactive3DCanvas,
            Packing3DViewModel packing3DViewModel)
        {
            _eventAggregator = events;

            _interactive3DCanvas = interactive3DCanvas;

            DimensionPadding = new PackingParametersViewModel(events, interactive3DCanvas?.Graphics3DModel, packing3DViewModel);

            _containers = new BindableCollection<Packing3DContainerViewModel>();
            InitializeContainers();

            _packing3DViewModel = packing3DViewModel;
        }

        /// <summary>
        /// Draws a small filled triangle on a column header: it points up for ascending and down
        /// for descending.
        /// </summary>
        private class GridViewSortAdorner : Adorner
        {
            private static readonly System.Windows.Media.Geometry AscGeometry = System.Windows.Media.Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");
            private static readonly System.Windows.Media.Geometry DescGeometry = System.Windows.Media.Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");
            private readonly SolidColorBrush _background;
            private readonly ListSortDirection _direction;

            protected override void OnRender(DrawingContext dc)
            {
                base.OnRender(dc);

                // The 7-by-4 triangle is drawn with its left edge at the header's horizontal
                // midpoint, 2 units below the top.
                var point = new TranslateTransform(AdornedElement.RenderSize.Width / 2, 2);
                dc.PushTransform(point);
                var transform = AscGeometry;
                if (_direction == ListSortDirection.Descending)
                {
                    transform = DescGeometry;
                }

                dc.DrawGeometry(_background, null, transform);
                dc.Pop();
            }

            public GridViewSortAdorner(
                GridViewColumnHeader adornedElement,
                ListSortDirection direction) : base(adornedElement)
            {
                _direction = direction;
                // If the accent resource is missing or is not a SolidColorBrush, the brush is null
                // and the triangle is drawn without a fill.
                _background = System.Windows.Application.Current.TryFindResource("MahApps.Brushes.Accent") as SolidColorBrush;
            }
        }
    }
}
