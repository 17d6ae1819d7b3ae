/*
 * Wall thickness analysis view that counts uses of the shared wall thickness graphics model and
 * disposes its geometry with itself. The count is raised only when the factory data already holds
 * wall thickness geometry, and that geometry is remembered so disposal lowers the same count even
 * if ViewData.Geometry is replaced later.
 */
using SpinFire.Graphics.Factories;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Views.Serialization;

namespace SpinFire.Graphics.Models.Views
{
    public class WallThicknessAnalysisViewItemModel : ColorBarAnalysisViewItemModel
    {
        private bool _disposed;
        /// <summary>
        /// Null when the constructor found no wall thickness geometry; disposal then lowers no
        /// count.
        /// </summary>
        private WallThicknessAnalysisGeometryData _countedData;
        public WallThicknessAnalysisUserViewData ViewData { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // The count is lowered on the remembered geometry, while whatever geometry
                // ViewData holds now is disposed; a null ViewData or geometry of another type
                // skips that step.
                if (_countedData != null)
                {
                    _countedData.WallThicknessAnalysisGraphicsModel.UsingsCounter--;
                }
                (ViewData?.Geometry as WallThicknessAnalysisGeometryData)?.Dispose();
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        public override void InitializeGeometry()
        {
            if (!HasGeometry)
            {
                // Empty geometry is created only when HasGeometry is false; otherwise the current
                // geometry stays.
                ViewData.Geometry = new WallThicknessAnalysisGeometryData();
            }
        }

        public WallThicknessAnalysisViewItemModel(UserViewFactory userViewFactory) : base(userViewFactory)
        {
            ViewData = (WallThicknessAnalysisUserViewData)userViewFactory.UserViewData;
            // Null geometry or geometry of another type skips counting, leaving _countedData null.
            if(ViewData.Geometry is WallThicknessAnalysisGeometryData data)
            {
                data.WallThicknessAnalysisGraphicsModel.UsingsCounter++;
                _countedData = data;
            }
        }
    }
}
