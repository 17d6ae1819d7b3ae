namespace SpinFire.Viewer.ViewModels.Analysis
{  
    using Caliburn.Micro;
    using SpinFire.Graphics.Models.Analysis;
    using System.Windows.Media;
    using canvases = SpinFire.UI.Graphics.Canvases;

    public class CurvatureAnalysisResultsViewModel : AnalysisResultsViewModel
    {
        private CurvatureAnalysisGraphicsModel curvatureAnalysisGraphicsModel;
        private bool isGradientChecked;
        private bool isLowerColorVisible;

        /// <summary>
        /// Gets or sets the <see cref="CurvatureAnalysisGraphicsModel"/> that renders the curvature analysis results.
        /// </summary>
        public CurvatureAnalysisGraphicsModel CurvatureAnalysisGraphicsModel
        {
            get
            {
                return this.curvatureAnalysisGraphicsModel;
            }
            set
            {
                this.curvatureAnalysisGraphicsModel = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the gradient should be colored. 
        /// </summary>
        public override bool GradientColoring
        {
            get
            {
                return this.IsGradientChecked;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether user has chosen the gradient option for coloring.
        /// </summary>
        public override bool IsGradientChecked
        {
            get
            {
                return this.isGradientChecked;
            }
            set
            {
                this.isGradientChecked = value;
                this.NotifyOfPropertyChange(() => this.IsGradientChecked);
                // SolidColoring and GradientColoring depend on this choice, so their bindings are
                // refreshed with it.
                this.NotifyOfPropertyChange(() => this.SolidColoring);
                this.NotifyOfPropertyChange(() => this.GradientColoring);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the lower color section is visible.
        /// </summary>
        public bool IsLowerColorVisible
        {
            get
            {
                return this.isLowerColorVisible;
            }
            set
            {
                this.isLowerColorVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the lower brush color.
        /// </summary>
        public override Brush LowerBrushColor
        {
            get
            {
                if (IsLowerColorVisible)
                {
                    // Each read builds a new brush.
                    return new SolidColorBrush(this.LowerColor);
                }

                // When the lower section is disabled the lower band is drawn in the middle colour,
                // so LowerColor keeps its stored value and shows again once the section is
                // enabled.
                return new SolidColorBrush(this.MiddleColor);
            }

            set
            {
                // The value must be a SolidColorBrush: any other brush type throws
                // InvalidCastException, and null throws NullReferenceException. LowerColor is
                // stored even while the getter shows the middle colour.
                this.LowerColor = ((SolidColorBrush)value).Color;
                this.NotifyOfPropertyChange(() => this.LowerBrushColor);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurvatureAnalysisResultsViewModel"/> class.
        /// </summary>
        /// <param name="events">Asynchronous event aggregator or event bus.</param>
        /// <param name="interactive3DCanvas">Interactive 3d canvas with shaded triangle mesh. </param>
        /// <param name="curvatureAnalysisGraphicsModel">For rendering Curvature analysis results.</param>
        public CurvatureAnalysisResultsViewModel(
            IEventAggregator events,
            canvases.Interactive3DCanvas interactive3DCanvas,
            CurvatureAnalysisGraphicsModel curvatureAnalysisGraphicsModel)
            : base(events, interactive3DCanvas, curvatureAnalysisGraphicsModel)
        {
            this.CurvatureAnalysisGraphicsModel = curvatureAnalysisGraphicsModel;
            // Starts from the colour-bar settings saved with the model's view data, so the panel
            // opens with the user's last choices.
            SpinFire.Graphics.Models.Views.Serialization.ColorBarAnalysisData colorBar = this.CurvatureAnalysisGraphicsModel.AnalysisUserViewData.ColorBar;
            // Sets the field directly, so no change notifications are raised while the view model
            // is being constructed.
            this.isGradientChecked = colorBar.IsGradient;
            this.IsLowerColorVisible = colorBar.IsLowerColorVisible;
        }
    }
}
