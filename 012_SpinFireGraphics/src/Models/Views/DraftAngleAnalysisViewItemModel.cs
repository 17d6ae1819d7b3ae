/*
 * Draft angle analysis view that counts, on the shared draft angle graphics model, how many views
 * use it: the constructor raises the count and disposal lowers it once.
 */
using SpinFire.Graphics.Factories;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Views.Serialization;

namespace SpinFire.Graphics.Models.Views
{
    public class DraftAngleAnalysisViewItemModel : ColorBarAnalysisViewItemModel
    {
        private bool _disposed;
        public DraftAngleAnalysisUserViewData ViewData { get; set; }

        protected override void Dispose(bool disposing)
        {
            // The flag keeps repeated Dispose calls from lowering the count more than once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                ((DraftAngleAnalysisGeometryData)ViewData.Geometry).DraftAngleAnalysisGraphicsModel.ViewsCounter--;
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
                ViewData.Geometry = new DraftAngleAnalysisGeometryData();
            }
        }

        public DraftAngleAnalysisViewItemModel(UserViewFactory userViewFactory) : base(userViewFactory)
        {
            // Both casts require the factory's view data to be draft angle data whose geometry
            // already holds a graphics model.
            ViewData = (DraftAngleAnalysisUserViewData)userViewFactory.UserViewData;
            ((DraftAngleAnalysisGeometryData)ViewData.Geometry).DraftAngleAnalysisGraphicsModel.ViewsCounter++;
        }
    }
}
