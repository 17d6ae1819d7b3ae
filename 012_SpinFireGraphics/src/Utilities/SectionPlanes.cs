/*
 * Shared helpers for placing section planes. They provide signature byte arrays, snap tolerances,
 * placement and drag enums, a reader for the active coordinate system, and a routine that snaps a
 * direction onto a nearby coordinate axis.
 */
using System;
using System.Text;
using SpinFire.Common.Models;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Graphics.Utilities
{
    public static class SectionPlanes
    {
        private static readonly byte[] _sectionPlaneSignature = Encoding.ASCII.GetBytes("SpinFireSectionPlane");
        private static readonly byte[] _sectionProfileSignature = Encoding.ASCII.GetBytes("SpinFireSectionProfile");

        /// <summary>
        /// The default SectionPlane signature.
        /// </summary>
        public static byte[] SectionPlaneSignature => _sectionPlaneSignature;

        /// <summary>
        /// The optional SectionProfile signature.
        /// </summary>
        public static byte[] SectionProfileSignature => _sectionProfileSignature;

        /// <summary>
        /// This is the largest allowed gap between a dot product and ±1 when snapping a direction
        /// to an axis.
        /// </summary>
        private const float AxisSnapTolerance = 6e-4f;
        public const float RelativePointSnapTolerance = 0.03f;

        public enum PlaceBy
        {
            ThreePoints,
            TwoPoints,
            TwoScreenPoints,
            OffsetSection
        }

        public enum DragMode
        {
            DragMove,
            DragRotate
        }

        public static void GetCurrentCoordinateSystem(Graphics3DModel graphics3DModel, ref HPS.Point origin, ref HPS.Vector[] axes)
        {
            // The empty array is replaced by ShowElements; the length check below covers the case
            // where fewer than 16 values come back.
            var elements = new float[] { };
            graphics3DModel.ActiveCoordinateSystemMatrix.ShowElements(out elements);
            if (elements.Length < 16)
            {
                // When there is no full 4x4 matrix, the identity frame is returned: the origin at
                // zero and the unit X, Y and Z axes.
                origin = new HPS.Point(0f, 0f, 0f);
                axes = new HPS.Vector[] { new HPS.Vector(1f, 0f, 0f), new HPS.Vector(0f, 1f, 0f), new HPS.Vector(0f, 0f, 1f) };
                return;
            }

            // The translation is read from elements 12 to 14, and the three axes from elements 0
            // to 2, 4 to 6 and 8 to 10.
            origin = new HPS.Point(elements[12], elements[13], elements[14]);
            axes = new HPS.Vector[] { new HPS.Vector(elements[0], elements[1], elements[2]), new HPS.Vector(elements[4], elements[5], elements[6]), new HPS.Vector(elements[8], elements[9], elements[10]) };
        }

        /// <summary>
        /// A dot product near ±1 means nearly parallel only when both vectors have unit length. The
        /// first axis that matches wins, and on false the vector is left unchanged.
        /// </summary>
        public static bool SnapToVector(HPS.Vector[] axes, ref HPS.Vector vector, float axisSnapTolerance = AxisSnapTolerance)
        {
            foreach (var axis in axes)
            {
                var dot = vector.Dot(axis);
                // A dot product of 0.9997 gives |1 - 0.9997| = 0.0003, which is below 6e-4, so the
                // vector snaps to that axis.
                if (Math.Abs(1 - dot) < axisSnapTolerance)
                {
                    vector = axis;
                    return true;
                }
                // A dot product near -1 means the vector points the opposite way, so it snaps to
                // the negated axis.
                if (Math.Abs(1 + dot) < axisSnapTolerance)
                {
                    vector = axis * -1;
                    return true;
                }
            }
            return false;
        }
    }
}
