/*
 * Records a visibility change on assembly items so it can be undone and redone. The constructor
 * stores the target item with its old and new visibility. It also walks the item's branch to
 * collect descendants whose visibility already equals the new value, and AddChildTransaction adds
 * more items to that same set. SetSelectedAssemblyItems separately captures each item of a
 * multi-selection with its visibility at that moment. Undo and Redo then apply the single item,
 * the collected descendants and the multi-selection in that order, each through SetIsVisible with
 * the item's associated view index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.Transactions
{
    public class AssemblyItemVisibilityTransaction : Transaction
    {
        public override TransactionType TransactionType
        {
            get { return TransactionType.ChangeAssemblyItemVisibility; }
        }

        private readonly AssemblyItemModel _assemblyItemModel;
        private readonly bool? _newValue;
        private readonly bool? _oldValue;
        /// <summary>
        /// Descendants paired with the visibility they had when collected; only children whose
        /// visibility matched _newValue are stored here.
        /// </summary>
        private readonly HashSet<KeyValuePair<AssemblyItemModel, bool>> _children;

        //all of the modified assembly items when multi-selecting
        private readonly HashSet<KeyValuePair<AssemblyItemModel, bool?>> _assemblyItemModels;
        /// <summary>
        /// Visibility that Redo applies to every multi-selected item; set by
        /// SetSelectedAssemblyItems.
        /// </summary>
        private bool _newVisibility;

        /// <summary>
        /// Depth-first walk over the branch's children that skips File and Transform entries. A
        /// child with a known visibility is recorded only when it equals _newValue. A child whose
        /// IsVisible is null is not recorded, but the walk descends into it so its own children are
        /// checked instead. An item without a branch model ends the walk.
        /// </summary>
        private void RecurseChildren(AssemblyItemModel a)
        {
            if (a.AssemblyBranchItemModel == null)
            {
                return;
            }

            var leafNode = a.AssemblyBranchItemModel.Children.Where(a1 => a1.Type != AssemblyItemModel.AssemblyItemType.File && a1.Type != AssemblyItemModel.AssemblyItemType.Transform);

            foreach (var child in leafNode)
            {
                // Keeps the walk from revisiting the item itself, which would recurse without end.
                if (child == a) continue;

                if (child.IsVisible != null)
                {
                    // If parent was set to visible -> only add on the visible -> visible
                    if (_newValue != null && child.IsVisible.Value == _newValue.Value)
                    {
                        _children.Add(new KeyValuePair<AssemblyItemModel, bool>(child, child.IsVisible.Value));
                    }
                }
                else
                {
                    RecurseChildren(child);
                }
            }
        }

        public override Transaction Undo()
        {
            if (_oldValue != null && _assemblyItemModel != null && !_assemblyItemModel.IsDisposed)
            {
                _assemblyItemModel.SetIsVisible(_oldValue.Value,
                                            _assemblyItemModel.Graphics3DModel.AssociatedViewIndex);
            }

            foreach (var pair in _children)
            {
                // An entry that is an ancestor of another recorded entry is skipped, so only the
                // deepest recorded items are set directly.
                if (_children.Any(p => pair.Key.IsAncestorOf(p.Key)))
                    continue;

                // Children are restored only when the transaction has an old value, and disposed
                // items are left alone.
                if (_oldValue != null && pair.Key != null && !pair.Key.IsDisposed)
                {
                    pair.Key.SetIsVisible(pair.Value,
                                          pair.Key.Graphics3DModel.AssociatedViewIndex);                                      
                }
            }

            if (_assemblyItemModels.Any())
            {
                foreach (var pair in _assemblyItemModels)
                {
                    // Items whose visibility was null when captured are not touched.
                    if (pair.Value.HasValue)
                    {
                        pair.Key.SetIsVisible(pair.Value.Value, pair.Key.Graphics3DModel.AssociatedViewIndex);
                    }
                }
            }
            return this;
        }

        public override Transaction Redo()
        {
            if (_newValue != null && _assemblyItemModel != null && !_assemblyItemModel.IsDisposed)
            {
                _assemblyItemModel.SetIsVisible(_newValue.Value,
                                            _assemblyItemModel.Graphics3DModel.AssociatedViewIndex);
            }

            foreach (var pair in _children)
            {
                if (_children.Any(p => pair.Key.IsAncestorOf(p.Key)))
                    continue;

                if (_newValue != null && pair.Key != null && !pair.Key.IsDisposed)
                {
                    pair.Key.SetIsVisible(pair.Value,
                                          pair.Key.Graphics3DModel.AssociatedViewIndex);
                }
            }

            if (_assemblyItemModels.Any())
            {
                foreach (var pair in _assemblyItemModels)
                {
                    // Every selected item gets the same _newVisibility, while Undo restores each
                    // item's own captured value.
                    pair.Key.SetIsVisible(_newVisibility, pair.Key.Graphics3DModel.AssociatedViewIndex);
                }
            }

            return this;
        }

        public void AddChildTransaction(AssemblyItemModel assemblyItemModel, bool? newValue, bool? oldValue = null)
        {
            // Collects this item's descendants against the transaction's _newValue into the same
            // child set the constructor fills.
            RecurseChildren(assemblyItemModel);
        }

        public void SetSelectedAssemblyItems(IEnumerable<AssemblyItemModel> assemblyItemModels, bool newVisibility = true)
        {
            _newVisibility = newVisibility;
            // Replaces any earlier selection and captures each item's current IsVisible. Call this
            // before the new visibility is applied, so that Undo restores the earlier state.
            _assemblyItemModels.Clear();
            foreach (var assemblyItemModel in assemblyItemModels)
            {
                _assemblyItemModels.Add(new KeyValuePair<AssemblyItemModel, bool?>(assemblyItemModel, assemblyItemModel.IsVisible));
            }
        }

        public AssemblyItemVisibilityTransaction(AssemblyItemModel assemblyItemModel, bool? newValue, bool? oldValue)
            : base(null)
        {
            _children = new HashSet<KeyValuePair<AssemblyItemModel, bool>>();
            _newValue = newValue;
            _oldValue = oldValue;
            _assemblyItemModel = assemblyItemModel;
            _assemblyItemModels = new HashSet<KeyValuePair<AssemblyItemModel, bool?>>();
            // Children are collected at construction, so their state is captured before the change
            // is applied.
            RecurseChildren(assemblyItemModel);
        }

    }
}
