/*
 * Thickness markup: a distance between two anchor points with a chosen DistanceType. Create fills
 * the data, builds the model and runs Initialize. The constructor lets the markup be relative to a
 * coordinate system but starts with none assigned.
 */
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class ThicknessModel : DistanceModel
    {
        public static ThicknessModel Create(Graphics3DModel graphics3DModel, in Point3D anchorPoint1, in Point3D anchorPoint2, in Point3D insertPoint, DistanceType distanceType)
        {
            var thicknessData = new ThicknessData
            {
                AnchorPoint1 = anchorPoint1,
                AnchorPoint2 = anchorPoint2,
                InsertPoint = insertPoint,
                DistanceType = distanceType
            };
            var thicknessModel = new ThicknessModel(graphics3DModel, thicknessData);
            thicknessModel.Initialize();
            return thicknessModel;
        }

        public ThicknessModel(Graphics3DModel graphics3DModel, ThicknessData thicknessData) : base(MarkupType.Thickness, graphics3DModel, thicknessData, true, null)
        {
        }
    }
}
