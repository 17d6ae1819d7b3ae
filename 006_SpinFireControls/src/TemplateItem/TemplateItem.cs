using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SpinFire.Controls.TemplateItem
{
    /// <summary>
    /// An element placed on a <see cref="TemplateGrid"/> that can be selected. A click selects it
    /// (Ctrl toggles it and keeps the others); the state is passed on to an ISelect data context.
    /// </summary>
    public class TemplateItem : ContentControl
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(TemplateItem),
                new FrameworkPropertyMetadata(false, (d, e) => ((TemplateItem)d).OnIsSelectedChanged((bool)e.NewValue)));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        void OnIsSelectedChanged(bool isSelected)
        {
            (DataContext as ISelect)?.SetIsSelected(isSelected);
            DragDropFramework.Utilities.FindParentControlIncludingMe<TemplateGrid>(this)?.UpdateSelectedProperties();
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            // A selected item taken off the grid (a deleted element) leaves its selection.
            if (IsSelected)
                DragDropFramework.Utilities.FindParentControlIncludingMe<TemplateGrid>(oldParent)?.UpdateSelectedProperties();
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            var grid = DragDropFramework.Utilities.FindParentControlIncludingMe<TemplateGrid>(this);
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                IsSelected = !IsSelected;
            }
            else if (!IsSelected)
            {
                grid?.DeselectAll();
                IsSelected = true;
            }

            Focus();
        }
    }
}
