/*
 * Wraps a mouse event together with the Graphics3DView that holds capture, tagged with the custom
 * MouseEventOutsideCapturedView type. The public constructor starts IsHandled as a new
 * Reference<bool> holding false. Clone goes through the private constructor and passes the
 * existing IsHandled value along, instead of creating a fresh one.
 */
using HPS;
using SpinFire.Common.Utilities;

namespace SpinFire.Graphics.Events
{
    public class MouseEventOutsideCapturedViewEvent : BaseEvent
    {
        public MouseEvent MouseEvent { get; set; }
        public Graphics3DView CapturedGraphics3DView { get; set; }
        public Reference<bool> IsHandled { get; set; }

        public override HPS.Event Clone()
        {
            return new MouseEventOutsideCapturedViewEvent(MouseEvent, CapturedGraphics3DView, IsHandled);
        }

        private MouseEventOutsideCapturedViewEvent(MouseEvent mouseEvent, Graphics3DView capturedGraphics3DView, Reference<bool> isHandled) :
            base(EventTypes.MouseEventOutsideCapturedView)
        {
            MouseEvent = mouseEvent;
            CapturedGraphics3DView = capturedGraphics3DView;
            IsHandled = isHandled;
        }

        public MouseEventOutsideCapturedViewEvent(MouseEvent mouseEvent, Graphics3DView capturedGraphics3DView) :
            this(mouseEvent, capturedGraphics3DView, new Reference<bool>(false))
        {

        }
    }
}
