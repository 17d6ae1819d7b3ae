/*
 * Creates a four-point angle markup. Create packs the four picked points and the label insert
 * point into FourVerticesAngleData, builds the model, applies the geometry scale and only then
 * calls Initialize. The protected constructor lets a derived type supply its own markup type while
 * reusing the same data handling.
 */
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class FourVerticesAngleModel : AngleModel
    {
        #region Fields

        private readonly FourVerticesAngleData m_fourVerticesAngleData;
        private SpinFire.LinearAlgebra.Primitives.Point3D m_vertexA;
        private SpinFire.LinearAlgebra.Primitives.Point3D m_vertexB;
        private SpinFire.LinearAlgebra.Primitives.Point3D m_vertexC;
        #endregion

        #region Methods

        /// <summary>
        /// The scale is set before Initialize, so initialization already runs with the requested
        /// scale.
        /// </summary>
        public static FourVerticesAngleModel Create(
            GraphicsModel graphicsModel, 
            in SpinFire.LinearAlgebra.Primitives.Point3D firstPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D secondPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D thirdPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D fourthPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D insertPoint, double geometryScale)
        {
            var data = new FourVerticesAngleData
            {
                FirstPoint = firstPoint,
                SecondPoint = secondPoint,
                ThirdPoint = thirdPoint,
                FourthPoint = fourthPoint,
                InsertPoint = insertPoint
            };

            var angleModel = new FourVerticesAngleModel(graphicsModel, data);
            angleModel.SetMarkupGeometryScale(geometryScale, false);
            angleModel.Initialize();
            return angleModel;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Keeps a typed reference to the same data object that was handed to the base constructor,
        /// passing false as the base's last argument.
        /// </summary>
        protected FourVerticesAngleModel(
            MarkupType markupType,
            GraphicsModel graphicsModel,
            FourVerticesAngleData fourVerticesAngleData)
            : base(markupType, graphicsModel, fourVerticesAngleData, false)
        {
            m_fourVerticesAngleData = fourVerticesAngleData;
        }

        /// <summary>
        /// The public constructor fixes the markup type to FourVerticesAngle and defers to the
        /// protected one.
        /// </summary>
        public FourVerticesAngleModel(
            GraphicsModel graphicsModel,
            FourVerticesAngleData fourVerticesAngleData)
            : this(MarkupType.FourVerticesAngle, graphicsModel, fourVerticesAngleData)
        {
        }

        #endregion
    }
}
