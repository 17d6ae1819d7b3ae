using System;
using HPS;

namespace SpinFire.Graphics.Models.Widgets.Rulers
{
    public sealed class Ruler3DModel : RulerModel
    {
        protected override float GetViewOffset()
        {
            var offset = RulerSize;

            // Adjust the position of the Left ruler if the Left edge of the window is translated to the right.
            if (Math.Abs(GraphicsView.ViewRectangle.Left - -1) > RulerModel.Epsilon)
            {
                var windowWidth = 2 * GraphicsView.Width / (1 - GraphicsView.ViewRectangle.Left);

                offset += (GraphicsView.ViewRectangle.Left - -1) * windowWidth / 2;
            }

            return offset;
        }

        public Ruler3DModel(GraphicsView graphicsView, SubwindowKit subwindowKit, bool isHorizontal) : base(graphicsView, subwindowKit, isHorizontal)
        {
        }
    }
}
