using System.Windows;

namespace SpinFire.Controls.Utilities
{
    /// <summary>
    /// A key attached to an element that has no Tag of its own, such as a GridViewColumn: the
    /// resource key of its header, or the name its column is sorted and exported under.
    /// </summary>
    public static class Tags
    {
        public static readonly DependencyProperty TagProperty =
            DependencyProperty.RegisterAttached("Tag", typeof(object), typeof(Tags), new PropertyMetadata(null));

        public static object GetTag(DependencyObject element)
        {
            return element.GetValue(TagProperty);
        }

        public static void SetTag(DependencyObject element, object value)
        {
            element.SetValue(TagProperty, value);
        }
    }
}
