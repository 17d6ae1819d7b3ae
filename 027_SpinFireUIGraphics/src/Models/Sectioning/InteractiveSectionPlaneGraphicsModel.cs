/*
 * Manages the draggable grip markers of a section plane. It builds either a fixed 13-grip layout
 * (move grips along the plane axes and normal, rotate grips at the corners) or one move grip per
 * supplied point and direction. It tracks the hovered grip and the selected grip separately and
 * forwards enter/leave events to the grips. It shows or hides a distance popup through the
 * canvas's 3D model. An Initialize overload must run before the other members, since most of them
 * read m_Grips without a null check; CleanGrips disposes the grips and leaves the array null.
 */
using System;
using System.Linq;

using SpinFire.UI.Graphics.Models.Widgets.Grips;
using SpinFire.UI.Graphics.Canvases;

using HPS;

using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;

namespace SpinFire.UI.Graphics.Models.Sectioning
{
    public class InteractiveSectionPlaneGraphicsModel : IInteractiveSectionPlaneGraphicsModel
    {
        private readonly Interactive3DCanvas m_Interactive3DCanvas;

        private Grip3DModel[] m_Grip3DModels;
        private static readonly RGBAColor s_gripColor = ColorUtilities.RGBA.Gray;
        private static readonly RGBAColor s_ringColor = ColorUtilities.RGBA.Red;
        /// <summary>
        /// Four unit axes used, in order, by the four rotate grips; for example (X - Z) normalized
        /// is about (0.707, 0, -0.707), and the last entry is the negation of the second.
        /// </summary>
        private static readonly Vector[] s_rotationAxis =
        {
            ((Vector.XAxis() - Vector.ZAxis()).Normalize()), // magnet 2
            ((Vector.YAxis() + Vector.ZAxis()).Normalize()),  // magnet 3
            ((Vector.ZAxis() - Vector.XAxis()).Normalize()),  // magnet 4
            (-1f * ((Vector.YAxis() + Vector.ZAxis()).Normalize()))  // magnet 5
        };
        private Grip3DModel[] m_Grips
        {
            get { return m_Grip3DModels; }
            set { m_Grip3DModels = value; }
        }

        /// <summary>
        /// Grip chosen by UpdateSelectedGrip; it is read by GripIndex, the public
        /// ShowMeasurementPopup and IsGripSelected.
        /// </summary>
        private Grip3DModel m_SelectedGrip;
        private Grip3DModel m_Grip
        {
            get { return m_SelectedGrip; }
            set { m_SelectedGrip = value; }
        }

        /// <summary>
        /// Tracked apart from the selection so OnMouseOver can send leave/enter only when the
        /// pointer moves to a different grip.
        /// </summary>
        private Grip3DModel m_HoveredGrip;

        /// <summary>
        /// When true, every popup request hides the popup instead of showing it.
        /// </summary>
        private readonly bool m_HideMeasurementPopupOnMouseMove;

        // includes 13 grips for section plane
        public void Initialize(
            SegmentKey gripSegment, Point[] gripPoints, SegmentKey xAxisSegment, SegmentKey yAxisSegment, RGBAColor axisColor)
        {
            // gripPoints needs at least 13 entries, and array order matters: the popup logic
            // treats positions 0 and 9–12 as the normal-direction move grips, and rotate grips 1–4
            // take s_rotationAxis[0..3] in turn.
            m_Grips = new Grip3DModel[]
            {
                // Move grip in bottom left corner of the plane in z axis.
                new GripMoveModel(gripSegment, gripPoints[0], s_gripColor, Vector.ZAxis()),
                // Rotate grip: top right corner on plane
                new GripRotateModel(gripSegment, gripPoints[1], s_ringColor, Vector.YAxis(), s_rotationAxis[0], Point.Origin(), yAxisSegment, axisColor),
                // Rotate grip: bottom right corner on plane
                new GripRotateModel(gripSegment, gripPoints[2], s_ringColor, Vector.XAxis(), s_rotationAxis[1], Point.Origin(), xAxisSegment, axisColor),
                // Rotate grip: top left corner on plane
                new GripRotateModel(gripSegment, gripPoints[3], s_ringColor, Vector.YAxis(), s_rotationAxis[2], Point.Origin(), yAxisSegment, axisColor),
                // Rotate grip: bottom left corner on plane
                new GripRotateModel(gripSegment, gripPoints[4], s_ringColor, Vector.XAxis(), s_rotationAxis[3], Point.Origin(), xAxisSegment, axisColor),
                // Move grip in right corner of the plane in x axis.
                new GripMoveModel(gripSegment, gripPoints[5], s_gripColor, Vector.XAxis()),
                // Move grip in top corner of the plane in y axis.
                new GripMoveModel(gripSegment, gripPoints[6], s_gripColor, Vector.YAxis()),
                // Move grip in left corner of the plane in negative x axis
                new GripMoveModel(gripSegment, gripPoints[7], s_gripColor, -1f * Vector.XAxis()),
                // Move grip in bottom corner of the plane in negative y axis
                new GripMoveModel(gripSegment, gripPoints[8], s_gripColor, -1f * Vector.YAxis()),
                // Move grip on top left corner in z axis
                new GripMoveModel(gripSegment, gripPoints[9], s_gripColor, Vector.ZAxis()),
                // Move grip on top right corner in z axis
                new GripMoveModel(gripSegment, gripPoints[10], s_gripColor, Vector.ZAxis()),
                // Move grip on bottom right corner in z axis
                new GripMoveModel(gripSegment, gripPoints[11], s_gripColor, Vector.ZAxis()),
                // Move grip on bottom left corner in z axis
                new GripMoveModel(gripSegment, gripPoints[12], s_gripColor, Vector.ZAxis())
            };
        }

