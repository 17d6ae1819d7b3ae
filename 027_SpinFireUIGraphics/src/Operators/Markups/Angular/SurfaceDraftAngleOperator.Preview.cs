using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.IO.Data.Primitives;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Angular.Options;
using SpinFire.Visualize.Utilities;
using Vector3D = SpinFire.LinearAlgebra.Primitives.Vector3D;

namespace SpinFire.UI.Graphics.Operators.Markups.Angular
{
    public partial class SurfaceDraftAngleOperator
    {
        protected void ShowPreview(bool pickPointForAxisDirection) =>
            ShowDraftAnglePreview(InteractiveCanvas.Graphics3DModel, _planeModel, _selectedSurfacePointModel, Options as DraftAngleOperatorOptions);

        /// <summary>
        /// Shows the draft angle at the picked surface point before the markup is placed: 90° minus the
        /// angle between the surface normal and the chosen axis, negated when the axis is flipped (as the
        /// markup computes it).
        /// </summary>
        internal static void ShowDraftAnglePreview(Graphics3DModel graphics3DModel, DraftAngleGraphicModel angleGraphic,
            SelectedItemOnSurfaceModel selectedSurfacePointModel, DraftAngleOperatorOptions options)
        {
            if (options == null || !selectedSurfacePointModel.Normal.HasValue)
                return;

            angleGraphic.SetAxisDirection(options.AxisDirection);
            var axis = options.AxisDirection == Axis.XAxis ? new Vector3D(1, 0, 0)
                : options.AxisDirection == Axis.YAxis ? new Vector3D(0, 1, 0) : new Vector3D(0, 0, 1);
            double angle = System.Math.PI / 2 - selectedSurfacePointModel.Normal.Value.ToVector3D().AngleWith(axis);
            graphics3DModel.ShowAnglePopup(options.FlipAxis ? -angle : angle);
        }
    }
}
