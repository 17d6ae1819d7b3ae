using System.Linq;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Canvases;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Selection box of the analysis windows: all parts at once, or parts or surfaces picked in
    /// the view, as CurrentSelectionType says.
    /// </summary>
    public class SurfacePartSelectionBoxViewModel : SelectionBox3DViewModel
    {
        private SelectionMode _currentSelectionType = SelectionMode.AllParts;

        /// <summary>
        /// Whether the box offers the all-parts choice (its view then has the hiding template).
        /// </summary>
        public bool IsAllPartsOptionVisible { get; }

        /// <summary>
        /// Switching to all parts drops the picked items.
        /// </summary>
        public SelectionMode CurrentSelectionType
        {
            get { return _currentSelectionType; }
            set
            {
                if (_currentSelectionType == value)
                    return;

                _currentSelectionType = value;
                if (value == SelectionMode.AllParts)
                {
                    Clear();
                }
                NotifyOfPropertyChange(() => CurrentSelectionType);
            }
        }

        protected override void Select()
        {
            _interactive3DCanvas.CancelMeasurements();
            if (CurrentSelectionType == SelectionMode.Surfaces)
            {
                _interactive3DCanvas.PickSurface(this, SelectedItems.ToList(), _enableHighlightingOnSelect);
            }
            else
            {
                _interactive3DCanvas.PickPart(this, SelectedItems.ToList());
            }
        }

        public override bool IsAssemblyItemValid(AssemblyItemModel assemblyModel)
        {
            return !SelectedItems.Contains(assemblyModel) && assemblyModel.IsSurface() == (CurrentSelectionType == SelectionMode.Surfaces);
        }

        public SurfacePartSelectionBoxViewModel(AssemblyItemSelectionWindowViewModel selectionWindow, IEventAggregator events, Interactive3DCanvas interactive3DCanvas,
            string name, bool isAllPartsOptionVisible = true)
            : base(selectionWindow, events, interactive3DCanvas, name)
        {
            IsAllPartsOptionVisible = isAllPartsOptionVisible;
        }
    }
}
