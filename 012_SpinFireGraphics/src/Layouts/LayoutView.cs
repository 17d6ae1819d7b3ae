namespace SpinFire.Graphics.Layouts
{
    /// <summary>
    /// One view of a layout: its rectangle and the standard view it shows by default.
    /// </summary>
    public class LayoutView
    {
        public ViewRectangle ViewRectangle { get; }

        public Graphics3DView.CameraDirection DefaultDirection { get; }

        public LayoutView(ViewRectangle viewRectangle, Graphics3DView.CameraDirection defaultDirection)
        {
            ViewRectangle = viewRectangle;
            DefaultDirection = defaultDirection;
        }
    }
}
