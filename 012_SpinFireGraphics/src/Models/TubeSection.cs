using HPS;
using System;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;


namespace SpinFire.Graphics.Models
{
    /// <summary>
    /// Represents the settings and geometry of a tube section markup segment
    /// </summary>
    public class TubeSection
    {
        private readonly TubeSectionData _tubeSectionData;
        public TubeSectionData TubeSectionData
        {
            get { return _tubeSectionData; }
        }

        /// <summary>
        /// These constants are a helix step of 10 degrees (pi/18) and a control-point delta of
        /// 0.05.
        /// </summary>
        private const double TUBERIMHELIXTHETA = Math.PI/18;
        private const double CONTROLPOINTDELTA = 0.05;

        /// <summary>
        /// A straight piece or a circular bend of a tube between two rim circles (centre and axis
        /// direction). For a bend the chord between the centres meets the start axis at half the
        /// bend angle, which gives the bend radius (chord / (2 sin(angle / 2))); the bend centre lies
        /// at that radius from the start centre, square to the start axis, and the corner where the
        /// two straight axes meet lies radius * tan(angle / 2) along the start axis.
        /// </summary>
        public TubeSection(in Point3D startCircleCenter, in Vector3D startCircleDirection, bool isBend,
            in Point3D endCircleCenter, in Vector3D endCircleDirection, double diameter)
        {
            var chord = endCircleCenter - startCircleCenter;
            var axis = startCircleDirection.Normalize();
            var forward = chord.Dot(axis) < 0 ? -axis : axis;
            double halfAngle = isBend ? forward.AngleWith(chord) : 0;
            double radius = halfAngle > 0 ? chord.Length() / (2 * Math.Sin(halfAngle)) : 0;
            var bendCenter = halfAngle > 0 ? startCircleCenter + (chord - forward * chord.Dot(forward)).Normalize() * radius : Point3D.Midpoint(startCircleCenter, endCircleCenter);
            _tubeSectionData = new TubeSectionData
            {
                TubeSectionType = halfAngle > 0 ? TubeSectionType.CircularArc : TubeSectionType.Straight,
                StartCircleCenter = startCircleCenter,
                StartCircleDirection = startCircleDirection,
                EndCircleCenter = endCircleCenter,
                EndCircleDirection = endCircleDirection,
                Diameter = diameter,
                BendRadius = radius,
                BendAngle = 2 * halfAngle * 180 / Math.PI,
                Length = halfAngle > 0 ? radius * 2 * halfAngle : chord.Length(),
                CenterControlPoint = bendCenter,
                IntersectionPoint = halfAngle > 0 && halfAngle < Math.PI / 2 ? startCircleCenter + forward * (radius * Math.Tan(halfAngle)) : bendCenter,
            };
        }
    }
    

}
