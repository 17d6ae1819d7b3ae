/*
 * A sealed ruler whose view offset is always the constant RulerSize, with construction passed
 * straight to the base class.
 */
using HPS;

namespace SpinFire.Graphics.Models.Widgets.Rulers
{
    public sealed class Ruler2DModel : RulerModel
    {
        protected override float GetViewOffset()
        {
            return RulerSize;
        }

        public Ruler2DModel(GraphicsView graphicsView, SubwindowKit subwindowKit, bool isHorizontal) : base(graphicsView, subwindowKit, isHorizontal)
        {
        }
    }
}
