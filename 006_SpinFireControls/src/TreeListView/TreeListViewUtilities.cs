/*
 * Propagates a three-state value through a tree of items and maintains two boolean flags beside
 * it. All reads and writes go through caller-supplied delegates, so the same logic works for any
 * stored property. ChangeNullableBoolean sets an item's value, pushes it down to every
 * non-excluded descendant that differs, and then walks up the ancestors. On that walk a parent
 * becomes true or false only when its true or false child count equals its ProcessingItemsCounter,
 * and null otherwise. Along the way the flag (for true) and the opposite flag (for false) are
 * cleared on items below a parent that became uniform and may be set on that parent instead. The
 * flag delegates may be null; the value and count delegates are called without null checks.
 */
namespace SpinFire.Controls.TreeListView
{
    public static class TreeListViewUtilities<TTreeItem> where TTreeItem : class, ITreeItem<ITreeBranchItem<TTreeItem>>
    {
        #region Events

        /// <summary>
        /// These delegates let callers decide how an item's value, its two flags and its child
        /// counters are read or written.
        /// </summary>
        public delegate bool? GetNullableBooleanAction(TTreeItem treeItem);

        public delegate void SetNullableBooleanAction(TTreeItem treeItem, bool? value);

        public delegate void SetFlagAction(TTreeItem treeItem, bool valueIsSet);

        public delegate int GetTrueChildrenCountAction(TTreeItem treeItem);

        public delegate int GetFalseChildrenCountAction(TTreeItem treeItem);

        #endregion

        #region Methods

        public static void ChangeNullableBoolean(
            GetNullableBooleanAction getNullableBooleanAction,
            SetNullableBooleanAction setNullableBooleanAction,
            SetFlagAction setFlagAction, SetFlagAction setOppositeFlagAction,
            GetTrueChildrenCountAction getTrueChildrenCountAction,
            GetFalseChildrenCountAction getFalseChildrenCountAction, 
            TTreeItem treeItem, bool value)
        {
            setNullableBooleanAction(treeItem, value);

            // Clears the other state's flag on the item itself first: setting true clears the
            // opposite flag, and setting false clears the flag.
            if (value)
            {
                if (setOppositeFlagAction != null)
                {
                    setOppositeFlagAction(treeItem, false);
                }
            }
            else if (setFlagAction != null)
            {
                setFlagAction(treeItem, false);
            }

            // An excluded item leaves its relatives alone and just carries the flags matching its
            // own value. For example, false gives flag false and opposite flag true.
            if (treeItem.ExcludeFromTreeUtilitiesProcessing)
            {
                if (setFlagAction != null)
                {
                    setFlagAction(treeItem, value);
                }
                if (setOppositeFlagAction != null)
                {
                    setOppositeFlagAction(treeItem, !value);
                }
            }
            else
            {
                SetChildrenFlagsToParent(
                    getNullableBooleanAction, setNullableBooleanAction, setFlagAction,
                    setOppositeFlagAction, treeItem, value);
                bool result, oppositeResult;
                SetParentFlag(
                    getNullableBooleanAction, setNullableBooleanAction, setFlagAction,
                    setOppositeFlagAction, getTrueChildrenCountAction,
                    getFalseChildrenCountAction, treeItem, value, out result, out oppositeResult);
                // A true result or oppositeResult means some ancestor took the matching flag, so
                // the item keeps it cleared. Otherwise the item itself gets the flag for its new
                // value.
                if (value)
                {
                    if (!result && (setFlagAction != null))
                    {
                        setFlagAction(treeItem, true);
                    }
                }
                else if (!oppositeResult && (setOppositeFlagAction != null))
                {
                    setOppositeFlagAction(treeItem, true);
                }
            }
        }

