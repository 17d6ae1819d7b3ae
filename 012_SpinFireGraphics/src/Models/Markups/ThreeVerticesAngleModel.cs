/*
 * Angle markup defined by three picked points. UpdateParameters overwrites the stored angle with
 * Point3D.AngleBetweenThreePoints of the first, second and third points, without calling the base
 * version. Create fills the data and sets the geometry scale before Initialize runs. The public
 * constructor fixes the markup type to ThreeVerticesAngle.
 */
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class ThreeVerticesAngleModel : AngleModel
    {
        protected readonly ThreeVerticesAngleData _threeVerticesAngleData;

        protected override void UpdateParameters()
        {
            // The angle is recomputed from the three stored points on every call, replacing
            // whatever value the data held.
            _threeVerticesAngleData.Angle = Point3D.AngleBetweenThreePoints(_threeVerticesAngleData.FirstPoint, _threeVerticesAngleData.SecondPoint, _threeVerticesAngleData.ThirdPoint);
        }

        public static ThreeVerticesAngleModel Create(GraphicsModel graphicsModel, in Point3D firstPoint, in Point3D secondPoint, in Point3D thirdPoint, in Point3D insertPoint, double geometryScale)
        {
            var threeVerticesAngleData = new ThreeVerticesAngleData()
            {
                FirstPoint = firstPoint,
                SecondPoint = secondPoint,
                ThirdPoint = thirdPoint,
                InsertPoint = insertPoint,
            };
            var threeVerticesAngleModel = new ThreeVerticesAngleModel(graphicsModel, threeVerticesAngleData);
            // The scale is applied before Initialize, matching the order used by the other scaled
            // markups.
            threeVerticesAngleModel.SetMarkupGeometryScale(geometryScale, false);
            threeVerticesAngleModel.Initialize();
            return threeVerticesAngleModel;
        }

        /// <summary>
        /// Derived types supply their own markup type here; the typed data reference is kept for
        /// UpdateParameters.
        /// </summary>
        protected ThreeVerticesAngleModel(MarkupType markupType, GraphicsModel graphicsModel, ThreeVerticesAngleData threeVerticesAngleData) : base(markupType, graphicsModel, threeVerticesAngleData, false, null)
        {
            _threeVerticesAngleData = threeVerticesAngleData;
        }

        public ThreeVerticesAngleModel(GraphicsModel graphicsModel, ThreeVerticesAngleData threeVerticesAngleData) : this(MarkupType.ThreeVerticesAngle, graphicsModel, threeVerticesAngleData)
        {
        }
    }
}
