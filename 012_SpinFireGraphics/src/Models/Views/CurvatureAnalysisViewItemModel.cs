/*
 * Curvature analysis view that counts, on the shared curvature graphics model, how many views use
 * it: the constructor raises the count and disposal lowers it once.
 */
using SpinFire.Graphics.Factories;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Views.Serialization;

namespace SpinFire.Graphics.Models.Views
{
    public class CurvatureAnalysisViewItemModel : ColorBarAnalysisViewItemModel
    {
        private bool _disposed;
        public CurvatureAnalysisUserViewData ViewData { get; set; }

        protected override void Dispose(bool disposing)
        {
            // The flag keeps repeated Dispose calls from lowering the count more than once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                ((CurvatureAnalysisGeometryData)ViewData.Geometry).CurvatureAnalysisGraphicsModel.ViewsCounter--;
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        public override void InitializeGeometry()
        {
            // Empty geometry is created only when HasGeometry is false; otherwise the current
            // geometry stays.
            if (!HasGeometry)
            {
                ViewData.Geometry = new CurvatureAnalysisGeometryData();
            }
        }

        public CurvatureAnalysisViewItemModel(UserViewFactory userViewFactory) : base(userViewFactory)
        {
            // Both casts require the factory's view data to be curvature data whose geometry
            // already holds a graphics model.
            ViewData = (CurvatureAnalysisUserViewData)userViewFactory.UserViewData;
            ((CurvatureAnalysisGeometryData)ViewData.Geometry).CurvatureAnalysisGraphicsModel.ViewsCounter++;
        }
    }
}
