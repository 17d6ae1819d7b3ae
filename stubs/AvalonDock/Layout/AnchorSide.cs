// Stand-in for AvalonDock's anchor sides, written from the callers in this repository (GetSide on a pane):
// the side of its panel an element is docked to.
using System.Linq;
using System.Windows.Controls;

namespace AvalonDock.Layout
{
    public enum AnchorSide
    {
        Left,
        Top,
        Right,
        Bottom,
    }

    public static class AnchorSideExtensions
    {
        /// <summary>
        /// The side of its panel the element sits on: in a horizontal panel Left when the element (or the
        /// child holding it) comes first, else Right; in a vertical panel Top or Bottom likewise.
        /// </summary>
        public static AnchorSide GetSide(this ILayoutElement element)
        {
            var panel = element.Parent as LayoutPanel ?? element.FindParent<LayoutPanel>();
            bool first = panel != null && panel.Children.FirstOrDefault() is ILayoutElement head
                && (ReferenceEquals(head, element) || head.Descendents().Contains(element));
            if (panel != null && panel.Orientation == Orientation.Vertical)
                return first ? AnchorSide.Top : AnchorSide.Bottom;
            return first ? AnchorSide.Left : AnchorSide.Right;
        }
    }
}
