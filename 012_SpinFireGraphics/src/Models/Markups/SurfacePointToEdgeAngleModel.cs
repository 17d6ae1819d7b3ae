/*
 * Builds an angle markup from a surface point toward an edge, using three points and a label
 * position. The constructor may switch the data to the Add calculation type before storing it.
 * UpdateParameters recomputes Angle from the three stored points and writes it back into the data.
 */
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class SurfacePointToEdgeAngleModel : AngleModel
    {
        #region Fields

        /// <summary>
        /// Threshold handed to CheckIfDataNeedsUpdate; the other surface point angle models here
        /// use the same value.
        /// </summary>
        private const int c_minGeometryVersion = 110200;
        private readonly SurfacePointToEdgeAngleData m_surfacePointToEdgeAngleData;

        #endregion

        #region Methods

        protected override void UpdateParameters()
        {
            // Angle is taken from FirstPoint, SecondPoint and ThirdPoint in that order and written
            // back into the data.
            m_surfacePointToEdgeAngleData.Angle =
                Point3D.AngleBetweenThreePoints(
                    m_surfacePointToEdgeAngleData.FirstPoint,
                    m_surfacePointToEdgeAngleData.SecondPoint,
                    m_surfacePointToEdgeAngleData.ThirdPoint);
        }

        public static SurfacePointToEdgeAngleModel Create(
            GraphicsModel graphicsModel, 
            in SpinFire.LinearAlgebra.Primitives.Point3D firstPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D secondPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D thirdPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D insertPoint)
        {
            var data = new SurfacePointToEdgeAngleData
            {
                FirstPoint = firstPoint,
                SecondPoint = secondPoint,
                ThirdPoint = thirdPoint,
                InsertPoint = insertPoint,
            };

            // Initialize runs straight after construction; no geometry scale is applied for this
            // markup.
            var angleModel = new SurfacePointToEdgeAngleModel(graphicsModel, data);
            angleModel.Initialize();
            return angleModel;
        }
        #endregion

        #region Constructor

        public SurfacePointToEdgeAngleModel(GraphicsModel graphicsModel, SurfacePointToEdgeAngleData surfacePointToEdgeAngleData)
            : base(MarkupType.SurfacePointToEdgeAngle, graphicsModel, surfacePointToEdgeAngleData, false)
        {
            // When the check returns true, CalculationType is overwritten with Add on the passed
            // data object itself, after the base constructor has already received that object.
            if (Utilities.MarkupUtilities.CheckIfDataNeedsUpdate(graphicsModel, c_minGeometryVersion))
            {
                surfacePointToEdgeAngleData.CalculationType = IO.Data.Markups.CalculationType.Add;
            }

            m_surfacePointToEdgeAngleData = surfacePointToEdgeAngleData;
        }
        #endregion
    }
}
