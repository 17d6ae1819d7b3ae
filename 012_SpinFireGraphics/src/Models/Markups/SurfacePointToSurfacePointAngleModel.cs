/*
 * Builds an angle markup between surface points, defined by three points and a label position. The
 * constructor may switch the data to the Add calculation type before storing it. UpdateParameters
 * recomputes Angle from the stored points and writes it back into the data.
 */
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class SurfacePointToSurfacePointAngleModel : AngleModel
    {
        #region Fields

        /// <summary>
        /// Threshold handed to CheckIfDataNeedsUpdate; the other surface point angle models here
        /// use the same value.
        /// </summary>
        private const int c_minGeometryVersion = 110200;
        private readonly SurfacePointToSurfacePointAngleData m_surfacePointToSurfacePointAngleData;

        #endregion

        #region Methods

        protected override void UpdateParameters()
        {
            // Angle is computed from FirstPoint, SecondPoint and ThirdPoint in that order, so the
            // argument order given to Create decides each point's role.
            m_surfacePointToSurfacePointAngleData.Angle =
                Point3D.AngleBetweenThreePoints(
                    m_surfacePointToSurfacePointAngleData.FirstPoint,
                    m_surfacePointToSurfacePointAngleData.SecondPoint,
                    m_surfacePointToSurfacePointAngleData.ThirdPoint);
        }

        public static SurfacePointToSurfacePointAngleModel Create(
            GraphicsModel graphicsModel, 
            in SpinFire.LinearAlgebra.Primitives.Point3D firstPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D secondPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D thirdPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D insertPoint)
        {
            var data = new SurfacePointToSurfacePointAngleData
            {
                FirstPoint = firstPoint,
                SecondPoint = secondPoint,
                ThirdPoint = thirdPoint,
                InsertPoint = insertPoint,
            };

            // Initialize runs right after construction, without a geometry scale step.
            var angleModel = new SurfacePointToSurfacePointAngleModel(graphicsModel, data);
            angleModel.Initialize();
            return angleModel;
        }
        #endregion

        #region Constructor

        public SurfacePointToSurfacePointAngleModel(GraphicsModel graphicsModel, SurfacePointToSurfacePointAngleData surfacePointToSurfacePointAngleData)
            : base(MarkupType.SurfacePointToSurfacePointAngle, graphicsModel, surfacePointToSurfacePointAngleData, false)
        {
            // When the check returns true, the passed data object is changed to the Add
            // calculation type; this happens after the base constructor has already been given the
            // same object.
            if (Utilities.MarkupUtilities.CheckIfDataNeedsUpdate(graphicsModel, c_minGeometryVersion))
            {
                surfacePointToSurfacePointAngleData.CalculationType = IO.Data.Markups.CalculationType.Add;
            }

            // The typed reference lets UpdateParameters write Angle into the data object the base
            // holds.
            m_surfacePointToSurfacePointAngleData = surfacePointToSurfacePointAngleData;
        }
        #endregion
    }
}
