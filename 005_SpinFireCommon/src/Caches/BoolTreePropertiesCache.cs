/*
 * Records a nullable bool for each leaf node of a tree and writes those values back later.
 * CacheValues empties the shared dictionary and walks the tree depth-first. RestoreValues replays
 * every stored pair through the caller's setter, so only leaves are ever restored.
 */
using SpinFire.Controls.TreeListView;
using System.Collections;
using System.Collections.Generic;
using System;

namespace SpinFire.Common.Caches
{
    public class BoolTreePropertiesCache<TObject> : TreePropertiesCache<TObject, bool?> where TObject : IParent
    {
        #region Instance Methods
        private void Recursive(IList tree, Func<TObject, bool?> getValueAction)
        {
            // Each element is cast to TObject, so an element of any other type throws
            // InvalidCastException.
            foreach (TObject item in tree)
            {
                bool? isVisible = getValueAction(item);

                // The getter runs for every node, but its result is kept only when the node has no
                // children (a null or empty Children list).
                if ((item.Children != null && item.Children.Count == 0) || item.Children == null)
                {
                    // Dictionary.Add throws if the same leaf appears twice in the tree.
                    _items.Add(item, isVisible);
                }

                if (item.Children != null && item.Children.Count > 0)
                {
                    Recursive(item.Children, getValueAction);
                }
            }
        }
        #endregion

        #region Instance Methods override
        public override void RestoreValues(Action<TObject, bool?> setValueAction)
        {
            foreach (KeyValuePair<TObject, bool?> value in _items)
            {
                setValueAction(value.Key, value.Value);
            }
        }

        public override void CacheValues(IList items, Func<TObject, bool?> getValueAction)
        {
            _items.Clear();
            Recursive(items, getValueAction);
        }
        #endregion
    }
}
