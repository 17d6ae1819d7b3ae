/*
 * Markup for the distance between two arc centers. Create packs the two anchor points, the first
 * arc's perpendicular vector, the insert point and the distance type into a data object. It then
 * builds the model, applies the geometry scale and initializes it. All other behaviour comes from
 * ArcCenterToPointModel; the constructor only fixes the markup type.
 */
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Extensions;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class ArcCenterToArcCenterModel : ArcCenterToPointModel
    {
        public static ArcCenterToArcCenterModel Create( GraphicsModel graphicsModel, in Point3D anchorPoint1, in Point3D anchorPoint2,
                                                        in Vector3D perpendicularArc1Vector, in Point3D insertPoint,
                                                        DistanceType distanceType, double  geometryScale )
        {
            ArcCenterToArcCenterData arcCenterToArcCenterData = new ArcCenterToArcCenterData
            {
                AnchorPoint1 = anchorPoint1,
                AnchorPoint2 = anchorPoint2,
                
                InsertPoint = insertPoint,
                PerpendicularArc1Vector = perpendicularArc1Vector,

                DistanceType = distanceType
            };

            ArcCenterToArcCenterModel arcCenterToArcCenterModel =
                new ArcCenterToArcCenterModel( graphicsModel, arcCenterToArcCenterData );

            // The scale is applied before Initialize, so initialization runs with the scale
            // already in place.
            arcCenterToArcCenterModel.SetMarkupGeometryScale( geometryScale, false );

            arcCenterToArcCenterModel.Initialize();

            return arcCenterToArcCenterModel;
        }

        public ArcCenterToArcCenterModel( GraphicsModel graphicsModel, ArcCenterToArcCenterData arcCenterToArcCenterData ) : 
            base( MarkupModel.MarkupType.ArcCenterToArcCenter, graphicsModel, arcCenterToArcCenterData ){}
    }
}
