// Stand-in for MahApps.Metro.Controls.TreeHelper, written from the callers in this repository
// (FindChildren<T>(source, forceUsingTheVisualTreeHelper)).
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace MahApps.Metro.Controls
{
    public static class TreeHelper
    {
        /// <summary>
        /// All descendants of the given type, depth first. The logical tree is followed for elements
        /// that are not visuals, unless <paramref name="forceUsingTheVisualTreeHelper"/> is set.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject source, bool forceUsingTheVisualTreeHelper = false)
            where T : DependencyObject
        {
            if (source == null)
                yield break;
            foreach (var child in GetChildObjects(source, forceUsingTheVisualTreeHelper))
            {
                if (child is T match)
                    yield return match;
                foreach (var descendant in FindChildren<T>(child, forceUsingTheVisualTreeHelper))
                    yield return descendant;
            }
        }

        public static IEnumerable<DependencyObject> GetChildObjects(this DependencyObject parent, bool forceUsingTheVisualTreeHelper = false)
        {
            if (parent == null)
                yield break;
            if (!forceUsingTheVisualTreeHelper && (parent is ContentElement || parent is FrameworkElement))
            {
                foreach (var child in LogicalTreeHelper.GetChildren(parent))
                    if (child is DependencyObject d)
                        yield return d;
            }
            else if (parent is Visual || parent is Visual3D)
            {
                int count = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < count; i++)
                    yield return VisualTreeHelper.GetChild(parent, i);
            }
        }
    }
}
