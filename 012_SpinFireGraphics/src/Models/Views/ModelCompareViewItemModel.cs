/*
 * Model compare view that counts, on the shared compare model, how many views use it, raising the
 * count on construction and lowering it once on disposal; selecting it again reapplies it only in
 * one case.
 */
using SpinFire.Graphics.Factories;
using SpinFire.Graphics.Models.Views.Serialization;

namespace SpinFire.Graphics.Models.Views
{
    public class ModelCompareViewItemModel : UserViewItemModel
    {
        private bool _disposed;

        public ModelCompareUserViewData ViewData { get; set; }

        protected override void Dispose(bool disposing)
        {
            // The flag keeps repeated Dispose calls from lowering the count more than once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                ((ModelCompareGeometryData)ViewData.Geometry).ModelCompareModel.ViewsCounter--;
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
                ViewData.Geometry = new ModelCompareGeometryData();
            }
        }

        public override void ProcessDuplicateSelection(Graphics3DModel graphics3DModel)
        {
            // A repeated selection reapplies this view only while the graphics model has no
            // compare results view model; otherwise it does nothing.
            if (graphics3DModel.ModelCompareResultsViewModel == null)
            {
                graphics3DModel.ApplyViewItemModel(this);
            }
        }

        public ModelCompareViewItemModel(UserViewFactory userViewFactory) : base(userViewFactory)
        {
            // Both casts require the factory's view data to be compare data whose geometry already
            // holds a compare model.
            ViewData = (ModelCompareUserViewData)userViewFactory.UserViewData;
            ((ModelCompareGeometryData)ViewData.Geometry).ModelCompareModel.ViewsCounter++;
        }
    }
}
