using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace SpinFire.Controls.DropDownButton
{
    /// <summary>
    /// A button that opens a menu below itself: the context menu set as <see cref="DropDown"/>, or
    /// else one made of the menu items it holds.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class DropDownButton : Button
    {
        public static readonly DependencyProperty DropDownProperty =
            DependencyProperty.Register(nameof(DropDown), typeof(ContextMenu), typeof(DropDownButton), new PropertyMetadata(null));

        ContextMenu itemsMenu;

        public ContextMenu DropDown
        {
            get => (ContextMenu)GetValue(DropDownProperty);
            set => SetValue(DropDownProperty, value);
        }

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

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
    }
}
