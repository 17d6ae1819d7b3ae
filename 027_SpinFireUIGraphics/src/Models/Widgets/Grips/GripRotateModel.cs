using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.Graphics;
using SpinFire.LinearAlgebra.Primitives;
using HPS;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using System;

namespace SpinFire.UI.Graphics.Models.Widgets.Grips {
	/// <summary>
	/// Defines a single GripModel in a 3DView
	/// </summary>
	public class GripRotateModel : Grip3DModel {
		/// <summary>
		/// The radius of the circular geometry
		/// </summary>
		const float CircleRadius = 10.0f;
		/// <summary>
		/// The radius of the orthogonal geometry
		/// </summary>
		const float OrthogonalRadius = 20.0f;
		/// <summary>
		/// Radians ~= 5 degrees, used for tolerances
		/// </summary>
		const float SnapTolerance = .087266f;
		/// <summary>
		/// Factor converting radians to degrees
		/// </summary>
		const float RadiansToDegreesFactor = 57.29578f;
		/// <summary>
		/// A list contains all the angles we want to create snapping zones for
		/// </summary>
		readonly double[] m_SnapAngles = new double[4] { 0, System.Math.PI / 2, System.Math.PI, 3 * System.Math.PI / 2 };
		/// <summary>
		/// The axis to rotate around
		/// </summary>
		HPS.Vector m_RotationAxis = default;
		/// <summary>
		/// The point 'orgin' of the grip
		/// </summary>
		HPS.Point m_Origin = default;
		/// <summary>
		/// The normal from the mouse, used to determine the the movement relationship to the mouse at the directional line
		/// </summary>
		HPS.Vector m_ViewNormal = default;
		/// <summary>
		/// The segment to modify color when mouse entering this grip
		/// </summary>
		SegmentKey m_AxisSegment = null;
		/// <summary>
		/// The original color
		/// </summary>
		RGBAColor m_AxisColor = new RGBAColor();
		/// <summary>
		/// The model that handles rotation widgets
		/// </summary>
		RotationWidgetModel m_RotationWidgetModel = default;
		/// <summary>
		/// Graphics model needed for measurements
		/// </summary>
		GraphicsModel m_GraphicsModel = null;
		/// <summary>
		/// The distance since the last move
		/// </summary>
		float m_DeltaAngle;
		/// <summary>
		/// The most recent valid movement value
		/// </summary>
		float m_SnappedAngle;
		/// <summary>
		/// The tracked sum of most recent deltas
		/// </summary>
		float m_TotalAngle;

		/// <summary>
		/// Projects a point onto the plane of the circle
		/// </summary>
		/// <param name="point">The point to project</param>
		/// <returns>True if the project was successful, false otherwise</returns>
		bool ProjectOntoCirclePlane(ref HPS.Point point)
		{
			// The plane passes through the origin and is perpendicular to the rotation axis, and
			// the mouse point is cast along the view direction. This fails when the view is
			// edge-on to the circle.
			Plane3D plane = new Plane3D(this.m_RotationAxis.ToVector3D(), this.m_Origin.ToPoint3D());
			Point3D p;
			Point3D scrpt = point.ToPoint3D();
			Vector3D viewvec = this.m_ViewNormal.ToVector3D();
			bool intersected = plane.Intersect(scrpt, viewvec, out p);
			point = p.ToHpsPoint();
			return intersected;
		}
		/// <summary>
		/// Assist tolerance checking function
		/// </summary>
		/// <param name="angle">Angle to test for snapping zone</param>
		/// <returns>Angle snapped to zero if snapping zone test, otherwise input angle value</returns>
		float SnapAngle(float angle)
		{
			double absAngle = System.Math.Abs(angle);
			foreach (double snapAngle in this.m_SnapAngles) {
				// Snaps to 0, 90, 180 or 270 degrees within about 5 degrees, keeping the sign. For
				// example, -1.60 rad gives -π/2. Only the first match counts.
				if (System.Math.Abs(absAngle - snapAngle) < SnapTolerance) {
					return (float)(System.Math.Sign(angle) * snapAngle);
				}
			}
			// If close to zero after rounding, zero it out
			if (Math.Abs(Math.Abs(angle) - System.Math.PI * 2) < SnapTolerance) {
				return 0.0f;
			}
			return angle;
		}
		/// <inheritdoc />
		public override void OnMouseEnter(Interactive3DView interactive3DView) {
			base.OnMouseEnter(interactive3DView);
			this.m_AxisSegment.GetMaterialMappingControl().SetLineColor(HighlightColor);
			// Brings the axis line forward while highlighted. OnMouseLeave undoes this.
			DepthRangeUtilities.SetZDepth(this.m_AxisSegment, 0.0032f);
		}

		/// <inheritdoc />
		public override void OnMouseLeave() {
			base.OnMouseLeave();
			this.m_AxisSegment.GetMaterialMappingControl().SetLineColor(this.m_AxisColor);
			MarkupUtilities.UnsetZDepth(this.m_AxisSegment);
		}

