using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public partial class SelectedItemOnSurfaceModel
    {
        /// <summary>
        /// Moves a point of the tessellation onto the surface's exact B-rep. The renderer stand-in keeps
        /// tessellated shells only, with no exact surface to project onto, so this reports false and
        /// callers keep the tessellated point.
        /// </summary>
        internal static bool GetProjectedOnBRepPoint(Point point, ISurface surface, Graphics3DView graphics3DView, out Point projectedPoint)
        {
            projectedPoint = point;
            return false;
        }
    }
}
