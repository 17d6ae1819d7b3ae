using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Markups.Angular
{
    public partial class SurfacePointToVertexAngleOperator
    {
        /// <summary>
        /// The angle at the surface point between the surface normal and the picked vertex. Null
        /// until the surface point, its normal and the vertex are all picked.
        /// </summary>
        public static SurfacePointToVertexAngleModel CreateSurfacePointToPointAngleModel(Graphics3DModel graphics3DModel, in Point3D initialPoint,
            SelectedItemOnSurfaceModel selectedSurfacePointModel, SelectedVertexModel<Interactive3DCanvas, Interactive3DView> selectedVertexModel)
        {
            if (!selectedSurfacePointModel.SelectionPoint.HasValue || !selectedSurfacePointModel.Normal.HasValue || !selectedVertexModel.SelectedPoint.HasValue)
            {
                return null;
            }

            var surfacePoint = selectedSurfacePointModel.SelectionPoint.Value.ToPoint3D();
            var offNormalPoint = surfacePoint + selectedSurfacePointModel.Normal.Value.ToVector3D();
            return SurfacePointToVertexAngleModel.Create(graphics3DModel, offNormalPoint, surfacePoint, selectedVertexModel.SelectedPoint.Value.ToPoint3D(), initialPoint);
        }
    }
}
