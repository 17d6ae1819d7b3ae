/*
 * Turns a TabControl into one whose tab headers sit in a horizontal ScrollViewer from the
 * template, with left and right repeat buttons that step through tabs and an optional add button
 * that runs a command. OnApplyTemplate looks up the named template parts, and the scroll viewer's
 * Loaded and ScrollChanged events then keep the scroll buttons' visibility and enabled state
 * current. Selection changes and the control's own Loaded event bring the selected tab into view.
 * Tab positions are worked out by summing the ActualWidth of the generated tab containers in item
 * order, with the header panel's margin used as padding. The mouse overrides move or hide an
 * element named "Rectangle" on a canvas in the template, which the drag provider fills with a
 * picture of the dragged tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;

namespace SpinFire.Controls.ScrollableTabControl
{
    /// <summary>
    /// An enhanced tab control that supports scrolling through tabs when 
    /// there are too many items to fit in the visible area.
    /// </summary>
    [TemplatePart(Name = "PART_HeaderPanel", Type = typeof(Panel))]
    [TemplatePart(Name = "PART_TabScrollViewerTop", Type = typeof(ScrollViewer))]
    [TemplatePart(Name = "PART_TabAddItemButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_TabLeftButtonTop", Type = typeof(RepeatButton))]
    [TemplatePart(Name = "PART_TabRightButtonTop", Type = typeof(RepeatButton))]
    [StyleTypedProperty(Property = "TabLeftButtonTopStyle", StyleTargetType = typeof(TabControl))]
    [StyleTypedProperty(Property = "TabRightButtonTopStyle", StyleTargetType = typeof(TabControl))]
    public class ScrollableTabControl : TabControl
    {
        /// <summary>
        /// Template parts, assigned in OnApplyTemplate; each stays null when the template lacks
        /// that part or it has another type, and every use checks for null.
        /// </summary>
        private RepeatButton _tabLeftButtonTop;
        private RepeatButton _tabRightButtonTop;
        private Button _tabAddItemButton;
        private ScrollViewer _tabScrollViewerTop;
        private Panel _tabHeaderPanel;
        /// <summary>
        /// Kept in a field so that a value set before the template is applied still reaches the add
        /// button in OnApplyTemplate.
        /// </summary>
        private bool _isAddItemEnabled;
        private bool _isSelected;

        static ScrollableTabControl()
        {
            // Points the default style key at this type so the style keyed by ScrollableTabControl
            // is used rather than the TabControl one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollableTabControl), new FrameworkPropertyMetadata(typeof(ScrollableTabControl)));
        }

        public ScrollableTabControl()
        {
            // Both handlers call ScrollToSelectedItem: on every selection change, and once on
            // Loaded, when the tab containers have been measured.
            WeakEventManager<ScrollableTabControl, SelectionChangedEventArgs>.AddHandler(
                source: this, eventName: nameof(SelectionChanged),
                handler: this.OnSelectionChanged);
            WeakEventManager<ScrollableTabControl, RoutedEventArgs>.AddHandler(
                source: this, eventName: nameof(Loaded),
                handler: this.OnTabControlLoaded);
        }


        /// <summary>
        /// Whether the associated TabItem becomes selected.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set => _isSelected = value;
        }

        /// <summary>
        /// Whether to show the AddItem button in the scroll viewer.
        /// </summary>
        public bool IsAddItemEnabled
        {
            get => _isAddItemEnabled;
            set
            {
                _isAddItemEnabled = value;
                // Before the template is applied there is no button yet; OnApplyTemplate then
                // applies the stored value instead.
                if (this._tabAddItemButton is not null)
                {
                    this._tabAddItemButton.Visibility = this._isAddItemEnabled ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        ///AddItemCommand command registration
        public static readonly DependencyProperty AddItemCommandProperty =
            DependencyProperty.Register(
                "AddItemCommand",
                typeof(ICommand),
                typeof(ScrollableTabControl),
                new PropertyMetadata(null)
            );

        /// <summary>
        /// The tab add item button's executing command.
        /// </summary>
        public ICommand AddItemCommand
        {
            // Run by the add button with a null parameter, and only when CanExecute(null) returns
            // true.
            get => (ICommand)GetValue(AddItemCommandProperty);
            set => SetValue(AddItemCommandProperty, value);
        }



        public static readonly DependencyProperty TabLeftButtonTopStyleProperty =
            DependencyProperty.Register("TabLeftButtonTopStyle",
                typeof(Style), typeof(ScrollableTabControl));

        /// <summary>
        /// Gets or sets the tab top left button style
        /// </summary>
        [System.ComponentModel.Category("ScrollButton")]
        [System.ComponentModel.Description("Gets or sets the tab top left button style")]
        public Style TabLeftButtonTopStyle
        {
            get => (Style)GetValue(TabLeftButtonTopStyleProperty);
            set => SetValue(TabLeftButtonTopStyleProperty, value);
        }


        public static readonly DependencyProperty TabRightButtonTopStyleProperty =
            DependencyProperty.Register("TabRightButtonTopStyle",
                typeof(Style), typeof(ScrollableTabControl));

        /// <summary>
        /// Gets or sets the tab top right button style
        /// </summary>
        [System.ComponentModel.Category("ScrollButton")]
        [System.ComponentModel.Description("Gets or sets the tab top right button style")]
        public Style TabRightButtonTopStyle
        {
            get => (Style)GetValue(TabRightButtonTopStyleProperty);
            set => SetValue(TabRightButtonTopStyleProperty, value);
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ScrollToSelectedItem();
        }

        private void OnTabControlLoaded(object sender, RoutedEventArgs e)
        {
            ScrollToSelectedItem();
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // GetTemplateChild with an "as" cast, so a missing or wrongly typed part leaves its
            // field null and turns off just the feature that depends on it.
            this._tabLeftButtonTop = this.GetTemplateChild("PART_TabLeftButtonTop") as RepeatButton;
            this._tabRightButtonTop = this.GetTemplateChild("PART_TabRightButtonTop") as RepeatButton;
            this._tabScrollViewerTop = this.GetTemplateChild("PART_TabScrollViewerTop") as ScrollViewer;
            this._tabHeaderPanel = this.GetTemplateChild("PART_HeaderPanel") as Panel;
            this._tabAddItemButton = this.GetTemplateChild("PART_TabAddItemButton") as Button;
            if (this._tabLeftButtonTop != null)
                this._tabLeftButtonTop.Click += TabLeftButtonTop_Click;
            if (this._tabRightButtonTop != null)
                this._tabRightButtonTop.Click += TabRightButtonTop_Click;
            if (this._tabAddItemButton != null)
            {
                this._tabAddItemButton.Click += TabAddItemButton_Click;
                // Applies whatever IsAddItemEnabled was set to before the template existed.
                this._tabAddItemButton.Visibility = this._isAddItemEnabled ? Visibility.Visible : Visibility.Collapsed;
            }
            if (this._tabScrollViewerTop != null)
            {
                // Loaded gives the scroll buttons their first state; ScrollChanged updates it
                // whenever the offset, viewport or extent changes.
                this._tabScrollViewerTop.Loaded += TabScrollViewerTop_Loaded;
                this._tabScrollViewerTop.ScrollChanged += TabScrollViewerTop_ScrollChanged;
            }
        }

        private void TabScrollViewerTop_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateScrollButtonsStatus();
        }

        private void TabScrollViewerTop_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            this.UpdateScrollButtonsStatus();
        }

        private void TabAddItemButton_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no command is bound or the command refuses to run.
            if (this.AddItemCommand != null && this.AddItemCommand.CanExecute(null))
            {
                this.AddItemCommand.Execute(null);
            }
        }

        private void TabRightButtonTop_Click(object sender, RoutedEventArgs e)
        {
            if (this._tabScrollViewerTop != null && this._tabHeaderPanel != null)
            {
                // Looks just past the viewport's right edge, capped at the extent. Example: offset
                // 100, viewport 300, panel left margin 10, extent 800 give 410; the tab whose
                // right edge first reaches 410 is the one cut off on the right, and ScrollToItem
                // brings it fully into view.
                double right = Math.Min(this._tabScrollViewerTop.HorizontalOffset + this._tabScrollViewerTop.ViewportWidth + this._tabHeaderPanel.Margin.Left, this._tabScrollViewerTop.ExtentWidth);
                TabItem lastCurrentItem = GetTabItemFromCurrentOffset(right);
                ScrollToItem(lastCurrentItem);
            }
        }

        private void TabLeftButtonTop_Click(object sender, RoutedEventArgs e)
        {
            if (this._tabScrollViewerTop != null && this._tabHeaderPanel != null)
            {
                // Looks just before the viewport's left edge, floored at 0. Example: offset 150
                // and left margin 10 give 140; the tab covering 140 is the one partly hidden on
                // the left, and ScrollToItem aligns its left edge.
                double left = Math.Max(this._tabScrollViewerTop.HorizontalOffset - this._tabHeaderPanel.Margin.Left, 0);
                TabItem firstCurrentItem = GetTabItemFromCurrentOffset(left);
                ScrollToItem(firstCurrentItem);
            }
        }

        /// <summary>
        /// Callers in this class pass no offset, so the scroll viewer's current HorizontalOffset is
        /// used.
        /// </summary>
        private void UpdateScrollButtonsStatus(double? currentOffset = null)
        {
            if (this._tabScrollViewerTop == null)
            {
                return;
            }

            double offset = currentOffset ?? this._tabScrollViewerTop.HorizontalOffset;
            offset = Math.Max(offset, 0); // always >= 0
            double extend = this._tabScrollViewerTop.ScrollableWidth;
            extend = Math.Max(extend, 0); // always >= 0

            if (this._tabLeftButtonTop != null)
            {
                // Both buttons collapse when nothing can scroll (ScrollableWidth 0). Left is
                // enabled once scrolled away from 0; right while the offset is below
                // ScrollableWidth. Example: ScrollableWidth 200 and offset 200 enable only the
                // left button.
                this._tabLeftButtonTop.Visibility = extend == 0 ? Visibility.Collapsed : Visibility.Visible;
                this._tabLeftButtonTop.IsEnabled = offset > 0;
            }
            if (this._tabRightButtonTop != null)
            {
                this._tabRightButtonTop.Visibility = extend == 0 ? Visibility.Collapsed : Visibility.Visible;
                this._tabRightButtonTop.IsEnabled = offset < extend;
            }
        }

        private void ScrollToSelectedItem()
        {
            var selectedItem = this.SelectedItem;
            // ContainerFromItem gives null when no container has been generated for the item, and
            // the method then does nothing.
            var tabItem = this.ItemContainerGenerator.ContainerFromItem(selectedItem) as TabItem;
            if (tabItem is null || this._tabScrollViewerTop is null)
            {
                return;
            }

            // A container with zero width that has not loaded yet cannot be positioned, so the
            // scroll is retried from its Loaded event.
            if (tabItem.ActualWidth == 0 && tabItem.IsLoaded == false)
            {
                tabItem.Loaded += this.OnTabItemLoadedToScroll;
                return;
            }

            ScrollToItem(tabItem);
        }

        /// <summary>
        /// Walks the containers in item order, adding up widths, and returns the first whose right
        /// edge reaches the offset. Example: widths 80, 100, 120 and offset 150 give right edges 80
        /// then 180, so the second tab. An offset past the end gives the last tab; an empty tab
        /// list gives null.
        /// </summary>
        private TabItem GetTabItemFromCurrentOffset(double currentOffset)
        {
            List<TabItem> tabItems = this.Items.Cast<object>().Select(it => this.ItemContainerGenerator.ContainerFromItem(it) as TabItem).ToList();

            double totalWidth = 0;
            foreach (var tabItem in tabItems)
            {
                double tabItemRight = totalWidth + tabItem.ActualWidth;
                if (tabItemRight >= currentOffset)
                {
                    return tabItem;
                }

                totalWidth += tabItem.ActualWidth;
            }

            return tabItems.LastOrDefault();
        }

        private void OnTabItemLoadedToScroll(object sender, RoutedEventArgs e)
        {
            this.ScrollToSelectedItem();
        }

        private void ScrollToItem(TabItem item)
        {
            if (item is null || this._tabScrollViewerTop is null)
            {
                return;
            }

            // Set right offset to scroll to selected item.
            List<TabItem> tabItems = this.Items.Cast<object>().Select(it => this.ItemContainerGenerator.ContainerFromItem(it) as TabItem).ToList();
            // Containers before the target, skipping ungenerated ones; their summed widths give
            // the target's left edge inside the header panel.
            var leftTabItems = tabItems.Where(it => it is not null).TakeWhile(it => !ReferenceEquals(it, item)).ToList();
            var leftTabItemTotalWidth = leftTabItems.Sum(it => it.ActualWidth);

            // Scrolls only when the target sticks out on one side; a tab already fully visible
            // leaves the offset unchanged.
            if (leftTabItemTotalWidth + item.ActualWidth > this._tabScrollViewerTop.HorizontalOffset + this._tabScrollViewerTop.ViewportWidth)
            {
                // Aligns the target's right edge with the viewport's right edge. Example: left
                // tabs total 300, target width 100, offset 0, viewport 350; 400 exceeds 350, so
                // the offset becomes 50 before the margin is added.
                double offsetToScroll = leftTabItemTotalWidth + item.ActualWidth - this._tabScrollViewerTop.ViewportWidth;
                // Except [left tab items] we found nothing selected tab item, we should remain Margin.Left and Margin.Right.
                double margin = !leftTabItems.Any(it => it.IsSelected) && item.IsSelected == false && this._tabHeaderPanel != null
                    ? this._tabHeaderPanel.Margin.Left + this._tabHeaderPanel.Margin.Right // Using the Left and Right because it has something, one's value is zero
                    : 0;

                offsetToScroll += margin;
                this._tabScrollViewerTop.ScrollToHorizontalOffset(offsetToScroll);
            }
            else if (leftTabItemTotalWidth < this._tabScrollViewerTop.HorizontalOffset)
            {
                // Scroll to use Margin to new TabItem significant.
                double offsetToScroll = leftTabItemTotalWidth;
                // Except [left tab items] we found selected one tab item, we should remain Margin.Left and Margin.Right.
                double margin = leftTabItems.Any(it => it.IsSelected) && this._tabHeaderPanel != null
                    ? this._tabHeaderPanel.Margin.Left + this._tabHeaderPanel.Margin.Right // Using the Left and Right because it has something, one's value is zero
                    : 0;

                // The target starts left of the visible area, so its left edge is aligned with the
                // viewport's left edge, less both panel margins when a selected tab lies to its
                // left.
                offsetToScroll -= margin;
                this._tabScrollViewerTop.ScrollToHorizontalOffset(offsetToScroll);
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // On each left press the move handler is removed and added again, so the canvas named
            // "Canvasdown" keeps exactly one subscription however often the button is pressed.
            Canvas canvasdown = this.Template.FindName("Canvasdown", this) as Canvas;
            if (canvasdown != null)
            {
                canvasdown.MouseMove -= this.Canvasdown_MouseMove;
                canvasdown.MouseMove += this.Canvasdown_MouseMove;
            }
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {

            // Moving without the left button held ends the drag picture: the rectangle loses the
            // brush set by the drag provider and is collapsed.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                Rectangle rect = this.Template.FindName("Rectangle", this) as Rectangle;
                if (rect != null)
                {
                    rect.Fill = null;
                    rect.Visibility = Visibility.Collapsed;
                }
            }
            base.OnMouseMove(e);

        }


        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Releasing the left button also clears and hides the drag picture.
            Rectangle rect = this.Template.FindName("Rectangle", this) as Rectangle;
            if (rect != null)
            {
                rect.Fill = null;
                rect.Visibility = Visibility.Collapsed;
            }
            base.OnPreviewMouseLeftButtonUp(e);
        }



        /// <summary>
        /// While the left button is held, keeps the drag picture centred on the pointer within the
        /// template's "Canvas"; otherwise hides it.
        /// </summary>
        private void Canvasdown_MouseMove(object sender, MouseEventArgs e)
        {
            Canvas canvas = this.Template.FindName("Canvas", this) as Canvas;
            Rectangle rect = this.Template.FindName("Rectangle", this) as Rectangle;
            if (canvas != null && rect != null && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // Example: pointer at (200, 15) with a rectangle 120 by 30 puts its top-left
                // corner at (140, 0).
                Canvas.SetLeft(rect, e.GetPosition(canvas).X - rect.ActualWidth / 2);
                Canvas.SetTop(rect, e.GetPosition(canvas).Y - rect.ActualHeight / 2);
            }
            else if (canvas != null && rect != null && Mouse.LeftButton != MouseButtonState.Pressed)
            {
                rect.Fill = null;
                rect.Visibility = Visibility.Collapsed;
            }

        }


    }
}
