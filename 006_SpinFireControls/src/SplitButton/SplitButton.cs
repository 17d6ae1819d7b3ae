using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace SpinFire.Controls.SplitButton
{
    /// <summary>
    /// A button with a drop-down part. The menu items it holds open from the arrow; the last
    /// chosen <see cref="SplitButtonMenuItem.SplitButtonMenuItem"/> is shown on the main part (the
    /// first one at the start). A named split button (bound to an action of that name, such as
    /// DefaultAction) raises its own Click from the main part; an unnamed one clicks the chosen item,
    /// and without such items acts as a plain button. The menu items are its logical children, so
    /// that their names are found from the view.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class SplitButton : Button
    {
        public static readonly DependencyProperty DropDownContextMenuProperty =
            DependencyProperty.Register(nameof(DropDownContextMenu), typeof(ContextMenu), typeof(SplitButton),
                new PropertyMetadata(null, (d, e) => ((SplitButton)d).OnDropDownContextMenuChanged((ContextMenu)e.NewValue)));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(MenuItem), typeof(SplitButton),
                new PropertyMetadata(null, (d, e) => ((SplitButton)d).OnSelectedItemChanged((MenuItem)e.NewValue)));

        static SplitButton()
        {
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            var arrow = new FrameworkElementFactory(typeof(ToggleButton), "PART_DropDown");
            arrow.SetValue(DockPanel.DockProperty, Dock.Right);
            arrow.SetValue(ContentControl.ContentProperty, "\u25BE");
            panel.AppendChild(arrow);
            var main = new FrameworkElementFactory(typeof(ContentPresenter));
            main.SetValue(FrameworkElement.MarginProperty, new Thickness(4, 2, 4, 2));
            main.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            panel.AppendChild(main);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.AppendChild(panel);
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SplitButton), new FrameworkPropertyMetadata(typeof(SplitButton)));
            TemplateProperty.OverrideMetadata(typeof(SplitButton),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(SplitButton)) { VisualTree = border }));
            // The arrow's and the items' clicks end where they are: only the main part's click is this button's.
            EventManager.RegisterClassHandler(typeof(SplitButton), ClickEvent,
                new RoutedEventHandler((sender, e) => e.Handled |= e.OriginalSource != sender));
        }

        ToggleButton dropDownToggle;

        public SplitButton()
        {
            Items = new ObservableCollection<object>();
            Items.CollectionChanged += Items_CollectionChanged;
            DropDownContextMenu = new ContextMenu { ItemsSource = Items, Placement = PlacementMode.Bottom, PlacementTarget = this };
        }

        /// <summary>Raised when another context menu is set as the drop-down.</summary>
        public event EventHandler DropDownContextMenuChanged;

        /// <summary>The menu items of the drop-down.</summary>
        public ObservableCollection<object> Items { get; }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                var children = new ArrayList();
                for (var content = base.LogicalChildren; content != null && content.MoveNext();)
                    children.Add(content.Current);
                children.AddRange(Items);
                return children.GetEnumerator();
            }
        }

        public ContextMenu DropDownContextMenu
        {
            get => (ContextMenu)GetValue(DropDownContextMenuProperty);
            set => SetValue(DropDownContextMenuProperty, value);
        }

        /// <summary>The item that the main part clicks.</summary>
        public MenuItem SelectedItem
        {
            get => (MenuItem)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (dropDownToggle != null)
                dropDownToggle.Checked -= DropDownToggle_Checked;
            dropDownToggle = GetTemplateChild("PART_DropDown") as ToggleButton;
            if (dropDownToggle != null)
            {
                dropDownToggle.Checked += DropDownToggle_Checked;
                dropDownToggle.Visibility = DropDownVisibility;
            }
        }

        /// <summary>Opens the drop-down below the button.</summary>
        public void OpenDropDown()
        {
            var menu = DropDownContextMenu;
            if (menu == null || !menu.HasItems)
                return;
            menu.PlacementTarget = this;
            menu.Placement = PlacementMode.Bottom;
            menu.Closed -= Menu_Closed;
            menu.Closed += Menu_Closed;
            menu.IsOpen = true;
        }

        protected override void OnClick()
        {
            if (SelectedItem != null && string.IsNullOrEmpty(Name))
                SelectedItem.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent, SelectedItem));
            else
                base.OnClick();
        }

        void DropDownToggle_Checked(object sender, RoutedEventArgs e)
        {
            OpenDropDown();
            if (DropDownContextMenu?.IsOpen != true)
                dropDownToggle.IsChecked = false;
        }

        void Menu_Closed(object sender, RoutedEventArgs e)
        {
            if (dropDownToggle != null)
                dropDownToggle.IsChecked = false;
        }

        void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in e.OldItems ?? new object[0])
                RemoveLogicalChild(item);
            foreach (var item in e.NewItems ?? new object[0])
                AddLogicalChild(item);
            foreach (var item in Items.OfType<SplitButtonMenuItem.SplitButtonMenuItem>())
                item.OwnerSplitButton = this;
            if (SelectedItem == null || !Items.Contains(SelectedItem))
                SelectedItem = Items.OfType<SplitButtonMenuItem.SplitButtonMenuItem>().FirstOrDefault();
            if (dropDownToggle != null)
                dropDownToggle.Visibility = DropDownVisibility;
        }

        /// <summary>The arrow shows while there is something to drop down: items held, or a menu set in their place.</summary>
        Visibility DropDownVisibility => Items.Count > 0 || (DropDownContextMenu != null && DropDownContextMenu.ItemsSource != Items) ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>A menu set in place of the items opens below this button too, and may bind to this button's data context through it.</summary>
        void OnDropDownContextMenuChanged(ContextMenu menu)
        {
            if (menu != null)
                menu.PlacementTarget = this;
            DropDownContextMenuChanged?.Invoke(this, EventArgs.Empty);
        }

        void OnSelectedItemChanged(MenuItem item)
        {
            if (item?.Header != null)
                Content = item.Header;
            if (item?.Icon != null && !(Content is UIElement))
                ToolTip = item.Header;
        }
    }
}
