using System.Linq;
using AvalonDock.Layout;

namespace SpinFire.Views
{
    public partial class TemplatesEditorView
    {
        // The layout's panes carry their x:Name as ContentId (no field is made for them).
        public LayoutAnchorable ToolBoxView => FindAnchorable(nameof(ToolBoxView));

        public LayoutAnchorable PropertiesView => FindAnchorable(nameof(PropertiesView));

        public LayoutAnchorable ResourcesView => FindAnchorable(nameof(ResourcesView));

        private LayoutAnchorable FindAnchorable(string contentId)
        {
            return DockingManager.Layout?.Descendents().OfType<LayoutAnchorable>().FirstOrDefault(a => a.ContentId == contentId);
        }
    }
}
