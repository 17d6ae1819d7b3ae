using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Viewer.ViewModels.Markups;

namespace SpinFire.Viewer.ViewModels.Analysis
{
    /// <summary>
    /// Base of the analysis windows that colour the selected parts or surfaces along a colour bar
    /// (curvature, draft angle, wall thickness): the selection box, the bar's colours and markers,
    /// the results dialog and the user view made from a result.
    /// </summary>
    public abstract class ColorBarAnalysisViewModel : AssemblyItemSelectionWindowViewModel, IColorBarAnalysisViewModel
    {
        protected readonly Document3DBrowserViewModel _document3DBrowserViewModel;
        private readonly ColorBarAnalysisModel _colorBarAnalysisModel;

        /// <summary>
        /// The view the last result was computed in.
        /// </summary>
        protected Graphics3DView _originatingView;

        /// <summary>
        /// A user view keeps the result, so closing the window does not reset it.
        /// </summary>
        protected bool _userViewCreated;

        public SurfacePartSelectionBoxViewModel SelectionBoxViewModel { get; }

        public virtual bool IsGradientChecked
        {
            get => _colorBarAnalysisModel.IsGradient;
            set
            {
                _colorBarAnalysisModel.IsGradient = value;
                NotifyOfPropertyChange(() => IsGradientChecked);
                NotifyOfPropertyChange(() => GradientColoring);
                NotifyOfPropertyChange(() => SolidColoring);
            }
        }

        public virtual bool GradientColoring => IsGradientChecked;

        public bool SolidColoring => !GradientColoring;

        public virtual bool IsGradientOptionEnabled => true;

        public bool ResetEnabled => _colorBarAnalysisModel.ResetEnabled;

        public Color LowerColor
        {
            get => _colorBarAnalysisModel.LowerMarkerColor;
            set
            {
                _colorBarAnalysisModel.LowerMarkerColor = value;
                NotifyOfPropertyChange(() => LowerColor);
                NotifyOfPropertyChange(() => LowerBrushColor);
            }
        }

        public Color MiddleColor
        {
            get => _colorBarAnalysisModel.MiddleMarkerColor;
            set
            {
                _colorBarAnalysisModel.MiddleMarkerColor = value;
                NotifyOfPropertyChange(() => MiddleColor);
            }
        }

        public virtual Brush LowerBrushColor
        {
            get => new SolidColorBrush(LowerColor);
            set => LowerColor = ((SolidColorBrush)value).Color;
        }

        public float LowerMarker => _colorBarAnalysisModel.LowerMarker;

        public float LowerMiddleMarker => _colorBarAnalysisModel.LowerMiddleMarker;

        public float MiddleMarker => _colorBarAnalysisModel.MiddleMarker;

        public float UpperMiddleMarker => _colorBarAnalysisModel.UpperMiddleMarker;

        public float UpperMarker => _colorBarAnalysisModel.UpperMarker;

        public void NotifyOfLowerMarkerChanged() => NotifyOfPropertyChange(() => LowerMarker);

        public void NotifyOfLowerMiddleMarkerChanged() => NotifyOfPropertyChange(() => LowerMiddleMarker);

        public void NotifyOfMiddleMarkerChanged() => NotifyOfPropertyChange(() => MiddleMarker);

        public void NotifyOfUpperMiddleMarkerChanged() => NotifyOfPropertyChange(() => UpperMiddleMarker);

        public void NotifyOfUpperMarkerChanged() => NotifyOfPropertyChange(() => UpperMarker);

        public void NotifyOfProcessingValueChanged(float value)
        {
            _events.PublishOnUIThread(new ProcessingValueMessage(value));
        }

        public IAnalysisResultsViewModel OpenColorBarAnalysisResultsDialog(IAnalysisGraphicsModel analysisGraphicsModel)
        {
            return _document3DBrowserViewModel.Browser3DAssemblyViewModel.OpenAnalysisResultsDialog(analysisGraphicsModel);
        }

        public void Close()
        {
            TryClose();
        }

        /// <summary>
        /// Saves the coloured result as a user view named after the window.
        /// </summary>
        public void CreateUserView()
        {
            if (!_document3DBrowserViewModel.Browser3DViewsViewModel.UserViewGroupViewModel.NewUserView(DisplayName))
                return;

            _userViewCreated = true;
            CreateUserViewEnabled = false;
        }

        /// <summary>
        /// A part hidden or shown in the view is taken out of or back into the selection box.
        /// </summary>
        public void UpdateInvisibleStateForAssemblyItem(object sender, AssemblyItemModel assemblyItemModel)
        {
            SelectionBoxViewModel.UpdateInvisibleStateForAssemblyItem(sender, assemblyItemModel);
        }

        /// <summary>
        /// The model reports its progress and marker changes to the open window, and closes it.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            _colorBarAnalysisModel.ColorBarAnalysisViewModel = this;
            _interactive3DCanvas.Graphics3DModel.UpdateInvisibleStateForAssemblyItem += UpdateInvisibleStateForAssemblyItem;
        }

        protected override void OnDeactivate(bool close)
        {
            _interactive3DCanvas.Graphics3DModel.UpdateInvisibleStateForAssemblyItem -= UpdateInvisibleStateForAssemblyItem;
            if (close)
            {
                _colorBarAnalysisModel.ColorBarAnalysisViewModel = null;
            }
            base.OnDeactivate(close);
        }

        protected ColorBarAnalysisViewModel(IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel, ColorBarAnalysisModel colorBarAnalysisModel)
            : base(events, document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas)
        {
            _document3DBrowserViewModel = document3DBrowserViewModel;
            _colorBarAnalysisModel = colorBarAnalysisModel;
            SelectionBoxViewModel = new SurfacePartSelectionBoxViewModel(this, events, _interactive3DCanvas,
                "SelectParts");
        }
    }
}
