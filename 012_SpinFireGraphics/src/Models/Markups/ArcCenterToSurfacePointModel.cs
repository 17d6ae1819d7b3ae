/*
 * Builds arc-center-to-surface-point distance markups. The factory packs the arc center, surface
 * point, arc perpendicular vector, insert point and distance type into one data object. It then
 * constructs and initializes the model, and the inherited centerline search turns that data into
 * the measured segment.
 */
namespace SpinFire.Graphics.Models.Markups;

using HPS;

using SpinFire.Graphics.Models.Markups.Graphics;

using IO.Data.Markups.Linear;

using LinearAlgebra.Primitives;

using Visualize.Utilities;

public class ArcCenterToSurfacePointModel : ArcCenterToPointModel
{
	#region - Factory

	/// <summary>
	/// <see cref="ArcCenterToSurfacePointModel"/> factory 
	/// </summary>
	public static ArcCenterToSurfacePointModel Create(GraphicsModel graphicsModel,
		in Point3D anchorPoint1, in Point3D anchorPoint2, in Vector3D perpendicularArc1Vector,
		in Point3D insertPoint, DistanceType distanceType)
	{
		ArcCenterToSurfacePointData arcCenterToSurfacePointData = new ArcCenterToSurfacePointData
		{
			AnchorPoint1 = anchorPoint1, AnchorPoint2 = anchorPoint2, InsertPoint = insertPoint,
			PerpendicularArc1Vector = perpendicularArc1Vector, DistanceType = distanceType
		};

		ArcCenterToSurfacePointModel arcCenterToSurfacePointModel =
			new ArcCenterToSurfacePointModel(graphicsModel, arcCenterToSurfacePointData);
		// Initialize computes anchor 2 and the coplanar anchors from the data. A model made with
		// the constructor alone has none of them until it is initialized or its graphics are
		// created.
		arcCenterToSurfacePointModel.Initialize();
		return arcCenterToSurfacePointModel;
	}

	#endregion

	#region - Constructors

	/// <summary>
	/// A constructor from <see cref="ArcCenterToSurfacePointData"/>
	/// </summary>
	public ArcCenterToSurfacePointModel(GraphicsModel graphicsModel,
		ArcCenterToSurfacePointData arcCenterToSurfacePointData)
		: base(MarkupType.ArcCenterToSurfacePoint, graphicsModel, arcCenterToSurfacePointData)
	{
	}

	#endregion
}
