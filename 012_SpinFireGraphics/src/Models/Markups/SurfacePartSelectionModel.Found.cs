using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public partial class MinimumThicknessModel
    {
        private static MarkupModel CreateMinimumThicknessMarkup(Graphics3DModel graphics3DModel, Point3D[] points, string toolTip)
            => CreateFound(new MinimumThicknessModel(graphics3DModel, new MinimumThicknessData()), points, toolTip);
    }

    public partial class MinimumDistanceModel
    {
        private static MarkupModel CreateMinimumDistanceMarkup(Graphics3DModel graphics3DModel, Point3D[] points, string toolTip)
            => CreateFound(new MinimumDistanceModel(graphics3DModel, new MinimumDistanceData()), points, toolTip);
    }
}
