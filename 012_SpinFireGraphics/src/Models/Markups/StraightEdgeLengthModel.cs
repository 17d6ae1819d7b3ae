/*
 * Distance markup for a straight edge, measured between two anchor points. Create fills the data
 * with both anchors and the insert point, builds the model with the StraightEdgeLength type,
 * applies the geometry scale, and only then runs Initialize. The protected constructor lets
 * derived types pass their own markup type and coordinate-system settings.
 */
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class StraightEdgeLengthModel : DistanceModel
    {
        public static StraightEdgeLengthModel Create(GraphicsModel graphicsModel, in Point3D anchorPoint1, in Point3D anchorPoint2, in Point3D insertPoint, double geometryScale)
        {
            var straightEdgeLengthData = new StraightEdgeLengthData
            {
                AnchorPoint1 = anchorPoint1,
                AnchorPoint2 = anchorPoint2,
                InsertPoint = insertPoint,
            };
            var straightEdgeLengthModel = new StraightEdgeLengthModel(graphicsModel, straightEdgeLengthData);
            straightEdgeLengthModel.SetMarkupGeometryScale(geometryScale, false);
            straightEdgeLengthModel.Initialize();
            return straightEdgeLengthModel;
        }

        /// <summary>
        /// By default the markup may be relative to a coordinate system but starts with none
        /// assigned.
        /// </summary>
        protected StraightEdgeLengthModel(MarkupType markupType, GraphicsModel graphicsModel, StraightEdgeLengthData straightEdgeLengthData, bool canBeRelativeToCoordinateSystem = true, CoordinateSystemModel relativeCoordinateSystem = null) : base(markupType, graphicsModel, straightEdgeLengthData, canBeRelativeToCoordinateSystem, relativeCoordinateSystem)
        {
        }

        public StraightEdgeLengthModel(GraphicsModel graphicsModel, StraightEdgeLengthData straightEdgeLengthData) : this(MarkupType.StraightEdgeLength, graphicsModel, straightEdgeLengthData)
        {
        }
    }
}
