using System.Collections.Generic;
using SpinFire.Controls.TreeListView;

namespace SpinFire.Graphics.Models.Assembly
{
    /// <summary>
    ///     Collects the top-most items of the trees touched by an edit: an item whose ancestor is
    ///     already held is skipped, and an added item replaces the held items it is an ancestor of,
    ///     so each edited subtree is updated once.
    /// </summary>
    public class TopAncestorsTree<T> where T : class, ITreeItem<T>
    {
        private readonly List<T> _topAncestors = new List<T>();

        public IEnumerable<T> TopAncestors => _topAncestors;

        public void AddTopAncestor(T item)
        {
            if (item == null)
                return;

            for (var ancestor = item; ancestor != null; ancestor = ancestor.Parent)
            {
                if (_topAncestors.Contains(ancestor))
                    return;
            }

            _topAncestors.RemoveAll(held => IsAncestor(item, held));
            _topAncestors.Add(item);
        }

        private static bool IsAncestor(T ancestor, T item)
        {
            for (var parent = item.Parent; parent != null; parent = parent.Parent)
            {
                if (parent == ancestor)
                    return true;
            }

            return false;
        }
    }
}
