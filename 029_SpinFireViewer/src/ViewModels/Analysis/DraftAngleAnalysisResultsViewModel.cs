/*
 * Shows draft angle analysis results using a DraftAngleAnalysisGraphicsModel, with the gradient
 * settings seeded from the color bar data saved in its user view. Toggling gradient coloring
 * changes only a local flag and notifies the dependent coloring bindings. Whether the gradient
 * option is offered is fixed when the object is constructed.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.UI.Graphics.Canvases;

namespace SpinFire.Viewer.ViewModels.Analysis
{
    public class DraftAngleAnalysisResultsViewModel : AnalysisResultsViewModel
    {
        #region Private fields

        private DraftAngleAnalysisGraphicsModel _cacheModel;
        private bool _isGradientChecked;
        private readonly bool _isGradientOptionEnabled;

        #endregion

        #region Properties

        public DraftAngleAnalysisGraphicsModel DraftAngleAnalysisGraphicsModel
        {
            get => _cacheModel;
            set => _cacheModel = value;
        }

        /// <inheritdoc />
        public override bool IsGradientChecked
        {
            get => _isGradientChecked;
            set
            {
                // Stored only here and not written back to the color bar data or the graphics
                // model.
                _isGradientChecked = value;

                NotifyOfPropertyChange(() => IsGradientChecked);
                NotifyOfPropertyChange(() => SolidColoring);
                NotifyOfPropertyChange(() => GradientColoring);
            }
        }

        /// <inheritdoc />
        public override bool IsGradientOptionEnabled => _isGradientOptionEnabled;

        #endregion

        #region Constructor

        /// <inheritdoc />
        public DraftAngleAnalysisResultsViewModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas, DraftAngleAnalysisGraphicsModel draftAngleAnalysisGraphicsModel) : base(events, interactive3DCanvas, draftAngleAnalysisGraphicsModel)
        {
            DraftAngleAnalysisGraphicsModel = draftAngleAnalysisGraphicsModel;

            var colorBarData = draftAngleAnalysisGraphicsModel.AnalysisUserViewData.ColorBar;
            _isGradientChecked = colorBarData.IsGradient;
            // Held in a readonly field, so the option's availability cannot change for this
            // instance.
            _isGradientOptionEnabled = colorBarData.IsGradientOptionEnabled;
        }

        #endregion
    }
}
