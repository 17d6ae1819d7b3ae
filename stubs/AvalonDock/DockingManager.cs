// Stand-in for AvalonDock.DockingManager, written from the callers in this repository (Layout as
// the XAML content, FloatingWindows, Theme). It does no docking: it shows the contents of the
// layout's visible panes side by side along each panel's orientation, an anchorable pane holding
// more than one anchorable as a tab for each. As in the real library, the layout's content
// elements are the manager's logical children (the panes only host them), so that named elements
// in them are found through the logical tree.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using AvalonDock.Controls;
using AvalonDock.Layout;
using AvalonDock.Themes;

namespace AvalonDock
{
    [ContentProperty(nameof(Layout))]
    public class DockingManager : Control
    {
        public static readonly DependencyProperty LayoutProperty =
            DependencyProperty.Register(nameof(Layout), typeof(LayoutRoot), typeof(DockingManager),
                new FrameworkPropertyMetadata(null, (d, e) => ((DockingManager)d).OnLayoutReplaced((LayoutRoot)e.OldValue, (LayoutRoot)e.NewValue)));

        public static readonly DependencyProperty ThemeProperty =
            DependencyProperty.Register(nameof(Theme), typeof(Theme), typeof(DockingManager),
                new FrameworkPropertyMetadata(null, (d, e) => ((DockingManager)d).OnThemeChanged((Theme)e.OldValue, (Theme)e.NewValue)));

        private static readonly DependencyPropertyKey LayoutRootPanelPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(LayoutRootPanel), typeof(UIElement), typeof(DockingManager), new PropertyMetadata(null));

        private readonly List<LayoutFloatingWindowControl> _floatingWindows = new List<LayoutFloatingWindowControl>();
        private readonly Dictionary<UIElement, ContentPresenter> _contentHosts = new Dictionary<UIElement, ContentPresenter>();
        private ResourceDictionary _themeResources;

        static DockingManager()
        {
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetBinding(ContentPresenter.ContentProperty, new System.Windows.Data.Binding(nameof(LayoutRootPanel))
                { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            TemplateProperty.OverrideMetadata(typeof(DockingManager),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(DockingManager)) { VisualTree = presenter }));
        }

        public DockingManager()
        {
            Layout = new LayoutRoot();
        }

        public LayoutRoot Layout
        {
            get => (LayoutRoot)GetValue(LayoutProperty);
            set => SetValue(LayoutProperty, value);
        }

        public Theme Theme
        {
            get => (Theme)GetValue(ThemeProperty);
            set => SetValue(ThemeProperty, value);
        }

        /// <summary>The windows that show the layout's floating windows.</summary>
        public IEnumerable<LayoutFloatingWindowControl> FloatingWindows => _floatingWindows;

        /// <summary>The element built from the layout's root panel.</summary>
        public UIElement LayoutRootPanel => (UIElement)GetValue(LayoutRootPanelPropertyKey.DependencyProperty);

        protected override IEnumerator LogicalChildren => _contentHosts.Keys.ToList().GetEnumerator();

        private bool _rebuildPending;

        private void OnLayoutReplaced(LayoutRoot oldLayout, LayoutRoot newLayout)
        {
            if (oldLayout != null)
                oldLayout.Updated -= Layout_Updated;
            if (newLayout != null)
                newLayout.Updated += Layout_Updated;
            OnLayoutChanged();
        }

        // Changes inside the tree come in bursts (a pane and its contents); one rebuild follows them.
        private void Layout_Updated(object sender, System.EventArgs e)
        {
            if (_rebuildPending)
                return;
            _rebuildPending = true;
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                _rebuildPending = false;
                OnLayoutChanged();
            }));
        }

        private void OnLayoutChanged()
        {
            if (LayoutRootPanel is Panel oldPanel)
                oldPanel.Children.Clear();
            UpdateLogicalChildren();
            SetValue(LayoutRootPanelPropertyKey, Layout?.RootPanel == null ? null : Build(Layout.RootPanel));
            foreach (var window in _floatingWindows)
                window.Close();
            _floatingWindows.Clear();
            if (Layout != null)
                foreach (var floating in Layout.FloatingWindows.OfType<LayoutAnchorableFloatingWindow>())
                    _floatingWindows.Add(new LayoutAnchorableFloatingWindowControl(floating));
        }

        // Every content element of the layout (shown, hidden or floating) is a logical child, hosted
        // visually by a presenter of its own that moves with it from pane to pane.
        private void UpdateLogicalChildren()
        {
            var contents = Layout == null ? new List<UIElement>()
                : Layout.Descendents().OfType<LayoutContent>().Select(c => c.Content).OfType<UIElement>().ToList();
            foreach (var gone in _contentHosts.Keys.Except(contents).ToList())
            {
                _contentHosts[gone].Content = null;
                _contentHosts.Remove(gone);
                RemoveLogicalChild(gone);
            }
            foreach (var added in contents.Where(c => !_contentHosts.ContainsKey(c)))
            {
                AddLogicalChild(added);
                _contentHosts[added] = new ContentPresenter { Content = added };
            }
        }

        private UIElement Build(ILayoutElement element)
        {
            switch (element)
            {
                case LayoutContent content:
                    return DetachContent(content);
                case ILayoutOrientableGroup group:
                {
                    var panel = new StackPanel { Orientation = group.Orientation };
                    foreach (var child in group.Children)
                    {
                        var built = Build(child);
                        if (built != null)
                            panel.Children.Add(built);
                    }
                    return panel;
                }
                case LayoutAnchorablePane anchorablePane when anchorablePane.ChildrenCount > 1:
                {
                    var tabs = new TabControl { TabStripPlacement = Dock.Bottom };
                    foreach (var child in anchorablePane.Children)
                        tabs.Items.Add(new TabItem { Header = child.Title, Content = Build(child) });
                    tabs.SelectedIndex = anchorablePane.SelectedContentIndex;
                    // Selections inside the contents bubble up here too; only the tabs' own count.
                    tabs.SelectionChanged += (s, e) =>
                    {
                        if (e.OriginalSource == tabs)
                            anchorablePane.SelectedContentIndex = tabs.SelectedIndex;
                    };
                    return tabs;
                }
                case ILayoutContainer pane:
                {
                    var selected = (pane as LayoutAnchorablePane)?.SelectedContent ?? (pane as LayoutDocumentPane)?.SelectedContent;
                    return selected == null ? null : Build(selected);
                }
            }
            return null;
        }

        private UIElement DetachContent(LayoutContent content)
        {
            if (!(content.Content is UIElement element))
                return content.Content == null ? null : new ContentPresenter { Content = content.Content };
            var host = _contentHosts[element];
            if (host.Parent is Panel oldParent)
                oldParent.Children.Remove(host);
            else if (host.Parent is ContentControl oldTab)
                oldTab.Content = null;
            return host;
        }

        private void OnThemeChanged(Theme oldTheme, Theme newTheme)
        {
            if (_themeResources != null)
                Resources.MergedDictionaries.Remove(_themeResources);
            _themeResources = newTheme == null ? null : new ResourceDictionary { Source = newTheme.GetResourceUri() };
            if (_themeResources != null)
                Resources.MergedDictionaries.Add(_themeResources);
        }
    }
}