		/// <inheritdoc />
		public override void StartDragging(Point startPoint, Interactive3DView interactive3DView) {
			this.m_GraphicsModel = interactive3DView.Graphics3DView.GraphicsModel;

			this.m_ViewNormal = interactive3DView.Graphics3DView.CameraDirectionVector;

			this.m_DeltaAngle = 0.0f;
			this.m_SnappedAngle = 0.0f;
			this.m_TotalAngle = 0.0f;

			// The return value is ignored. If the projection fails, the start point is whatever
			// the intersect produced.
			this.ProjectOntoCirclePlane(ref startPoint);
			this.StartPoint = startPoint;
			this.LastPoint = startPoint;

			// The widget is shown before the popup so the arc starts at the projected start point.
			this.m_RotationWidgetModel.Show(interactive3DView, this.StartPoint, this.m_Origin, this.m_RotationAxis);
			this.m_GraphicsModel.ShowAnglePopup(0.0);
		}
		/// <inheritdoc />
		public override bool DoneDragging(ref TransformModel transformModel) {
			this.m_RotationWidgetModel.Hide();
			this.m_GraphicsModel.HideMeasurementPopup();

			// m_TotalAngle is reset at start and is never changed in the code here, so this only
			// fires if something else sets it.
			bool hasMoved = !Math3DUtilities.Equal(this.m_TotalAngle, 0.0f);
			// We have a new offset!
			if (hasMoved) {
				// Produce a rotation vector relative to the grip direction
				transformModel.SetRotation(this.m_RotationAxis, this.m_Origin, this.m_TotalAngle * RadiansToDegreesFactor);
			}

			return hasMoved;
		}

		/// <inheritdoc />
		public override void ApplyTransform(HPS.MatrixKit matrixKit) {
			base.ApplyTransform(matrixKit);
			// Updates the axis and origin so that later drags use the transformed pose.
			this.m_RotationAxis = matrixKit.Transform(this.m_RotationAxis);
			this.m_Origin = matrixKit.Transform(this.m_Origin);
		}

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="segmentKey">The segment under which to create the grip model</param>
		/// <param name="gripPoint">The point at which to place the grip</param>
		/// <param name="gripColor">The grip color</param>
		/// <param name="relativeZAxis">The zAxis to rotate around, relative to the supplied 'relativeTo' CS</param>
		/// <param name="relativeXAxis">The xAxis to rotate from, relative to the supplied 'relativeTo' CS</param>
		/// <param name="relativeOrigin">The position of the gimble, relative to the supplied 'relativeTo' CS</param>
		/// <param name="axisSegment">The model segment that represents the axis of rotation to update colors on mouse enter / leave</param>
		/// <param name="axisColor">The original model segment color</param>
		/// <param name="relativeTo">The CS relative which is referenced by 'relativeDirection' - null for global</param>
		public GripRotateModel(SegmentKey segmentKey, Point gripPoint, RGBAColor gripColor, Vector relativeZAxis, HPS.Vector relativeXAxis,
			Point relativeOrigin, SegmentKey axisSegment, RGBAColor axisColor, CoordinateSystemModel relativeTo = null) :
			base(segmentKey, gripPoint, gripColor) {
			this.m_RotationAxis = relativeTo != null ? relativeTo.GetGlobalVector(relativeZAxis) : relativeZAxis;
			this.m_Origin = relativeTo != null ? relativeTo.GetGlobalPoint(relativeOrigin) : relativeOrigin;
			this.m_AxisSegment = axisSegment;
			this.m_AxisColor = axisColor;

			// This direction is perpendicular to both our Z and X axes
			// By finding it we build a coordinate system to come up with starting and result values
			// The 'Jedi Z' vector
			Vector relativeJediZ = relativeZAxis.Cross(relativeXAxis).Normalize();

			// NOTE: the lengths of these legs need to be synched with the configures indicator length, otherwise
			// the line will not be the exact same length as the radius of the circular arc.
			Point jediPrezenceInTheWorld = Point.Origin() - GripRotateModel.CircleRadius * relativeXAxis + GripRotateModel.CircleRadius * relativeJediZ;
			// 20·sin(45°) ≈ 14.14, which puts the mid point at 45° on the 20 radius arc.
			float oLenThe45DegreeTriArc = GripRotateModel.OrthogonalRadius * (float)System.Math.Sin(System.Math.PI / 4);
			// Arc
			Point arcStr = jediPrezenceInTheWorld + (GripRotateModel.OrthogonalRadius * relativeXAxis);
			Point arcMid = jediPrezenceInTheWorld + (oLenThe45DegreeTriArc * relativeXAxis) - (oLenThe45DegreeTriArc * relativeJediZ);
			Point arcEnd = jediPrezenceInTheWorld + (-GripRotateModel.OrthogonalRadius * relativeJediZ);

			this.IndicatorGraphicsSegment.InsertCircularArc(arcStr, arcMid, arcEnd);

			// For a ninety-degree arc we have three points all located on the front.
			// One point is Origin - <Z Axis> * Radius
			// Then Origin + <X Axis> * Radius
			// Mid would then lie half way between the two creating an arc.  However this kind of formula is more usable
			// for smaller arcs

			// Arrow heads on the end of the arc
			Point arow0s = arcStr;
			// The arrow cones are 10 long. Each points from its arc end along the arc's tangent
			// direction, outward.
			Point arow0e = arcStr + GripRotateModel.CircleRadius * relativeJediZ;
			Point arow1s = arcEnd;
			Point arow1e = arcEnd - GripRotateModel.CircleRadius * relativeXAxis;

			this.IndicatorGraphicsSegment.InsertCylinder(new Point[2] { arow0s, arow0e }, new float[2] { ArrowHeadRadius, 0.0f });
			this.IndicatorGraphicsSegment.InsertCylinder(new Point[2] { arow1s, arow1e }, new float[2] { ArrowHeadRadius, 0.0f });

			this.m_RotationWidgetModel = new RotationWidgetModel(this.WidgetGraphicsSegment);
		}
	}
}
