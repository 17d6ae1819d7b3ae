using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SpinFire.Controls.DragDropFramework
{
    /// <summary>A half-transparent picture of the dragged element that follows the drag over its adorned element.</summary>
    public class DefaultAdorner : Adorner
    {
        readonly Rectangle picture;
        readonly Point offset;
        Point position;
        AdornerLayer layer;

        public DefaultAdorner(UIElement adornedElement, UIElement dragged, Point offset)
            : base(adornedElement)
        {
            this.offset = offset;
            var size = dragged.RenderSize;
            picture = new Rectangle
            {
                Width = size.Width,
                Height = size.Height,
                Fill = new VisualBrush(dragged) { Opacity = 0.5 },
                IsHitTestVisible = false
            };
            AddVisualChild(picture);
            IsHitTestVisible = false;
            layer = AdornerLayer.GetAdornerLayer(adornedElement);
            layer?.Add(this);
        }

        /// <summary>Moves the picture to a point of the adorned element.</summary>
        public void SetPosition(Point point)
        {
            position = point;
            layer?.Update(AdornedElement);
        }

        public void Detach()
        {
            layer?.Remove(this);
            layer = null;
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => picture;

        protected override Size MeasureOverride(Size constraint)
        {
            picture.Measure(constraint);
            return picture.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            picture.Arrange(new Rect(picture.DesiredSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(position.X - offset.X, position.Y - offset.Y));
            return result;
        }
    }
}
