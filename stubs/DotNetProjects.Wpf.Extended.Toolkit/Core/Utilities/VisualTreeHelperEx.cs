// Stand-in for Xceed.Wpf.Toolkit.Core.Utilities.VisualTreeHelperEx, written from the callers in
// this repository (FindAncestorByType<T>, FindDescendantByType<T>, FindDescendantByName).
using System.Windows;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Core.Utilities
{
    public static class VisualTreeHelperEx
    {
        /// <summary>The nearest visual ancestor of the given type (the element itself included), or null.</summary>
        public static T FindAncestorByType<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null)
            {
                if (element is T match)
                    return match;
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return null;
        }

        /// <summary>The first visual descendant of the given type (the element itself included), breadth first, or null.</summary>
        public static T FindDescendantByType<T>(Visual element) where T : Visual
        {
            return FindDescendant(element, d => d is T) as T;
        }

        /// <summary>The first visual descendant with the given name (the element itself included), breadth first, or null.</summary>
        public static FrameworkElement FindDescendantByName(Visual element, string name)
        {
            return FindDescendant(element, d => d is FrameworkElement fe && fe.Name == name) as FrameworkElement;
        }

        private static DependencyObject FindDescendant(DependencyObject root, System.Func<DependencyObject, bool> match)
        {
            if (root == null)
                return null;
            var queue = new System.Collections.Generic.Queue<DependencyObject>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                if (match(current))
                    return current;
                (current as FrameworkElement)?.ApplyTemplate();
                int count = VisualTreeHelper.GetChildrenCount(current);
                for (int i = 0; i < count; i++)
                    queue.Enqueue(VisualTreeHelper.GetChild(current, i));
            }
            return null;
        }
    }
}
