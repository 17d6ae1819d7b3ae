using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace SpinFire.Controls.DockPanelSplitter
{
    /// <summary>
    /// A splitter for a <see cref="DockPanel"/>: dragging it resizes the element docked just before
    /// it on the same side (for a bottom splitter, the element below it).
    /// </summary>
    public class DockPanelSplitter : Thumb
    {
        static DockPanelSplitter()
        {
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DockPanelSplitter), new FrameworkPropertyMetadata(typeof(DockPanelSplitter)));
            TemplateProperty.OverrideMetadata(typeof(DockPanelSplitter),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(DockPanelSplitter)) { VisualTree = border }));
            BackgroundProperty.OverrideMetadata(typeof(DockPanelSplitter), new FrameworkPropertyMetadata(System.Windows.Media.Brushes.Transparent));
        }

        public DockPanelSplitter()
        {
            DragDelta += OnDragDelta;
            Loaded += (sender, e) =>
            {
                bool horizontal = IsHorizontal;
                Cursor = horizontal ? Cursors.SizeNS : Cursors.SizeWE;
                if (horizontal && double.IsNaN(Height)) Height = 4;
                if (!horizontal && double.IsNaN(Width)) Width = 4;
            };
        }

        bool IsHorizontal
        {
            get
            {
                var dock = DockPanel.GetDock(this);
                return dock == Dock.Top || dock == Dock.Bottom;
            }
        }

        FrameworkElement ResizedElement
        {
            get
            {
                if (!(Parent is DockPanel panel))
                    return null;
                int index = panel.Children.IndexOf(this);
                var dock = DockPanel.GetDock(this);
                for (int i = index - 1; i >= 0; i--)
                {
                    if (panel.Children[i] is FrameworkElement element && DockPanel.GetDock(element) == dock && element.Visibility == Visibility.Visible)
                        return element;
                }

                return null;
            }
        }

        void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            var element = ResizedElement;
            if (element == null)
                return;
            switch (DockPanel.GetDock(this))
            {
                case Dock.Top:
                    element.Height = Math.Max(element.MinHeight, element.ActualHeight + e.VerticalChange);
                    break;
                case Dock.Bottom:
                    element.Height = Math.Max(element.MinHeight, element.ActualHeight - e.VerticalChange);
                    break;
                case Dock.Left:
                    element.Width = Math.Max(element.MinWidth, element.ActualWidth + e.HorizontalChange);
                    break;
                case Dock.Right:
                    element.Width = Math.Max(element.MinWidth, element.ActualWidth - e.HorizontalChange);
                    break;
            }
        }
    }
}
