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

namespace AvalonDock.Controls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>Visual tree helpers that callers use as extension methods.</summary>
    public static class Extensions
    {
        /// <summary>Every visual descendant of the given type, depth first.</summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject == null)
                yield break;
            int count = VisualTreeHelper.GetChildrenCount(dependencyObject);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(dependencyObject, i);
                if (child is T match)
                    yield return match;
                foreach (var descendant in FindVisualChildren<T>(child))
                    yield return descendant;
            }
        }
    }
}