        /// <summary>
        /// Each grip moves along the direction at the same index, so normals must be at least as
        /// long as gripPoints.
        /// </summary>
        public void Initialize(SegmentKey segmentKey, Point[] gripPoints, Vector[] normals)
        {
            m_Grips = new Grip3DModel[gripPoints.Length];

            for (int i = 0; i < gripPoints.Length; i++)
            {
                m_Grips[i] = new GripMoveModel(segmentKey, gripPoints[i], s_gripColor, normals[i]);
            }
        }

        /// <summary>
        /// A null argument falls back to the selected grip's marker. Keys are matched with ==, and
        /// 0 is returned when nothing matches, so a miss looks the same as the first grip.
        /// </summary>
        public int GripIndex(MarkerKey selectedGrip)
        {
            if (selectedGrip == null && m_Grip != null)
            {
                selectedGrip = m_Grip.MarkerKey;
            }

            for (int i = 0; i < m_Grips.Length; i++)
            {
                if (selectedGrip == m_Grips[i].MarkerKey)
                {
                    return i;
                }
            }

            return 0;
        }

        public void UpdateSelectedGrip(MarkerKey selectedMarker)
        {
            // Yields null when no grip owns the marker, which clears the selection.
            m_Grip = m_Grips.FirstOrDefault(m1 => m1.MarkerKey == selectedMarker);
        }

        public void ShowMeasurementPopup(Plane plane)
        {
            ShowMeasurementPopup(m_Grip, plane);
        }

        private void ShowMeasurementPopup(Grip3DModel grip, Plane plane)
        {
            var graphics3DModel = m_Interactive3DCanvas.Graphics3DModel;

            // The hide flag wins over every other case.
            if (m_HideMeasurementPopupOnMouseMove)
            {
                graphics3DModel.HideMeasurementPopup();
                return;
            }

            if (grip == null)
            {
                graphics3DModel.HideMeasurementPopup();
                return;
            }

            // Don't show measurement distance for circle type
            if (grip == m_Grips[0] || grip == m_Grips[9] || grip == m_Grips[10] || grip == m_Grips[11] || grip == m_Grips[12])
            {
                // Maps the plane into the active coordinate system so the distance is measured
                // there. For the plane z - 5 = 0, d is -5 and the popup shows 5.
                var transformation =
                    graphics3DModel.ActiveCoordinateSystemMatrix.Invert().Transform(plane);
                graphics3DModel.ShowDistancePopup(-1d * transformation.d, DistanceType.CenterLine);
            }
        }

        /// <summary>
        /// Returns false only when the pointer stays on the grip already hovered; it returns true
        /// otherwise, including when no grip is hit.
        /// </summary>
        public bool OnMouseOver(MarkerKey selectedMarker, Graphics3DView graphics3DView, Plane plane)
        {
            var grip = m_Grips.FirstOrDefault(m => m.MarkerKey == selectedMarker);
            if (grip == null)
            {
                if (m_HoveredGrip == null)
                    return true;
                m_HoveredGrip.OnMouseLeave();
                m_HoveredGrip = null;

                graphics3DView.Graphics3DModel.HideMeasurementPopup();
            }
            else
            {
                // This runs before the unchanged-grip check so the shown distance keeps up with
                // the plane while the pointer rests on one grip.
                ShowMeasurementPopup(grip, plane);

                if (grip == m_HoveredGrip)
                    return false;

                if (m_HoveredGrip != null)
                    m_HoveredGrip.OnMouseLeave();
                // Uses the interactive view at the same index as graphics3DView.
                grip.OnMouseEnter(m_Interactive3DCanvas.Interactive3DViews[graphics3DView.Index]);
                m_HoveredGrip = grip;

                // Enables dragging on the canvas's currently selected view, which is looked up
                // separately from graphics3DView.
                m_Interactive3DCanvas.SelectedInteractive3DView.EnableDraggingSectionPlane();
            }
            return true;
        }

        public void CleanGrips()
        {
            foreach (var grip in m_Grips)
            {
                grip.Dispose();
            }
            // Another Initialize call is required before the grips are used again.
            m_Grips = null;
        }

        /// <summary>
        /// Reverses in place, so positional meanings (popup positions, UpdateGripPoint index,
        /// GripIndex result) then refer to the opposite grips. The selected and hovered references
        /// are unaffected.
        /// </summary>
        public void ReverseGrips() => Array.Reverse(m_Grips);

        /// <summary>
        /// The index refers to the current array order, after any ReverseGrips.
        /// </summary>
        public void UpdateGripPoint(Point gripPoint, int index) => m_Grips[index].SetPoint(gripPoint);

        public bool IsGripSelected() => m_Grip != null;

        public InteractiveSectionPlaneGraphicsModel(Interactive3DCanvas interactive3DCanvas, bool hideMeasurementPopupOnMouseMove)
        {
            m_Interactive3DCanvas = interactive3DCanvas;
            m_HideMeasurementPopupOnMouseMove = hideMeasurementPopupOnMouseMove;
        }
    }
}
