/*
 * Maps parameter enums used in coordinate-system editing onto axis and pick-target values, and
 * applies a rotation to a coordinate system model. The TryParse overloads follow the usual try
 * pattern. On an input they do not map, they still assign a fallback out value but return false,
 * so callers must check the result before using the value.
 */
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Primitives;
using SpinFire.UI.Graphics.Models.Geometry;

namespace SpinFire.UI.Graphics.Utilities
{
    public static class CoordinateUtilities
    {
        /// <summary>
        /// The TryParse overloads here produce only PickVertex, PickCircle, Pick2Vertices,
        /// Pick3Vertices, PickNormalOnSurface, PickEdge and PickCoordinateSystemAxis.
        /// </summary>
        public enum PickTargetObject
        {
            PickVertex,
            PickCircle,
            PickCoordinateSystem,
            Pick2Vertices,
            Pick3Vertices,
            PickNormalOnSurface,
            PickEdge,
            PickCoordinateSystemAxis,
            None,
            Global,
            CoordinateSystem,
            Position,
            Endpoint,
            Point,
            Side,
            Normal,
            Edge,
            Line,
            Surface,
            SurfaceSnap,
            Curvature,
            AxisAlignedWithGlobal,
            AxisAlignedWithPlane,
            Center,
            Plane,
            ReferenceCoordinateSystem
        }

        /// <summary>
        /// Converts X, Y and Z one-to-one to the matching Axis value.
        /// </summary>
        public static bool TryParse(AxisType axisType, out Axis axis)
        {
            switch (axisType)
            {
                case AxisType.X:
                    axis = Axis.XAxis;
                    return true;
                case AxisType.Y:
                    axis = Axis.YAxis;
                    return true;
                case AxisType.Z:
                    axis = Axis.ZAxis;
                    return true;
                // Any other AxisType value yields XAxis with false, so XAxis alone does not show
                // that the mapping succeeded.
                default:
                    axis = Axis.XAxis;
                    return false;
            }
        }

        /// <summary>
        /// Only Point and Circle position picks are supported: Point maps to picking a single
        /// vertex and Circle to picking a circle.
        /// </summary>
        public static bool TryParse(CSPositionParams.PositionPickType pickType, out PickTargetObject pickTarget)
        {
            switch (pickType)
            {
                case CSPositionParams.PositionPickType.Point:
                    pickTarget = PickTargetObject.PickVertex;
                    return true;
                case CSPositionParams.PositionPickType.Circle:
                    pickTarget = PickTargetObject.PickCircle;
                    return true;
                // The PickVertex fallback is the same value the Point case gives, so only the
                // return value tells a failure apart from a Point pick.
                default:
                    pickTarget = PickTargetObject.PickVertex;
                    return false;
            }
        }

        /// <summary>
        /// Two-point and three-point orientation picks map to picking that many vertices, Normal to
        /// a surface normal, Edge to an edge and Axis to an axis of a coordinate system.
        /// </summary>
        public static bool TryParse(CSOrientationParams.OrientationPickType pickType, out PickTargetObject pickTarget)
        {
            switch (pickType)
            {
                case CSOrientationParams.OrientationPickType.Points2:
                    pickTarget = PickTargetObject.Pick2Vertices;
                    return true;
                case CSOrientationParams.OrientationPickType.Points3:
                    pickTarget = PickTargetObject.Pick3Vertices;
                    return true;
                case CSOrientationParams.OrientationPickType.Normal:
                    pickTarget = PickTargetObject.PickNormalOnSurface;
                    return true;
                case CSOrientationParams.OrientationPickType.Edge:
                    pickTarget = PickTargetObject.PickEdge;
                    return true;
                case CSOrientationParams.OrientationPickType.Axis:
                    pickTarget = PickTargetObject.PickCoordinateSystemAxis;
                    return true;
                default:
                    pickTarget = PickTargetObject.PickVertex;
                    return false;
            }
        }

        /// <summary>
        /// This extension method rotates the model in place about one of its axes by the given
        /// angle. An Axis value other than X, Y or Z leaves the model unchanged, because the switch
        /// has no default.
        /// </summary>
        public static void ApplyRotation(this CoordinateSystemModel coordinateSystem, CSRotationParams rotationParams)
        {
            switch (rotationParams.Axis)
            {
                case AxisType.X:
                    coordinateSystem.RotateX(rotationParams.Angle);
                    break;
                case AxisType.Y:
                    coordinateSystem.RotateY(rotationParams.Angle);
                    break;
                case AxisType.Z:
                    coordinateSystem.RotateZ(rotationParams.Angle);
                    break;
            }
        }
    }
}
