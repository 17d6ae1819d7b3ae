/*
 * Measures from an arc's centerline to a fixed point. The base class passes the arc center and a
 * second point one perpendicular vector away from it. This override finds the point on the line
 * through those two points that is nearest the stored second anchor, and returns that point and
 * the anchor as the two ends of the measured segment.
 */
namespace SpinFire.Graphics.Models.Markups;

using HPS;

using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;

using IO.Data.Markups.Linear;

using LinearAlgebra.Primitives;

using Visualize.Utilities;

public class ArcCenterToPointModel : ArcCenterToItemModel<ArcCenterToItemData>
{
	#region - ArcCenterToItemModel overrides

	/// <summary>
	/// <see cref="ArcCenterToItemModel{T}.ClosestSegmentFromCenterline"/>
	/// </summary>
	protected override Point3D[] ClosestSegmentFromCenterline(ArcCenterToItemData arcCenterToItemData, in Point3D arcCenter,
		in Point3D arcCenterlinePoint, out Point3D? preAnchor)
	{
		// A plain point gives no pre-anchor, so anchor 2's leader gets no separate start point.
		preAnchor = null;

		Point3D anchorPoint2 = arcCenterToItemData.AnchorPoint2;
		Math3DUtilities.PointToClosestLine(anchorPoint2.ToHpsPoint(), new[] { arcCenter.ToHpsPoint(), arcCenterlinePoint.ToHpsPoint() }, out var closestPoint);

		return new[] { closestPoint.ToPoint3D(), arcCenterToItemData.AnchorPoint2 };
	}

	#endregion

	#region - Constructors

	/// <summary>
	/// A constructor
	/// </summary>
	protected ArcCenterToPointModel(MarkupType markupType, GraphicsModel graphicsModel,
		ArcCenterToItemData arcCenterToSurfacePointData) : base(markupType, graphicsModel, arcCenterToSurfacePointData)
	{ }

	#endregion
}
