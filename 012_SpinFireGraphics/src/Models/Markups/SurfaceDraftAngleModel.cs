/*
 * Draft-angle markup at a surface point, measuring how far the surface leans from an axis
 * direction. After the base update, UpdateParameters takes the stored surface normal and the axis
 * vector scaled by AxisMultiplier. It derives the tangent in the surface that leans toward the
 * axis and writes the angle back into the data, and FlipAxis negates both values. A change of
 * relative coordinate system reruns that step and rebuilds the graphics. The constructor forces
 * the normal calculation type to Computed when MarkupUtilities reports that the data needs an
 * update.
 */
using SpinFire.Graphics.Utilities;
using SpinFire.Visualize.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra.Primitives;
using Vector3D = SpinFire.LinearAlgebra.Primitives.Vector3D;

namespace SpinFire.Graphics.Models.Markups
{
    public class SurfaceDraftAngleModel : DraftAngleModel
    {
        /// <summary>
        /// Version threshold passed to MarkupUtilities.CheckIfDataNeedsUpdate in the constructor.
        /// </summary>
        private const int PlaneTangentVersion = 110200;
        public const float AngleLineScale = 0.10f;

        private readonly SurfaceDraftAngleData _surfaceDraftAngleData;
        private readonly Graphics3DModel _graphics3DModel;
        private Vector3D _surfaceTangentVector;

        protected override double Angle => _surfaceDraftAngleData.Angle;

        protected override void UpdateParameters()
        {
            base.UpdateParameters();

            var surfaceNormal = _surfaceDraftAngleData.SurfaceNormal;
            var axisDirection = _axisVector * AxisMultiplier;
            var nonTransformedAxisDirection = axisDirection.ToVector3D();

            _surfaceTangentVector = CalculateSurfaceTangentVector(surfaceNormal, nonTransformedAxisDirection);
            // The draft angle, in radians, is a right angle minus the normal-to-axis angle: a
            // normal 80 degrees off the axis gives 10 degrees, and a normal perpendicular to the
            // axis gives 0.
            _surfaceDraftAngleData.Angle = System.Math.PI / 2 - surfaceNormal.AngleWith(nonTransformedAxisDirection);

            if (FlipAxis)
            {
                // Tangent and angle are negated together so both describe the same flipped axis.
                _surfaceTangentVector = -_surfaceTangentVector;
                _surfaceDraftAngleData.Angle = -_surfaceDraftAngleData.Angle;
            }
        }

        /// <summary>
        /// The direction in the surface that leans toward the axis: the axis without its part
        /// along the normal (undefined when the axis is the normal).
        /// </summary>
        private static Vector3D CalculateSurfaceTangentVector(in Vector3D surfaceNormal, in Vector3D axisDirection)
        {
            var normal = surfaceNormal.Normalize();
            // Example: normal (0,0,1) and axis (1,0,1) give a dot product of 1, so (1,0,1) minus
            // (0,0,1) is (1,0,0), which is already unit length.
            return (axisDirection - normal * axisDirection.Dot(normal)).Normalize();
        }

        public static SurfaceDraftAngleModel Create(Graphics3DModel graphics3DModel, in Point3D surfacePoint, in Vector3D surfaceNormal,
            CalculationType surfaceNormalCalculationType, Axis axisDirection, bool flipAxis, in Point3D insertPoint)
        {
            var surfaceDraftAngleData = new SurfaceDraftAngleData
            {
                MiddlePoint = surfacePoint,
                SurfaceNormal = surfaceNormal,
                CalculationType = surfaceNormalCalculationType,
                AxisDirection = axisDirection,
                FlipAxis = flipAxis,
                InsertPoint = insertPoint
            };
            var surfaceDraftAngleModel = new SurfaceDraftAngleModel(graphics3DModel, surfaceDraftAngleData);
            surfaceDraftAngleModel.Initialize();
            return surfaceDraftAngleModel;
        }

        protected override void OnRelativeCoordinateSystemChanged()
        {
            // Parameters are refreshed first so the rebuilt graphics use the new tangent and
            // angle.
            UpdateParameters();

            //Recreate the angle geometry
            UpdateGraphicsModels();
        }

        public SurfaceDraftAngleModel(Graphics3DModel graphics3DModel, SurfaceDraftAngleData surfaceDraftAngleData)
            : base(MarkupType.SurfaceDraftAngle, graphics3DModel, surfaceDraftAngleData)
        {
            // Runs before the fields are set and changes the caller's data object directly.
            if (MarkupUtilities.CheckIfDataNeedsUpdate(graphics3DModel, PlaneTangentVersion))
                surfaceDraftAngleData.CalculationType = CalculationType.Computed;

            _graphics3DModel = graphics3DModel;
            _surfaceDraftAngleData = surfaceDraftAngleData;
        }
    }
}
