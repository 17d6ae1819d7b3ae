using System;
using System.Windows;
using AvalonDock;
using AvalonDock.Layout;

namespace SpinFire.Controls.ExtendedAvalonDock
{
    /// <summary>
    /// Watches one anchorable of a docking manager: reports size changes of its content (sender is
    /// the manager), keeps its title translated and can put its pane back to the initial height.
    /// </summary>
    public partial class LayoutAnchorableManager : IDisposable
    {
        readonly FrameworkElement content;

        public LayoutAnchorableManager(DockingManager dockingManager, LayoutAnchorable layoutAnchorable, LayoutContentInitialInfo initialInfo = null)
        {
            DockingManager = dockingManager;
            LayoutAnchorable = layoutAnchorable;
            InitialInfo = initialInfo;
            content = layoutAnchorable.Content as FrameworkElement;
            if (content != null)
                content.SizeChanged += Content_SizeChanged;
            UpdateAnchorableTitle();
        }

        public event SizeChangedEventHandler SizeChanged;

        public DockingManager DockingManager { get; }

        public LayoutAnchorable LayoutAnchorable { get; }

        public LayoutContentInitialInfo InitialInfo { get; }

        public string ContentId => LayoutAnchorable.ContentId;

        /// <summary>Sets the title to the translation of the initial title, when the resources hold one.</summary>
        public void UpdateAnchorableTitle()
        {
            var key = InitialInfo?.Title;
            if (string.IsNullOrEmpty(key))
                return;
            LayoutAnchorable.Title = Application.Current?.TryFindResource(key) as string ?? key;
        }

        /// <summary>Gives the anchorable's pane back the dock height it had initially.</summary>
        public void ResetDockHeight()
        {
            if (LayoutAnchorable.Parent is LayoutAnchorablePane pane)
                pane.DockHeight = InitialInfo?.DockHeight ?? new GridLength(1.0, GridUnitType.Star);
        }

        void Content_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SizeChanged?.Invoke(this, e);
        }

        public void Dispose()
        {
            if (content != null)
                content.SizeChanged -= Content_SizeChanged;
        }
    }
}
