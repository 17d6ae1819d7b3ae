using SpinFire.Graphics.Models.Assembly;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using HPS;
using static HPS.Exchange;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Linear;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// Base class for distance markups picked on 3D surfaces. It is always allowed to be relative
    /// to a coordinate system and starts with none set.
    /// </summary>
    public class SurfacePartSelectionModel : DistanceModel
    {
        protected readonly Graphics3DModel _graphics3DModel;

        protected SurfacePartSelectionModel(MarkupType markupType, Graphics3DModel graphics3DModel, DistanceData distanceData) 
            : base(markupType, graphics3DModel, distanceData, true, null)
        {
            _graphics3DModel = graphics3DModel;
        }

        /// <summary>
        /// A found pair of points becomes the markup's anchors with the note halfway between them;
        /// the tool tip (what was measured against what) is kept as the description.
        /// </summary>
        protected static MarkupModel CreateFound(SurfacePartSelectionModel markupModel, Point3D[] points, string toolTip)
        {
            var data = (DistanceData)markupModel.MarkupData;
            data.AnchorPoint1 = points[0];
            data.AnchorPoint2 = points[1];
            data.InsertPoint = Point3D.Midpoint(points[0], points[1]);
            data.Description = toolTip;
            markupModel.Initialize();
            return markupModel;
        }
    }
}
