/*
 * Drags section planes in the 3D view, either moving a plane along its axis or turning it about
 * that axis, and highlights planes under the cursor when no drag is active. OnMouseDown hit-tests
 * a plane and handle and caches the drag state. OnMouseMove throttles updates, projects the cursor
 * onto a drag plane and routes to RotateSectionPlane or TranslateSectionPlane by drag mode.
 * OnMouseUp ends the drag. All changes go through the section cut model shared with the canvas.
 */
using HPS;
using SpinFire.Graphics.Models.Sectioning;
using System;
using static SpinFire.Graphics.Utilities.SectionPlanes;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.Visualize.Utilities;
using LA = SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using System.Linq;
using SpinFire.Graphics;
using SpinFire.Graphics.Utilities;
using DateTime = System.DateTime;
using SpinFire.Graphics.Models;
namespace SpinFire.UI.Graphics.Operators.Sectioning
{
	public class DragSectionOperator : DragOperator
	{
		/// <summary>
		/// The averaged camera field is multiplied by this to get the translation snap distance; a
		/// field of 10 by 6 averages to 8, which gives 0.12.
		/// </summary>
		private const float HANDLE_SNAP_FRACTION = 0.015f;

		private readonly Interactive3DCanvas Canvas;
		private readonly Interactive3DView View;
		private readonly SectionCutModel SectionCutModel;

		/// <summary>
		/// Cursor positions in world space: the one at mouse down, the last one applied to the
		/// plane, and the plane origin at drag start, which is a snap target.
		/// </summary>
		private Point PreviousProjectedMouseTranslation, CurrentProjectedMouseTranslation, TranslationViewPlaneOrigin;
		private SectionPlaneGraphicsModel SelectedSectionPlane;
		/// <summary>
		/// Handle key from the hit test; a drag starts only when it is non-null or move mode is on,
		/// and it selects the drag mode and axis.
		/// </summary>
		MarkerKey markerKey;
		private DragMode DragMode;
		private Vector AxisNormal, CameraDirection, RotateTangent;
		private Point InitialPlaneOrigin;
		private double InitialViewFieldDistance;
		Vector[] CoordinateSystemAxes;
		/// <summary>
		/// A rotated axis closer than this to a coordinate-system axis is snapped onto it; holding
		/// Control skips the snap.
		/// </summary>
		const float SNAP_TO_COORDINATE_SYSTEM_AXIS_MAX_DISTANCE = 0.0006f;
		public bool MoveSectionModeEnabled { get; set; } = false;

		/// <summary>
		/// Turns the plane about AxisNormal by the angle between the handle direction and the
		/// direction to the cursor projected into the rotation plane. Returns false when the view
		/// is edge-on to that plane or the angle is zero.
		/// </summary>
		bool RotateSectionPlane(Point mousePosition, MouseState state)
		{
			var sectionPlaneOrigin = SelectedSectionPlane.GetPoint(markerKey);
			View.Graphics3DView.SegmentKey.ShowCamera(out CameraKit viewCamKit);
			viewCamKit.ShowPosition(out var cameraEyePoint);
			viewCamKit.ShowTarget(out var cameraTargetPoint);

			Vector viewPlaneNormal = (cameraEyePoint - cameraTargetPoint).Normalize(false);
			HPS.Point startRotatePoint = mousePosition;
			Vector spinAxisVector = AxisNormal;
			HPS.Point planeOrigin = SelectedSectionPlane.Origin;
			var dot = viewPlaneNormal.Dot(spinAxisVector);

			// A zero dot means the view normal lies in the rotation plane, so the projection below
			// would divide by zero.
			if (Math3DUtilities.Equal(dot, 0.0f, 1e-5f))
			{
				return false;
			}

			var distFromCameraToViewPlane = (planeOrigin - startRotatePoint).Dot(spinAxisVector) / dot;

			mousePosition = startRotatePoint;
			mousePosition += (float)distFromCameraToViewPlane * viewPlaneNormal;

			Vector newAxis = (SelectedSectionPlane.Origin - mousePosition).Normalize(false);

			if (!state.GetModifierKeys().Control())
			{
				SectionPlanes.SnapToVector(CoordinateSystemAxes, ref newAxis, SNAP_TO_COORDINATE_SYSTEM_AXIS_MAX_DISTANCE);
			}

			Vector oldAxis = (SelectedSectionPlane.Origin - sectionPlaneOrigin).Normalize(false);
			// The absolute dot keeps the angle within 0 to 90 degrees; a dot of 0.5 or -0.5 both
			// give 60 degrees.
			float rotAngle = (float)Math.Abs(oldAxis.Dot(newAxis));
			rotAngle = (float)(AngleUtilities.ProtectedAcos(rotAngle) * 180.0 / Math.PI);

			if (Math3DUtilities.Equal(rotAngle, 0))
			{
				return false;
			}

			// If the cross product points against AxisNormal, the turn goes the other way, so the
			// angle is negated.
			var t = oldAxis.Cross(newAxis);

			if (t.Dot(AxisNormal) < 0)
			{
				rotAngle *= -1;
			}

			SectionCutModel.RotateSectionPlane(AxisNormal, rotAngle, SelectedSectionPlane);

			return true;
		}

