using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SpinFire.Controls.DragDropFramework;

namespace SpinFire.Controls.ListBoxSelector
{
    /// <summary>
    /// Rubber-band selection for list boxes and list views: with <c>Enabled</c> set, dragging from
    /// an empty part of the list draws a frame and selects the items it touches (Ctrl adds them to
    /// the selection). <see cref="ResetSelector"/> ends a frame in progress, for example when the
    /// list's items are replaced.
    /// </summary>
    public sealed class ListBoxSelector
    {
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(ListBoxSelector),
                new UIPropertyMetadata(false, OnEnabledChanged));

        static readonly Dictionary<ListBox, ListBoxSelector> selectors = new Dictionary<ListBox, ListBoxSelector>();

        readonly ListBox listBox;
        FrameAdorner frame;
        Point start;
        bool isSelecting;

        ListBoxSelector(ListBox listBox)
        {
            this.listBox = listBox;
            listBox.PreviewMouseLeftButtonDown += OnMouseDown;
            listBox.PreviewMouseMove += OnMouseMove;
            listBox.PreviewMouseLeftButtonUp += OnMouseUp;
        }

        public static bool GetEnabled(DependencyObject obj) => (bool)obj.GetValue(EnabledProperty);

        public static void SetEnabled(DependencyObject obj, bool value) => obj.SetValue(EnabledProperty, value);

        /// <summary>Ends a frame selection in progress on the list, keeping the current selection.</summary>
        public static void ResetSelector(ListBox listBox)
        {
            if (listBox != null && selectors.TryGetValue(listBox, out var selector))
                selector.StopSelecting();
        }

        static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ListBox listBox))
                return;
            if ((bool)e.NewValue && !selectors.ContainsKey(listBox))
            {
                selectors[listBox] = new ListBoxSelector(listBox);
            }
            else if (!(bool)e.NewValue && selectors.TryGetValue(listBox, out var selector))
            {
                selector.Detach();
                selectors.Remove(listBox);
            }
        }

        void Detach()
        {
            StopSelecting();
            listBox.PreviewMouseLeftButtonDown -= OnMouseDown;
            listBox.PreviewMouseMove -= OnMouseMove;
            listBox.PreviewMouseLeftButtonUp -= OnMouseUp;
        }

        void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Presses on an item, a scroll bar or a header keep their usual meaning.
            var source = e.OriginalSource as DependencyObject;
            if (source.FindParentControlIncludingMe<ListBoxItem>() != null ||
                source.FindParentControlIncludingMe<ScrollBar>() != null ||
                source.FindParentControlIncludingMe<GridViewColumnHeader>() != null)
                return;
            start = e.GetPosition(listBox);
            isSelecting = true;
            if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
                listBox.UnselectAll();
        }

        void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!isSelecting)
                return;
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                StopSelecting();
                return;
            }

            var current = e.GetPosition(listBox);
            if (frame == null)
            {
                if (Math.Abs(current.X - start.X) < SystemParameters.MinimumHorizontalDragDistance &&
                    Math.Abs(current.Y - start.Y) < SystemParameters.MinimumVerticalDragDistance)
                    return;
                frame = new FrameAdorner(listBox);
                AdornerLayer.GetAdornerLayer(listBox)?.Add(frame);
                listBox.CaptureMouse();
            }

            var band = new Rect(start, current);
            frame.Update(band);
            SelectItemsIn(band);
        }

        void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            StopSelecting();
        }

        void SelectItemsIn(Rect band)
        {
            foreach (var item in listBox.Items)
            {
                if (!(listBox.ItemContainerGenerator.ContainerFromItem(item) is ListBoxItem container) || !container.IsVisible)
                    continue;
                var bounds = container.TransformToAncestor(listBox).TransformBounds(new Rect(container.RenderSize));
                bool inBand = band.IntersectsWith(bounds);
                if (listBox.SelectionMode == SelectionMode.Single)
                {
                    if (inBand)
                    {
                        listBox.SelectedItem = item;
                        return;
                    }
                }
                else if (inBand != container.IsSelected && (inBand || (Keyboard.Modifiers & ModifierKeys.Control) == 0))
                {
                    container.IsSelected = inBand;
                }
            }
        }

        void StopSelecting()
        {
            isSelecting = false;
            if (frame != null)
            {
                AdornerLayer.GetAdornerLayer(listBox)?.Remove(frame);
                frame = null;
            }

            if (listBox.IsMouseCaptured)
                listBox.ReleaseMouseCapture();
        }

        sealed class FrameAdorner : Adorner
        {
            static readonly Brush fill = new SolidColorBrush(Color.FromArgb(0x30, 0x33, 0x99, 0xFF));
            static readonly Pen pen = new Pen(new SolidColorBrush(Color.FromRgb(0x33, 0x99, 0xFF)), 1);
            Rect band;

            public FrameAdorner(UIElement adornedElement)
                : base(adornedElement)
            {
                IsHitTestVisible = false;
            }

            public void Update(Rect newBand)
            {
                band = newBand;
                InvalidateVisual();
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                drawingContext.DrawRectangle(fill, pen, band);
            }
        }
    }
}
