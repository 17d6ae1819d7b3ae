/*
 * Keeps a three-state flag for one tree item. For a branch item it also counts how many direct
 * children currently hold true and how many hold false. The constructor subscribes to the branch's
 * ChildrenChanged event. Each added child's flag is looked up through the supplied delegate,
 * linked to this flag, and its current value is added to the counters. A removed child is unlinked
 * and its value subtracted. After linking, setting a child's Value moves its count from the old
 * bucket to the new one in the parent. Items marked ExcludeFromTreeUtilitiesProcessing never
 * change the counters.
 */
using System;

namespace SpinFire.Controls.TreeListView
{
    public class NullableTreeFlag<TTreeItem> : IDisposable
        where TTreeItem : class, ITreeItem<ITreeBranchItem<TTreeItem>>
    {
        #region Events

        /// <summary>
        /// Resolves the flag object that belongs to a given item. HandleChildChanged uses it to
        /// find the flag of the child named in a ChildrenChanged event.
        /// </summary>
        public delegate NullableTreeFlag<TTreeItem> GetNullableTreeFlag(TTreeItem treeItem);

        #endregion

        #region Fields

        private GetNullableTreeFlag getNullableTreeFlag;
        /// <summary>
        /// Flag of the parent item whose counters this flag feeds. It is null until the parent sees
        /// this item added, and null again after removal or disposal.
        /// </summary>
        private NullableTreeFlag<TTreeItem> parentTreeFlag;
        private bool? value;
        private bool isDisposed;

        #endregion

        #region Properties

        public TTreeItem TreeItem { get; private set; }

        public int TrueChildrenCounter { get; private set; }

        public int FalseChildrenCounter { get; private set; }

        public bool? Value
        {
            get { return value; }
            set
            {
                // Example: a linked child going from true to false decrements the parent's
                // TrueChildrenCounter and increments its FalseChildrenCounter. A null on either
                // side touches neither counter for that side, and an unchanged value changes
                // nothing.
                if (this.value != value)
                {
                    if ((this.parentTreeFlag != null) && !this.TreeItem.ExcludeFromTreeUtilitiesProcessing)
                    {
                        if (this.value.HasValue)
                        {
                            if (this.value.Value)
                            {
                                this.parentTreeFlag.TrueChildrenCounter--;
                            }
                            else
                            {
                                this.parentTreeFlag.FalseChildrenCounter--;
                            }
                        }

                        if (value.HasValue)
                        {
                            if (value.Value)
                            {
                                this.parentTreeFlag.TrueChildrenCounter++;
                            }
                            else
                            {
                                this.parentTreeFlag.FalseChildrenCounter++;
                            }
                        }
                    }

                    this.value = value;
                }
            }
        }

        #endregion

        #region Methods

        private void HandleChildChanged(object sender, ChildEventArgs<TTreeItem> e)
        {
            NullableTreeFlag<TTreeItem> childrenFlag = getNullableTreeFlag(e.TreeItem);
            // Links the child to this flag, so its later Value changes update these counters;
            // a removed child is unlinked.
            childrenFlag.parentTreeFlag = e.ActionType == ChildActionType.Removed ? null : this;
            // A child with a null value, or an excluded child, changes no counter. Any action
            // other than Added or Removed leaves setValue at 0, so the counters stay as they are.
            if (childrenFlag.value.HasValue && !e.TreeItem.ExcludeFromTreeUtilitiesProcessing)
            {
                int setValue = 0;
                if (e.ActionType == ChildActionType.Added)
                {
                    setValue = 1;
                }
                else if (e.ActionType == ChildActionType.Removed)
                {
                    setValue = -1;
                }

                if (childrenFlag.value.Value)
                {
                    TrueChildrenCounter += setValue;
                }
                else
                {
                    FalseChildrenCounter += setValue;
                }
            }
        }
        #endregion

        #region IDisposable members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                getNullableTreeFlag = null;
                parentTreeFlag = null;
                value = null;

                var parent = TreeItem as ITreeBranchItem<TTreeItem>;
                if (parent != null)
                {
                    // Detaches from the branch's event, so the branch no longer calls into this
                    // flag after disposal. This happens only on the disposing path, not from the
                    // finalizer.
                    parent.ChildrenChanged -= HandleChildChanged;
                }

                TreeItem = default(TTreeItem);
                TrueChildrenCounter = 0;
                FalseChildrenCounter = 0;
            }

            isDisposed = true;
        }
        #endregion

        /// <summary>
        /// Zeros both counters without touching Value or any parent link. Children that are already
        /// linked keep adjusting the counters starting from zero.
        /// </summary>
        public void ResetChildrenCounters()
        {
            FalseChildrenCounter = 0;
            TrueChildrenCounter = 0;
        }

        public NullableTreeFlag(TTreeItem treeItem, GetNullableTreeFlag getNullableTreeFlag)
        {
            TreeItem = treeItem;
            this.getNullableTreeFlag = getNullableTreeFlag;
            ITreeBranchItem<TTreeItem> parentTreeItem = TreeItem as ITreeBranchItem<TTreeItem>;
            if (parentTreeItem != null)
            {
                parentTreeItem.ChildrenChanged += HandleChildChanged;
            }
        }

        ~NullableTreeFlag()
        {
            Dispose(false);
        }
    }
}
