using HPS;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.Graphics;
using SpinFire.UI.Graphics.Views;
using SpinFire.IO.Data.Markups.Linear;

namespace SpinFire.UI.Graphics.Models.Widgets.Grips {
	/// <summary>
	/// Defines a single GripModel in a 3DView
	/// </summary>
	public class GripMoveModel : Grip3DModel {
		/// <summary>
		/// The length of each leg of the arrow indicator
		/// </summary>
		const float IndicatorLegLength = 20.0f;
		/// <summary>
		/// The distance to the tip of each arrow head of the indicator
		/// </summary>
		const float IndicatorLength = 30.0f;
		/// <summary>
		/// The floating point tolerance percentage for convenient movement on geometry markups
		/// </summary>
		const float ToleranceFactor = .01f;
		/// <summary>
		/// Move direction
		/// </summary>
		HPS.Vector m_MoveDirection = default;
		/// <summary>
		/// The point 'origin' of the grip
		/// </summary>
		HPS.Point m_Origin = default;
		/// <summary>
		/// The model that handles movement widgets
		/// </summary>
		MovementWidgetModel m_MovementWidgetModel = default;
		/// <summary>
		/// Graphics model needed for measurements
		/// </summary>
		GraphicsModel m_GraphicsModel = null;
		/// <summary>
		/// The unit normal of the plane that contains 'm_MoveDirection' and faces the camera, used to project mouse points
		/// </summary>
		HPS.Vector m_PlaneNormal = default;
		/// <summary>
		/// The normal from the mouse, used to determine the the movement relationship to the mouse at the directional line
		/// </summary>
		HPS.Vector m_ViewNormal;
		/// <summary>
		/// The absolute distance from start point to current point
		/// </summary>
		float m_TotalDistance;
		/// <summary>
		/// The distance since the last move
		/// </summary>
		float m_AppliedDistance;
		/// <summary>
		/// The most recent valid movement value
		/// </summary>
		float m_Distance;
		/// <summary>
		/// The tolerance to use, in world coordinates, model size used to compute
		/// </summary>
		float m_Tolerance;

		/// <summary>
		/// Assist tolerance checking function
		/// </summary>
		/// <param name="distance">The floating point precision distance to test for zero tolerance</param>
		/// <returns>Zero if tolerance test, otherwise input distance value</returns>
		float ApplyTolerance(float distance)
		{
			// The bound is inclusive. With a modelSize of 0 the tolerance is 0, so only an exact
			// zero is snapped.
			if (System.Math.Abs(distance) <= this.m_Tolerance) {
				return 0.0f;
			}
			return distance;
		}
		/// <inheritdoc />
		public override void StartDragging(Point startPoint, Interactive3DView interactive3DView) {
			this.m_GraphicsModel = interactive3DView.Graphics3DView.GraphicsModel;
			this.m_ViewNormal = interactive3DView.Graphics3DView.CameraDirectionVector;

			//our move direction is perpendicular to normal, both are in direction to part
			this.m_PlaneNormal = this.m_MoveDirection.Cross(this.m_ViewNormal).Cross(this.m_MoveDirection).Normalize();

			this.m_TotalDistance = 0.0f;
			this.m_AppliedDistance = 0.0f;
			this.m_Distance = 0.0f;

			//find start point
			//we construct a viewing plane parallel to the screen so that we can find the startpoint
			//this way user does not have to click directly on the grip
			Plane3D plane = new Plane3D(this.m_PlaneNormal.ToVector3D(), this.m_Origin.ToPoint3D());
			Point3D intersectPoint = startPoint.ToPoint3D();
			Vector3D dir = this.m_ViewNormal.ToVector3D();
			// The intersect result is not checked. If the view ray is parallel to the plane, the
			// output point is whatever Intersect leaves in it.
			plane.Intersect(intersectPoint, dir, out intersectPoint);
			StartPoint = intersectPoint.ToHpsPoint();

			this.LastPoint = this.StartPoint;

			this.m_MovementWidgetModel.Show(interactive3DView, this.m_Origin);

			this.m_GraphicsModel.ShowDistancePopup(this.m_TotalDistance, DistanceType.Direct);
		}

