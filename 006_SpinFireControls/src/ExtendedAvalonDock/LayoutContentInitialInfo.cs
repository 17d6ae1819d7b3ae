using System.Windows;
using AvalonDock.Layout;

namespace SpinFire.Controls.ExtendedAvalonDock
{
    /// <summary>What a layout content looked like when its view was first loaded: title and its pane's dock size.</summary>
    public class LayoutContentInitialInfo
    {
        public LayoutContentInitialInfo(LayoutContent layoutContent)
        {
            ContentId = layoutContent.ContentId;
            Title = layoutContent.Title;
            if (layoutContent.Parent is LayoutAnchorablePane pane)
            {
                DockWidth = pane.DockWidth;
                DockHeight = pane.DockHeight;
            }
        }

        public string ContentId { get; }

        /// <summary>The title as first set; also the resource key of its translation.</summary>
        public string Title { get; }

        public GridLength? DockWidth { get; }

        public GridLength? DockHeight { get; }
    }
}
