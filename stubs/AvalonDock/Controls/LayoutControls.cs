// Stand-in for the AvalonDock.Controls that the callers in this repository name: the tab item,
// pane title and document control (each showing a layout model), and the floating window controls.
using System.Windows;
using System.Windows.Controls;
using AvalonDock.Layout;

namespace AvalonDock.Controls
{
    public class LayoutAnchorableTabItem : Control
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register(nameof(Model), typeof(LayoutContent), typeof(LayoutAnchorableTabItem), new PropertyMetadata(null));

        public LayoutContent Model
        {
            get => (LayoutContent)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }
    }

    public class AnchorablePaneTitle : Control
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register(nameof(Model), typeof(LayoutAnchorable), typeof(AnchorablePaneTitle), new PropertyMetadata(null));

        public LayoutAnchorable Model
        {
            get => (LayoutAnchorable)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }
    }

    public class LayoutDocumentControl : Control
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register(nameof(Model), typeof(LayoutContent), typeof(LayoutDocumentControl), new PropertyMetadata(null));

        public LayoutContent Model
        {
            get => (LayoutContent)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }
    }

    /// <summary>A window that shows a floating part of the layout.</summary>
    public abstract class LayoutFloatingWindowControl : Window
    {
        protected LayoutFloatingWindowControl(ILayoutElement model)
        {
            Model = model;
            ShowInTaskbar = false;
        }

        public ILayoutElement Model { get; }
    }

    public class LayoutAnchorableFloatingWindowControl : LayoutFloatingWindowControl
    {
        public LayoutAnchorableFloatingWindowControl(LayoutAnchorableFloatingWindow model)
            : base(model)
        {
            Title = model.SinglePane?.SelectedContent?.Title;
        }
    }
}
