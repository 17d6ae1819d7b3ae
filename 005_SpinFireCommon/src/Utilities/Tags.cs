using System.Windows;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Attached tag for elements that have no Tag of their own, such as grid view columns: the key
    /// under which a column's values are exported and its header text is looked up.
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
