/*
 * Binds a WPF tree node to its scene tree item and forwards expand, collapse and select events to
 * it. Each handler first checks whether the item's key is still valid; if not, the node is removed
 * from its parent node, or from the tree view's top level when it has none, instead of being
 * forwarded. The base handler runs afterwards in both cases, so the routed event still reaches the
 * TreeViewItem logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.UI.Graphics.SegmentBrowser
{
    public class SceneTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// Set once at construction; the handlers here and the clickable image next to the node
        /// reach the scene item through it.
        /// </summary>
        private readonly WPFSceneTreeItem _wpfSceneTreeItem;
        public WPFSceneTreeItem WPFSceneTreeItem { get { return _wpfSceneTreeItem; } }

        public SceneTreeViewItem(WPFSceneTreeItem wpfSceneTreeItem)
        {
            _wpfSceneTreeItem = wpfSceneTreeItem;
        }

        protected override void OnExpanded(RoutedEventArgs e)
        {
            var key = WPFSceneTreeItem.GetKey();
            if (key.Type() == HPS.Type.INVALID_TYPE)
            {
                // A nested node's Parent is a TreeViewItem, but a top-level node's parent is not,
                // so the cast yields null and removal goes through the tree view's own Items.
                var parentItem = WPFSceneTreeItem.TreeViewItem.Parent as TreeViewItem;
                if (parentItem == null)
                {
                    WPFSceneTreeItem.WPFSceneTree.TreeView.Items.Remove(WPFSceneTreeItem.TreeViewItem);
                }
                else
                {
                    parentItem.Items.Remove(WPFSceneTreeItem.TreeViewItem);
                }
            }
            else
            {
                WPFSceneTreeItem.Expand();
            }
            base.OnExpanded(e);
        }

        protected override void OnCollapsed(RoutedEventArgs e)
        {
            var key = WPFSceneTreeItem.GetKey();
            if (key.Type() == HPS.Type.INVALID_TYPE)
            {
                var parentItem = WPFSceneTreeItem.TreeViewItem.Parent as TreeViewItem;
                if (parentItem == null)
                {
                    WPFSceneTreeItem.WPFSceneTree.TreeView.Items.Remove(WPFSceneTreeItem.TreeViewItem);
                }
                else
                {
                    parentItem.Items.Remove(WPFSceneTreeItem.TreeViewItem);
                }
            }
            else
            {
                WPFSceneTreeItem.Collapse();
            }
            base.OnCollapsed(e);
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            var key = WPFSceneTreeItem.GetKey();
            if (key.Type() == HPS.Type.INVALID_TYPE)
            {
                var parentItem = WPFSceneTreeItem.TreeViewItem.Parent as TreeViewItem;
                if (parentItem == null)
                {
                    WPFSceneTreeItem.WPFSceneTree.TreeView.Items.Remove(WPFSceneTreeItem.TreeViewItem);
                }
                else
                {
                    parentItem.Items.Remove(WPFSceneTreeItem.TreeViewItem);
                }
            }
            else
            {
                WPFSceneTreeItem.DisplayProperties();
            }
            base.OnSelected(e);
        }
    }
}
