/*
 * Builds an angle markup from a surface point toward a vertex, using three points and a label
 * position. The constructor may set the data's calculation type to Add before storing it.
 * UpdateParameters recomputes Angle from the three stored points and writes it back into the data.
 */
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class SurfacePointToVertexAngleModel : AngleModel
    {
        #region Fields

        /// <summary>
        /// Threshold handed to CheckIfDataNeedsUpdate; the other surface point angle models here
        /// use the same value.
        /// </summary>
        private const int c_minGeometryVersion = 110200;
        private readonly SurfacePointToVertexAngleData m_surfacePointToVertexAngleData;

        #endregion

        #region Methods

        protected override void UpdateParameters()
        {
            // Angle is taken from FirstPoint, SecondPoint and ThirdPoint in the order Create
            // assigned them.
            m_surfacePointToVertexAngleData.Angle =
                Point3D.AngleBetweenThreePoints(
                    m_surfacePointToVertexAngleData.FirstPoint,
                    m_surfacePointToVertexAngleData.SecondPoint,
                    m_surfacePointToVertexAngleData.ThirdPoint);
        }

        public static SurfacePointToVertexAngleModel Create(
            GraphicsModel graphicsModel, 
            in SpinFire.LinearAlgebra.Primitives.Point3D firstPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D secondPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D thirdPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D insertPoint)
        {
            var data = new SurfacePointToVertexAngleData
            {
                FirstPoint = firstPoint,
                SecondPoint = secondPoint,
                ThirdPoint = thirdPoint,
                InsertPoint = insertPoint,
            };

            // Initialize runs straight after construction; no geometry scale is applied.
            var angleModel = new SurfacePointToVertexAngleModel(graphicsModel, data);
            angleModel.Initialize();
            return angleModel;
        }
        #endregion

        #region Constructor

        public SurfacePointToVertexAngleModel(GraphicsModel graphicsModel, SurfacePointToVertexAngleData surfacePointToVertexAngleData)
            : base(MarkupType.SurfacePointToVertexAngle, graphicsModel, surfacePointToVertexAngleData, false)
        {
            // When the check returns true, CalculationType on the passed data is overwritten with
            // Add, after the base constructor already holds that object.
            if (Utilities.MarkupUtilities.CheckIfDataNeedsUpdate(graphicsModel, c_minGeometryVersion))
            {
                surfacePointToVertexAngleData.CalculationType = IO.Data.Markups.CalculationType.Add;
            }

            // Typed reference used by UpdateParameters to write the angle back into the same data
            // object.
            m_surfacePointToVertexAngleData = surfacePointToVertexAngleData;
        }
        #endregion
    }
}
