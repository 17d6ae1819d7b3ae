/*
 * View model for wall-thickness analysis results. It hands the events, canvas and graphics model
 * to the shared AnalysisResultsViewModel base and keeps its own typed reference to the graphics
 * model, so the view can bind to the average-thickness values.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.UI.Graphics.Canvases;

namespace SpinFire.Viewer.ViewModels.Analysis
{
    public class WallThicknessAnalysisResultsViewModel : AnalysisResultsViewModel
    {
        #region Private Fields

        private WallThicknessAnalysisGraphicsModel _wallThicknessAnalysisGraphicsModel;

        #endregion

        #region Public Fields

        public WallThicknessAnalysisGraphicsModel WallThicknessAnalysisGraphicsModel { get => _wallThicknessAnalysisGraphicsModel; set => _wallThicknessAnalysisGraphicsModel = value; }
        /// <summary>
        /// A null average on the graphics model reads as 0. IsAverageThicknessCalculated is exposed
        /// separately from it.
        /// </summary>
        public double AverageThickness => WallThicknessAnalysisGraphicsModel.AverageThickness ?? 0;
        public bool IsAverageThicknessCalculated => WallThicknessAnalysisGraphicsModel.IsAverageThicknessCalculated;

        #endregion
        #region Construction

        public WallThicknessAnalysisResultsViewModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas,
            WallThicknessAnalysisGraphicsModel wallThicknessAnalysisGraphicsModel) :
            base(events, interactive3DCanvas, wallThicknessAnalysisGraphicsModel)
        {
            WallThicknessAnalysisGraphicsModel = wallThicknessAnalysisGraphicsModel;
        }

        #endregion
    }
}
