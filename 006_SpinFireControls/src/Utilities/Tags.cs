using System.Windows;

namespace SpinFire.Controls.Utilities
{
    /// <summary>
    /// A tag attached to any element that has no Tag property of its own (e.g. a list column).
    /// </summary>
    public static class Tags
    {
        public static readonly DependencyProperty TagProperty =
            DependencyProperty.RegisterAttached("Tag", typeof(object), typeof(Tags));

        public static object GetTag(DependencyObject element) => element.GetValue(TagProperty);

        public static void SetTag(DependencyObject element, object value) => element.SetValue(TagProperty, value);
    }
}