		/// <inheritdoc />
		public override bool OnMouseMove(Point newPoint, ref HPS.MatrixKit matrixKit) {
			Plane3D plane = new Plane3D(this.m_PlaneNormal.ToVector3D(), this.m_Origin.ToPoint3D());
			Point3D p = newPoint.ToPoint3D();
			Vector3D dir = this.m_ViewNormal.ToVector3D();
			plane.Intersect(p, dir, out p);

			Point np = p.ToHpsPoint();
			// Only the component along the move axis counts. Mouse motion across the axis gives a
			// distance near 0 and no move.
			float dist = Math3DUtilities.SignedDistance(this.LastPoint, np, this.m_MoveDirection);

			bool moved = !Math3DUtilities.Equal(dist, 0.0f);
			if (moved) {
				HPS.Vector delta = np - this.LastPoint;
				this.LastPoint = np;

				// The total is measured from the start point, not summed step by step, so rounding
				// does not build up over many moves.
				this.m_TotalDistance = Math3DUtilities.SignedDistance(this.StartPoint, this.LastPoint, this.m_MoveDirection);
				this.m_Distance = ApplyTolerance(this.m_TotalDistance);

				// Compute just the delta.
				dist = this.m_Distance - this.m_AppliedDistance;
				// Update
				this.m_AppliedDistance = this.m_Distance;

				HPS.Vector offset = this.m_MoveDirection * dist;
				if (!Math3DUtilities.Equal(dist, 0.0f)) {
					matrixKit.Translate(offset.x, offset.y, offset.z);
				}

				// The widget gets the snapped axis offset and also the raw mouse delta.
				this.m_MovementWidgetModel.Update(offset, delta);

				this.m_GraphicsModel.ShowDistancePopup(this.m_Distance, DistanceType.Direct);
			}

			return moved;
		}

		/// <inheritdoc />
		public override bool DoneDragging(ref TransformModel transformModel) {
			this.m_MovementWidgetModel.Hide();

			this.m_GraphicsModel.HideMeasurementPopup();

			// Uses the snapped distance, so a drag that ends within tolerance of the start
			// produces no transform.
			bool hasMoved = !Math3DUtilities.Equal(this.m_Distance, 0.0f);
			// We have a new offset!
			if (hasMoved) {
				// Produce a translation vector relative to the grip direction
				HPS.Vector moveDirection = this.m_MoveDirection * this.m_Distance;
				transformModel.SetTransform(moveDirection.x, moveDirection.y, moveDirection.z);
			}

			return hasMoved;
		}

		/// <inheritdoc />
		public override void ApplyTransform(HPS.MatrixKit matrixKit) {
			base.ApplyTransform(matrixKit);
			// Keeps the axis and origin in step with the markup after a transform, so the next
			// drag moves along the new direction.
			this.m_MoveDirection = matrixKit.Transform(this.m_MoveDirection);
			this.m_Origin = matrixKit.Transform(this.m_Origin);
		}

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="segmentKey">The segment under which to create the grip model</param>
		/// <param name="gripPoint">The point at which to place the grip</param>
		/// <param name="gripColor">The grip color</param>
		/// <param name="relativeDirection">The direction unit vector relative to the supplied 'relativeTo' CS - this is used to create the indicator arrow</param>
		/// <param name="modelSize">World coordinates size of model, needed to aid floating point inaccuracies</param>
		/// <param name="relativeTo">The CS relative which is referenced by 'relativeDirection' - null for global</param>
		public GripMoveModel(HPS.SegmentKey segmentKey, Point gripPoint, RGBAColor gripColor, Vector relativeDirection, float modelSize = 0.0f,
			CoordinateSystemModel relativeTo = null) :
			base(segmentKey, gripPoint, gripColor) {
			// The move axis and origin are stored in global coordinates, but the indicator below
			// is built from the relative direction.
			this.m_MoveDirection = relativeTo != null ? relativeTo.GetGlobalVector(relativeDirection) : relativeDirection;
			this.m_Origin = relativeTo != null ? relativeTo.GetGlobalPoint(gripPoint) : gripPoint;
			// Example: a modelSize of 200 gives a tolerance of 2 world units. The default of 0
			// turns snapping off.
			this.m_Tolerance = modelSize * ToleranceFactor;

			// The line runs from -20 to +20, and the arrow heads are cones from 20 to 30 on each
			// side with base radius 1.5 and tip radius 0.
			Point a1 = Point.Origin() + GripMoveModel.IndicatorLegLength * relativeDirection;
			Point a2 = Point.Origin() + GripMoveModel.IndicatorLength * relativeDirection;
			Point b1 = Point.Origin() - GripMoveModel.IndicatorLegLength * relativeDirection;
			Point b2 = Point.Origin() - GripMoveModel.IndicatorLength * relativeDirection;

			// Line
			this.IndicatorGraphicsSegment.InsertLine(a1, b1);

			// Arrow Heads
			this.IndicatorGraphicsSegment.InsertCylinder(new Point[2] { a1, a2 }, new float[2] { ArrowHeadRadius, 0.0f });
			this.IndicatorGraphicsSegment.InsertCylinder(new Point[2] { b1, b2 }, new float[2] { ArrowHeadRadius, 0.0f });

			this.m_MovementWidgetModel = new MovementWidgetModel(this.WidgetGraphicsSegment);
		}
	}
}
