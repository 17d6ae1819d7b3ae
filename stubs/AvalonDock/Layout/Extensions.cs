// Stand-in for AvalonDock.Layout.Extensions, written from the callers in this repository
// (Descendents, FindParent<T>).
using System.Collections.Generic;

namespace AvalonDock.Layout
{
    public static class Extensions
    {
        /// <summary>Every element below the given one, depth first.</summary>
        public static IEnumerable<ILayoutElement> Descendents(this ILayoutElement element)
        {
            if (element is ILayoutContainer container)
                foreach (var child in container.Children)
                {
                    yield return child;
                    foreach (var descendent in child.Descendents())
                        yield return descendent;
                }
        }

        /// <summary>The nearest ancestor of the given type, or null.</summary>
        public static T FindParent<T>(this ILayoutElement element)
        {
            var parent = element?.Parent;
            while (parent != null && !(parent is T))
                parent = parent.Parent;
            return parent is T found ? found : default;
        }
    }
}