        private static void SetChildrenFlagsToParent(
            GetNullableBooleanAction getNullableBooleanAction,
            SetNullableBooleanAction setNullableBooleanAction,
            SetFlagAction setFlagAction, SetFlagAction setOppositeFlagAction,
            TTreeItem treeItem, bool value)
        {
            // An item that is not a branch has no children to update.
            var parentTreeItem = treeItem as ITreeBranchItem<TTreeItem>;
            if (parentTreeItem == null)
            {
                return;
            }
            // Recursion goes down before the child's own value is set, so grandchildren are
            // updated before their parent. A child that already holds the value is not recursed
            // into, but its two flags are still cleared.
            foreach (TTreeItem childItem in parentTreeItem.Children)
            {
                if (childItem.ExcludeFromTreeUtilitiesProcessing)
                {
                    continue;
                }
                bool? currentValue = getNullableBooleanAction(childItem);
                if (currentValue != value)
                {
                    SetChildrenFlagsToParent(
                        getNullableBooleanAction, setNullableBooleanAction, setFlagAction, setOppositeFlagAction,
                        childItem, value);
                    setNullableBooleanAction(childItem, value);
                }
                if (setFlagAction != null)
                {
                    setFlagAction(childItem, false);
                }
                if (setOppositeFlagAction != null)
                {
                    setOppositeFlagAction(childItem, false);
                }
            }
        }

        private static void SetParentFlag(
            GetNullableBooleanAction getNullableBooleanAction,
            SetNullableBooleanAction setNullableBooleanAction,
            SetFlagAction setFlagAction, SetFlagAction setOppositeFlagAction,
            GetTrueChildrenCountAction getTrueChildrenCountAction, 
            GetFalseChildrenCountAction getFalseChildrenCountAction,
            TTreeItem treeItem, bool? value, out bool result, out bool oppositeResult)
        {
            // Both outputs start false. The recursive call for the next ancestor overwrites them
            // through the same out parameters, so a true coming back means a higher ancestor took
            // the flag.
            result = oppositeResult = false;
            ITreeBranchItem<TTreeItem> parent = (treeItem).Parent;
            // The upward walk stops at the root or at an excluded parent.
            if ((parent == null) || parent.ExcludeFromTreeUtilitiesProcessing)
            {
                return;
            }

            bool? parentValue = null;
            TTreeItem parentItem = parent as TTreeItem;
            // Example: a parent with ProcessingItemsCounter 3 and TrueChildrenCounter 3 after this
            // change becomes true; with a count of 2 it becomes null. A null incoming value always
            // makes the parent null.
            if (value != null)
            {
                if (value.Value)
                {
                    if (getTrueChildrenCountAction(parentItem) == parent.ProcessingItemsCounter)
                    {
                        parentValue = true;
                    }
                }
                else if (getFalseChildrenCountAction(parentItem) == parent.ProcessingItemsCounter)
                {
                    parentValue = false;
                }
            }

            // If the parent already holds the computed value, nothing above it changes, so the
            // walk ends here with both outputs false.
            if (getNullableBooleanAction(parentItem) == parentValue)
            {
                return;
            }
            setNullableBooleanAction(parentItem, parentValue);

            // When a non-root parent has just become uniform, siblings holding true lose the flag
            // and siblings holding false lose the opposite flag. SetOpositeFlagToSiblings acts
            // only on siblings whose value equals oppositeFlagValue.
            if ((parentValue != null) && (parent.Parent != null))
            {
                if (setFlagAction != null)
                {
                    SetOpositeFlagToSiblings(
                        getNullableBooleanAction, setFlagAction, parent, treeItem, false, true);
                }
                if (setOppositeFlagAction != null)
                {
                    SetOpositeFlagToSiblings(
                        getNullableBooleanAction, setOppositeFlagAction, parent, treeItem, false, false);
                }
            }

            // Recurses with the parent's new value before settling the parent's own flags, so
            // whether a higher ancestor took a flag is known first.
            SetParentFlag(
                getNullableBooleanAction, setNullableBooleanAction, setFlagAction, setOppositeFlagAction,
                getTrueChildrenCountAction, getFalseChildrenCountAction, parentItem, parentValue,
                out result, out oppositeResult);

            if (parentValue != null)
            {
                if (parentValue.Value)
                {
                    if (setOppositeFlagAction != null)
                    {
                        setOppositeFlagAction(parentItem, false);
                    }

                    // The parent takes the flag only when it is not the root, no ancestor took it,
                    // and its grandparent is missing or holds null. The false branch below mirrors
                    // this for the opposite flag.
                    if ((setFlagAction != null) && !result && (parent.Parent != null))
                    {
                        var grandParent = parent.Parent.Parent;
                        if ((grandParent == null) || (getNullableBooleanAction(grandParent as TTreeItem) == null))
                        {
                            setFlagAction(parentItem, true);
                            result = true;
                        }
                    }
                }
                else
                {
                    if (setFlagAction != null)
                    {
                        setFlagAction(parentItem, false);
                    }

                    if ((setOppositeFlagAction != null) && !oppositeResult && (parent.Parent != null))
                    {
                        var grandParent = parent.Parent.Parent;
                        if ((grandParent == null) || (getNullableBooleanAction(grandParent as TTreeItem) == null))
                        {
                            setOppositeFlagAction(parentItem, true);
                            oppositeResult = true;
                        }
                    }
                }
            }
            else
            {
                // A parent that became mixed drops both flags. Siblings holding true get the flag
                // back, and siblings holding false get the opposite flag back.
                if (setFlagAction != null)
                {
                    setFlagAction(parentItem, false);
                    SetOpositeFlagToSiblings(
                        getNullableBooleanAction, setFlagAction, parent, treeItem, true, true);
                }

                if (setOppositeFlagAction != null)
                {
                    setOppositeFlagAction(parentItem, false);
                    SetOpositeFlagToSiblings(
                        getNullableBooleanAction, setOppositeFlagAction, parent, treeItem, true, false);
                }
            }
        }

