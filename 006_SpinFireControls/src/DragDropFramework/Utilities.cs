using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace SpinFire.Controls.DragDropFramework
{
    public static class Utilities
    {
        /// <summary>
        /// The element itself when it is a T, else its nearest ancestor that is (visual tree first,
        /// logical tree for content elements), or null.
        /// </summary>
        public static T FindParentControlIncludingMe<T>(this DependencyObject element) where T : DependencyObject
        {
            while (element != null)
            {
                if (element is T match)
                    return match;
                element = element is Visual || element is Visual3D
                    ? VisualTreeHelper.GetParent(element)
                    : LogicalTreeHelper.GetParent(element);
            }

            return null;
        }

        /// <summary>The nearest ancestor of the element that is a T (the element itself not counted), or null.</summary>
        public static T FindParentControlExcludingMe<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element == null)
                return null;
            var parent = element is Visual || element is Visual3D
                ? VisualTreeHelper.GetParent(element)
                : LogicalTreeHelper.GetParent(element);
            return parent.FindParentControlIncludingMe<T>();
        }
    }
}
