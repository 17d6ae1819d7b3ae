/*
 * Holds the shared state for colour-bar analyses whose colours are filled in by derived types:
 * five float markers, seven marker colours, the 3D model and view item being analysed, and a table
 * of per-view geometry data. Each marker setter ignores changes within 1e-9f and otherwise pushes
 * a matching notification to the attached view model, if there is one. ProportionalColor blends
 * two marker colours for a value between them. SetViewItemModel and ResetViews work as a pair: the
 * first captures the selected view's item, and the second pushes it back onto a set of views and
 * redraws them.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Analysis
{
    public abstract class ColorBarAnalysisModel
    {
        /// <summary>
        /// Keyed by view; this class only creates the table, so it stays empty and ResetEnabled
        /// stays false until entries are added.
        /// </summary>
        protected readonly System.Collections.Generic.Dictionary<Graphics3DView, GeometryData> _previousGeometryDataByGraphicsView;

        private float _lowerMarker;
        private float _middleMarker;
        private float _lowerMiddleMarker;
        private float _upperMarker;
        private float _upperMiddleMarker;
        private Graphics3DModel _graphics3DModel;
        private ViewItemModel _viewItemModel;
        private bool _isGradient;
        private HPS.RGBColor _lowerOutOfRangeMarkerRGBColor;
        private HPS.RGBColor _lowerMarkerRGBColor;
        private HPS.RGBColor _lowerMiddleMarkerRGBColor;
        private HPS.RGBColor _middleMarkerRGBColor;
        private HPS.RGBColor _upperMiddleMarkerRGBColor;
        private HPS.RGBColor _upperMarkerRGBColor;
        private HPS.RGBColor _upperOutOfRangeMarkerRGBColor;
        private IColorBarAnalysisViewModel _colorBarAnalysisViewModel;

        public abstract Color LowerOutOfRangeMarkerColor { get; set; }
        public abstract Color LowerMarkerColor { get; set; }
        public abstract Color LowerMiddleMarkerColor { get; set; }
        public abstract Color MiddleMarkerColor { get; set; }
        public abstract Color UpperMiddleMarkerColor { get; set; }
        public abstract Color UpperMarkerColor { get; set; }
        public abstract Color UpperOutOfRangeMarkerColor { get; set; }

        public Graphics3DModel Graphics3DModel
        {
            get => _graphics3DModel;
            protected set => _graphics3DModel = value;
        }

        public ViewItemModel ViewItemModel
        {
            get => _viewItemModel;
            protected set => _viewItemModel = value;
        }

        public bool IsGradient
        {
            get => _isGradient;
            set => _isGradient = value;
        }

        /// <summary>
        /// True as soon as the geometry table holds at least one view's entry.
        /// </summary>
        public virtual bool ResetEnabled => _previousGeometryDataByGraphicsView.Any();

        protected HPS.RGBColor LowerOutOfRangeMarkerRGBColor
        {
            get => _lowerOutOfRangeMarkerRGBColor;
            set => _lowerOutOfRangeMarkerRGBColor = value;
        }

        protected HPS.RGBColor LowerMarkerRGBColor
        {
            get => _lowerMarkerRGBColor;
            set => _lowerMarkerRGBColor = value;
        }

        protected HPS.RGBColor LowerMiddleMarkerRGBColor
        {
            get => _lowerMiddleMarkerRGBColor;
            set => _lowerMiddleMarkerRGBColor = value;
        }

        protected HPS.RGBColor MiddleMarkerRGBColor
        {
            get => _middleMarkerRGBColor;
            set => _middleMarkerRGBColor = value;
        }

        protected HPS.RGBColor UpperMiddleMarkerRGBColor
        {
            get => _upperMiddleMarkerRGBColor;
            set => _upperMiddleMarkerRGBColor = value;
        }

        protected HPS.RGBColor UpperMarkerRGBColor
        {
            get => _upperMarkerRGBColor;
            set => _upperMarkerRGBColor = value;
        }

        protected HPS.RGBColor UpperOutOfRangeMarkerRGBColor
        {
            get => _upperOutOfRangeMarkerRGBColor;
            set => _upperOutOfRangeMarkerRGBColor = value;
        }


        public float LowerMarker
        {
            get => _lowerMarker;
            protected set
            {
                // When Math3DUtilities.Equal reports the new value equal to the stored one at
                // tolerance 1e-9f, the setter returns early, so repeated assignments of the same
                // value raise no notification.
                if (Math3DUtilities.Equal(_lowerMarker, value, 1e-9f)) return;

                _lowerMarker = value;
                // Each marker setter passes its own notification through the same helper, so only
                // the view-model method differs between them.
                OnLowerMarkerChanged(viewModel => viewModel.NotifyOfLowerMarkerChanged());
            }
        }

        public float MiddleMarker
        {
            get => _middleMarker;
            protected set
            {
                if (Math3DUtilities.Equal(_middleMarker, value, 1e-9f)) return;

                _middleMarker = value;
                OnLowerMarkerChanged(viewModel => viewModel.NotifyOfMiddleMarkerChanged());
            }
        }

        public float LowerMiddleMarker
        {
            get => _lowerMiddleMarker;
            protected set
            {
                if (Math3DUtilities.Equal(_lowerMiddleMarker, value, 1e-9f)) return;

                _lowerMiddleMarker = value;
                OnLowerMarkerChanged(viewModel => viewModel.NotifyOfLowerMiddleMarkerChanged());
            }
        }

        public float UpperMarker
        {
            get => _upperMarker;
            protected set
            {
                if (Math3DUtilities.Equal(_upperMarker, value, 1e-9f)) return;

                _upperMarker = value;
                OnLowerMarkerChanged(viewModel => viewModel.NotifyOfUpperMarkerChanged());
            }
        }

        public float UpperMiddleMarker
        {
            get => _upperMiddleMarker;
            protected set
            {
                if (Math3DUtilities.Equal(_upperMiddleMarker, value, 1e-9f)) return;

                _upperMiddleMarker = value;
                OnLowerMarkerChanged(viewModel => viewModel.NotifyOfUpperMiddleMarkerChanged());
            }
        }

        public IColorBarAnalysisViewModel ColorBarAnalysisViewModel
        {
            get => _colorBarAnalysisViewModel;
            set => _colorBarAnalysisViewModel = value;
        }

        /// <summary>
        /// Does nothing while no view model is attached, so markers can be set before binding
        /// without a null check at each call site.
        /// </summary>
        private void OnLowerMarkerChanged(System.Action<IColorBarAnalysisViewModel> action)
        {
            if (ColorBarAnalysisViewModel != null)
            {
                action(ColorBarAnalysisViewModel);
            }
        }

        /// <summary>
        /// Blends two colours by where position falls between marker1 and marker2. For example,
        /// with marker1 = 0, marker2 = 10 and position = 2.5, the proportion is 0.25, which gives
        /// color1 a weight of 0.75 and color2 a weight of 0.25. The proportion is not clamped here.
        /// </summary>
        protected static HPS.RGBColor ProportionalColor(HPS.RGBColor color1, float marker1, HPS.RGBColor color2,
            float marker2, float position)
        {
            var proportion = (position - marker1) / (marker2 - marker1);
            return ColorUtilities.ProportionalColor(color1, 1 - proportion, color2, proportion);
        }

        /// <summary>
        /// Requires Graphics3DModel and its selected view to be non-null. If the selected view has
        /// no item, the current ViewItemModel is kept.
        /// </summary>
        protected void SetViewItemModel()
        {
            if (Graphics3DModel.SelectedGraphics3DView.ViewItemModel != null)
            {
                ViewItemModel = Graphics3DModel.SelectedGraphics3DView.ViewItemModel;
            }
        }

        /// <summary>
        /// Each view first gets the captured item, then refreshes its type label, and only then
        /// redraws, so the redraw sees the new item. An empty set changes nothing.
        /// </summary>
        protected void ResetViews(System.Collections.Generic.HashSet<Graphics3DView> viewsToUpdate)
        {
            foreach (var graphicsView in viewsToUpdate)
            {
                graphicsView.ViewItemModel = ViewItemModel;
                graphicsView.UpdateViewTypeLabel();
                graphicsView.Update();
            }
        }

        /// <summary>
        /// Returns without work when on-demand surfaces are off or when no assembly item under any
        /// scene child reports unloaded surfaces. Otherwise it expands all children recursively and
        /// then awaits the surface load.
        /// </summary>
        public async Task LoadSurfaces()
        {
            if (!Graphics3DModel.IsSurfacesOnDemandEnabled) return;

            if (!Graphics3DModel.Scene.Children.Any(a => a.GetAllAssemblyItems().Any(b => b.HasUnloadedSurfaces))) return;

            Graphics3DModel.Scene.AssemblyBranchItemViewModel.LoadAllChildrenRecursive();
            await Graphics3DModel.Scene.AssemblyBranchItemViewModel.LoadSurfaces();
        }

        protected ColorBarAnalysisModel(Graphics3DModel graphics3DModel)
        {
            Graphics3DModel = graphics3DModel;
            // Created here, so ResetEnabled starts false.
            _previousGeometryDataByGraphicsView = new System.Collections.Generic.Dictionary<Graphics3DView, GeometryData>();
        }
    }
}
