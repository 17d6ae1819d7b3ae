/*
 * Base operator holding the drag state shared by subclasses: the last pointer position, the last
 * update time in ticks, and whether a drag is in progress.
 */
namespace SpinFire.UI.Graphics.Operators
{
    public class DragOperator : HPS.Operator
    {
        protected HPS.WindowPoint _lastWindowPoint;
        protected long _lastUpdateTime;
        protected bool _dragging;
    }
}
