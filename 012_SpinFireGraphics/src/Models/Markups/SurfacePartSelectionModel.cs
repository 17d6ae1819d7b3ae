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
    }
}