        private static void SetOpositeFlagToSiblings(
            GetNullableBooleanAction getNullableBooleanAction, SetFlagAction setOrResetFlagAction,
            ITreeBranchItem<TTreeItem> parent, TTreeItem exceptItem, bool value, bool oppositeFlagValue)
        {
            // exceptItem is the item whose change started this step. It is skipped here, and its
            // flags are left to the calling code.
            foreach (TTreeItem childItem in parent.Children)
            {
                if (childItem.ExcludeFromTreeUtilitiesProcessing || (childItem == exceptItem))
                {
                    continue;
                }
                var currentValue = getNullableBooleanAction(childItem);
                if (currentValue == oppositeFlagValue)
                {
                    setOrResetFlagAction(childItem, value);
                }
            }
        }

        /// <summary>
        /// Derives an item's value from its own child counters without changing anything. For
        /// example, ProcessingItemsCounter 4 with 4 true children gives true, 4 false gives false,
        /// 3 true and 1 false gives null, and a counter of 0 always gives defaultValue.
        /// </summary>
        public static bool? CalculateFlagValue(
            GetNullableBooleanAction getNullableBooleanAction,
            GetTrueChildrenCountAction getTrueChildrenCountAction,
            GetFalseChildrenCountAction getFalseChildrenCountAction, 
            TTreeItem treeItem, bool? defaultValue)
        {
            bool? value;
            var parentTreeItem = treeItem;
            if (parentTreeItem.ProcessingItemsCounter == 0)
            {
                value = defaultValue;
            } // Check if all children has setted flag
            else if (getTrueChildrenCountAction(parentTreeItem) == parentTreeItem.ProcessingItemsCounter)
            {
                value = true;
            } // Check if all children has reset flag
            else if (getFalseChildrenCountAction(parentTreeItem) == parentTreeItem.ProcessingItemsCounter)
            {
                value = false;
            } // Calculate children has diffrent value
            else
            {
                value = null;
            }

            return value;
        }

        #endregion
    }
}