		/// <summary>
		/// Returns true only when the distance from the candidate origin to the target is nonzero
		/// and below InitialViewFieldDistance. The distance is then made negative when the target
		/// lies behind along AxisNormal. With a snap distance of 0.12 and a target 0.05 ahead, the
		/// result is true with 0.05.
		/// </summary>
		private bool TranslationWithinSnapDistance(Point from, Point to, out float translationDistance)
		{
			var distVector = to - from;
			translationDistance = (float)distVector.Length();

			if (!Math3DUtilities.Equal(translationDistance, 0.0) &&
				Math.Abs(translationDistance) < InitialViewFieldDistance)
			{
				if (AxisNormal.Dot(distVector) < 0.0f)
				{
					translationDistance *= -1;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Moves the plane by the cursor motion since the last applied position, keeping only the
		/// part along AxisNormal. Without Control held, the move is extended by the signed snap
		/// distance when the initial coordinate-system origin, checked first, or else the
		/// drag-start origin is near. translateFromHere is shifted by the same amount.
		/// </summary>
		bool TranslateSectionPlane(ref Point translateFromHere, MouseState state)
		{
			Vector mouseTranslation = translateFromHere - CurrentProjectedMouseTranslation;
			var distanceAlongPlaneNormal = AxisNormal.Dot(mouseTranslation);
			// Sideways motion is removed. For example, motion (1, 2, 0) with axis (0, 0, 1)
			// projects to zero length, so the method returns false.
			mouseTranslation = AxisNormal * distanceAlongPlaneNormal;

			if (Math3DUtilities.Equal(mouseTranslation.Length(), 0.0))
			{
				return false;
			}

			if (!state.GetModifierKeys().Control())
			{
				var translatedPoint = SelectedSectionPlane.Origin + mouseTranslation;

				if (TranslationWithinSnapDistance(translatedPoint, InitialPlaneOrigin, out var translationDistance) ||
					TranslationWithinSnapDistance(translatedPoint, TranslationViewPlaneOrigin, out translationDistance))
				{
					mouseTranslation += translationDistance * AxisNormal;
					translateFromHere = translateFromHere + translationDistance * AxisNormal;
				}
			}

			SectionCutModel.MoveSectionPlane(mouseTranslation, SelectedSectionPlane);

			return true;
		}

		/// <summary>
		/// On a left press over a handle, or with move mode on, starts a drag and caches the axis,
		/// camera direction, drag-plane tangent, snap targets and snap distance. Returns the
		/// dragging flag.
		/// </summary>
		public override bool OnMouseDown(MouseState in_state)
		{
			base.OnMouseDown(in_state);

			bool leftMouseDown = in_state.GetButtons().Left();
			_lastWindowPoint = in_state.GetLocation();

			// Identify the selected section plane
			SelectedSectionPlane = OperatorUtilities.SelectSectionPlane(Canvas.Graphics3DModel, View.Graphics3DView, (Point)_lastWindowPoint, out markerKey);
			// With no plane hit, move mode falls back to the last selected plane. Otherwise a
			// non-left press clears the model's dragging flag, a left press clears the operator's,
			// and false is returned.
			if (SelectedSectionPlane is null)
			{
				if (leftMouseDown && MoveSectionModeEnabled)
				{
					SelectedSectionPlane = SectionCutModel.LastSelectedSectionPlaneGraphicsModel;
				}
				else
				{
					if (!leftMouseDown)
					{
						SectionCutModel.IsDragging = false;
					}
					else
					{
						_dragging = false;
					}
					return false;
				}
			}

			if (!leftMouseDown)
			{
				return false;
			}

			if (markerKey != null || MoveSectionModeEnabled)
			{
				_dragging = true;
				SectionCutModel.IsDragging = true;
				SelectedSectionPlane.StartDragging(markerKey);
				DragMode = SelectedSectionPlane.DragMode(markerKey);
				AxisNormal = SelectedSectionPlane.GetAxis(markerKey).Normalize(false);
				PreviousProjectedMouseTranslation = View.Graphics3DView.ConvertWindowPointToCoordinateSpace(_lastWindowPoint, Coordinate.Space.World);
				CameraDirection = View.Graphics3DView.CameraDirectionVector;
				RotateTangent = AxisNormal.Cross(CameraDirection).Cross(AxisNormal).Normalize(false);
				SectionPlanes.GetCurrentCoordinateSystem(Canvas.Graphics3DModel, ref InitialPlaneOrigin, ref CoordinateSystemAxes);
				CurrentProjectedMouseTranslation = PreviousProjectedMouseTranslation;
				TranslationViewPlaneOrigin = SelectedSectionPlane.Origin;
				_lastUpdateTime = 0;
				Canvas.Graphics3DModel.RefreshUpdateCanvas();

				// This block of code calculates a ratio of the scale size of the plane to the size of the screen in case the model is scaled extremely small or large.
				View.Graphics3DView.SegmentKey.ShowCamera(out CameraKit cameraKit);
				cameraKit.ShowField(out float viewFieldWidth, out float viewFieldHeight);
				float viewFieldSize = (viewFieldWidth + viewFieldHeight) / 2;
				InitialViewFieldDistance = HANDLE_SNAP_FRACTION * viewFieldSize;
			}

			return _dragging;
		}

		/// <summary>
		/// While dragging, the cursor ray along the camera direction is intersected with the plane
		/// through the press point whose normal is RotateTangent, and that point drives rotation or
		/// translation. When not dragging, the move updates hover highlighting instead. A zero
		/// _lastUpdateTime skips the throttle.
		/// </summary>
		public override bool OnMouseMove(MouseState in_state)
		{
			base.OnMouseMove(in_state);

			// If there's no reason to update, that's a good reason to not update.
			if (_lastUpdateTime != 0 && DateTime.Now.Ticks - _lastUpdateTime < SpinFire.UI.Graphics.Utilities.OperatorUtilities.MinimumTicksBetweenUpdates)
			{
				if (!_dragging)
				{
					return !in_state.GetButtons().Right();
				}

				// Dragging even when the mouse doesn't move through various events occuring.
				return true;
			}

			WindowPoint current_ = in_state.GetLocation();
			if (_lastWindowPoint == current_)
			{
				return _dragging;
			}

			Point translationViewPlanePoint = View.Graphics3DView.ConvertWindowPointToCoordinateSpace(current_, Coordinate.Space.World);
			LA.Point3D translationHere = translationViewPlanePoint.ToPoint3D();

			bool bChanged = false;
			// ----------------------dragging under operator
			if (_dragging)
			{
				// Get view-plane point
				LA.Vector3D dragPlaneNormal = RotateTangent.ToVector3D();
				LA.Point3D dragPlanePoint = PreviousProjectedMouseTranslation.ToPoint3D();
				Plane3D dragPlane = Plane3D.FromNormalAndPoint(ref dragPlaneNormal, ref dragPlanePoint);
				LA.Point3D rayOrigin = translationViewPlanePoint.ToPoint3D();
				LA.Vector3D rayDirection = CameraDirection.ToVector3D();
				dragPlane.IntersectLine(ref rayOrigin, ref rayDirection, ref translationHere);

				Point mouseViewTranslationHerePlane = translationHere.ToHpsPoint();

				// Transform input point
				bChanged = DragMode == DragMode.DragRotate ? RotateSectionPlane(mouseViewTranslationHerePlane, in_state):
					TranslateSectionPlane(ref mouseViewTranslationHerePlane, in_state);
				SelectedSectionPlane.OnMouseMove();
			}
			else
			{
				// Track if Hovering over section planes.
				var selectedSectionPlane = OperatorUtilities.SelectSectionPlane(Canvas.Graphics3DModel, View.Graphics3DView, (Point)current_, out var key);
				if (selectedSectionPlane is null)
				{
					if (SelectedSectionPlane != null)
					{
						bChanged = SelectedSectionPlane.OnMouseOver(null, View.Graphics3DView);
					}
				}
				else
				{
					if (SelectedSectionPlane != selectedSectionPlane)
					{
						SelectedSectionPlane?.OnMouseOver(null, View.Graphics3DView);

						SelectedSectionPlane = selectedSectionPlane;
					}
					bChanged = SelectedSectionPlane.OnMouseOver(key, View.Graphics3DView);
				}
			}

			// Positions are saved only when something changed, so a move too small to affect the
			// plane is measured again from the same start.
			if (bChanged)
			{
				CurrentProjectedMouseTranslation = translationHere.ToHpsPoint();
				_lastWindowPoint = current_;
				View.Graphics3DView.Update();
				_lastUpdateTime = DateTime.Now.Ticks;
			}

			return _dragging;
		}

		public override bool OnMouseUp(MouseState in_state)
		{
			base.OnMouseUp(in_state);

			if (SelectedSectionPlane != null &&  _dragging)
			{
				SelectedSectionPlane.OnMouseOver(null, View.Graphics3DView);
				SectionCutModel.IsDragging = false;
				Canvas.Graphics3DModel.RefreshUpdateCanvas();
				_dragging = false;

				return true;
			}

			return false;
		}

		public override void OnViewAttached(HPS.View in_attached_view)
		{
			base.OnViewAttached(in_attached_view);

			// This ensures that when a new operator is attached, the correct object is still being highlighted.
			SelectedSectionPlane = SectionCutModel.LastSelectedSectionPlaneGraphicsModel;
			SelectedSectionPlane.Highlight = true;
		}

		public override void OnViewDetached(HPS.View in_detached_view)
		{
			if (SelectedSectionPlane != null)
			{
				SelectedSectionPlane.Highlight = false;
				SelectedSectionPlane = null;
			}

			base.OnViewDetached(in_detached_view);
		}

		public DragSectionOperator(Interactive3DCanvas interactive3DCanvas, Interactive3DView interactive3DView)
		{
			Canvas = interactive3DCanvas;
			View = interactive3DView;
			_dragging = false;
			SelectedSectionPlane = null;
			SectionCutModel = Canvas.Graphics3DModel.SectionCutModel;
			MoveSectionModeEnabled = false;
		}
	}
}
