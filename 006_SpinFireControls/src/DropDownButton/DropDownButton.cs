using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace SpinFire.Controls.DropDownButton
{
    /// <summary>
    /// A button that opens a menu below itself: the context menu set as <see cref="DropDown"/>, or
    /// else one made of the menu items it holds. The menu items it holds are its logical children,
    /// and a set drop-down is its context menu, so that the items' names are found from the view.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class DropDownButton : Button
    {
        public static readonly DependencyProperty DropDownProperty =
            DependencyProperty.Register(nameof(DropDown), typeof(ContextMenu), typeof(DropDownButton),
                new PropertyMetadata(null, (d, e) => ((DropDownButton)d).ContextMenu = (ContextMenu)e.NewValue));

        ContextMenu itemsMenu;

        public ContextMenu DropDown
        {
            get => (ContextMenu)GetValue(DropDownProperty);
            set => SetValue(DropDownProperty, value);
        }

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        public DropDownButton()
        {
            Items.CollectionChanged += Items_CollectionChanged;
        }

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

        /// <summary>Whether the menu is open.</summary>
        public bool IsOpen => (DropDown ?? itemsMenu)?.IsOpen == true;

        protected override void OnClick()
        {
            base.OnClick();
            var menu = DropDown ?? (itemsMenu ??= new ContextMenu { ItemsSource = Items });
            if (!menu.HasItems)
                return;
            menu.PlacementTarget = this;
            menu.Placement = PlacementMode.Bottom;
            menu.IsOpen = true;
        }

        void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in e.OldItems ?? new object[0])
                RemoveLogicalChild(item);
            foreach (var item in e.NewItems ?? new object[0])
                AddLogicalChild(item);
        }
    }
}
