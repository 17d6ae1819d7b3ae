/*
 * Builds an angle markup between a surface point and a circle's tangent direction. Create maps the
 * off-normal point, surface point and off-tangential point to the data's first, second and third
 * points, and stores the circle centre and normal alongside them. UpdateParameters recomputes
 * Angle from the three points and writes it back into the data. Create calls Initialize straight
 * after construction and sets no geometry scale.
 */
using HPS;
using SpinFire.Drawing;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups
{
    public class SurfacePointToCircleTangentAngleModel : AngleModel
    {
        #region Fields

        private readonly SurfacePointToCircleTangentAngleData m_surfacePointToCircleTangentAngleData;
        #endregion

        #region Methods

        protected override void UpdateParameters()
        {
            // Angle is computed from FirstPoint, SecondPoint and ThirdPoint in that order, so the
            // point order fixed in Create decides which picked point fills which role.
            m_surfacePointToCircleTangentAngleData.Angle =
                Point3D.AngleBetweenThreePoints(
                    m_surfacePointToCircleTangentAngleData.FirstPoint,
                    m_surfacePointToCircleTangentAngleData.SecondPoint,
                    m_surfacePointToCircleTangentAngleData.ThirdPoint);
        }

        public static SurfacePointToCircleTangentAngleModel Create(
            GraphicsModel graphicsModel, 
            in LinearAlgebra.Primitives.Point3D offNormalPoint, 
            in LinearAlgebra.Primitives.Point3D surfacePoint, 
            in LinearAlgebra.Primitives.Point3D offTangentialPoint, 
            in LinearAlgebra.Primitives.Point3D center, 
            in LinearAlgebra.Primitives.Vector3D normal, 
            in LinearAlgebra.Primitives.Point3D insertPoint)
        {
            // CenterPoint and CircleNormal are kept in the data, but UpdateParameters here reads
            // only the three points.
            var data = new SurfacePointToCircleTangentAngleData
            {
                FirstPoint = offNormalPoint,
                SecondPoint = surfacePoint,
                ThirdPoint = offTangentialPoint,
                CenterPoint = center,
                CircleNormal = normal,
                InsertPoint = insertPoint
            };

            var angleModel = new SurfacePointToCircleTangentAngleModel(graphicsModel, data);
            angleModel.Initialize();
            return angleModel;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Keeps a typed reference so UpdateParameters can write Angle into the same data object
        /// the base receives; false is passed as the base's last argument.
        /// </summary>
        public SurfacePointToCircleTangentAngleModel(GraphicsModel graphicsModel, SurfacePointToCircleTangentAngleData surfacePointToCircleTangentAngleData)
            : base(MarkupType.SurfacePointToCircleTangentAngle, graphicsModel, surfacePointToCircleTangentAngleData, false)
        {
            m_surfacePointToCircleTangentAngleData = surfacePointToCircleTangentAngleData;
        }
        #endregion
    }
}
