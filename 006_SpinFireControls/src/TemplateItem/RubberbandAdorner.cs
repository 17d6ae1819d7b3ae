using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SpinFire.Controls.Utilities;

namespace SpinFire.Controls.TemplateItem
{
    /// <summary>
    /// The rubber band drawn while the mouse drags over an empty part of a <see cref="TemplateGrid"/>:
    /// the items it touches are selected; it removes itself when the button is released.
    /// </summary>
    public class RubberbandAdorner : Adorner
    {
        readonly TemplateGrid grid;
        readonly Point? start;
        Point? end;
        readonly Pen pen = new Pen(Brushes.LightSlateGray, 1) { DashStyle = new DashStyle(new double[] { 2 }, 1) };

        public RubberbandAdorner(TemplateGrid grid, Point? start)
            : base(grid)
        {
            this.grid = grid;
            this.start = start;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!IsMouseCaptured)
                    CaptureMouse();
                end = e.GetPosition(this);
                UpdateSelection();
                InvalidateVisual();
            }
            else if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }

            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (IsMouseCaptured)
                ReleaseMouseCapture();
            AdornerLayer.GetAdornerLayer(grid)?.Remove(this);
            e.Handled = true;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // A transparent fill lets the adorner receive the mouse everywhere over the grid.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            if (start.HasValue && end.HasValue)
                drawingContext.DrawRectangle(Brushes.Transparent, pen, new Rect(start.Value, end.Value));
        }

        void UpdateSelection()
        {
            if (!start.HasValue || !end.HasValue)
                return;
            var band = new Rect(start.Value, end.Value);
            foreach (var item in grid.FindVisualChildren<TemplateItem>())
            {
                var bounds = item.TransformToAncestor(grid).TransformBounds(VisualTreeHelper.GetDescendantBounds(item));
                item.IsSelected = band.IntersectsWith(bounds);
            }
        }
    }
}
