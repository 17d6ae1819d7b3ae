using HPS;
using SpinFire.Visualize.ExtendedHPS;
using System.Windows.Controls;

namespace SpinFire.UI.Graphics.SegmentBrowser
{
    /// <summary>
    /// One scene-tree item shown as a SceneTreeViewItem. The scene tree adds the children through
    /// AddChild when the item expands; until then a placeholder row gives the node its expander.
    /// Clicking the image toggles the highlight, selecting the row fills the properties panel.
    /// </summary>
    public class WPFSceneTreeItem : SceneTreeItem
    {
        public WPFSceneTree WPFSceneTree { get; }

        public SceneTreeViewItem TreeViewItem { get; private set; }

        public WPFSceneTreeItem(WPFSceneTree tree, Model model) : base(tree, model)
        {
            WPFSceneTree = tree;
            CreateTreeViewItem(null);
        }

        public WPFSceneTreeItem(WPFSceneTree tree, View view) : base(tree, view)
        {
            WPFSceneTree = tree;
            CreateTreeViewItem(null);
        }

        public WPFSceneTreeItem(WPFSceneTree tree, Layout layout) : base(tree, layout)
        {
            WPFSceneTree = tree;
            CreateTreeViewItem(null);
        }

        public WPFSceneTreeItem(WPFSceneTree tree, HpsCanvasModel canvas) : base(tree, canvas.Canvas)
        {
            WPFSceneTree = tree;
            CreateTreeViewItem(null);
        }

        private WPFSceneTreeItem(WPFSceneTree tree, Key key, SceneTree.ItemType type, string title, WPFSceneTreeItem parent)
            : base(tree, key, type, title)
        {
            WPFSceneTree = tree;
            CreateTreeViewItem(parent);
        }

        /// <summary>
        /// Builds the row (image and title) on the UI thread and puts it under the parent's row,
        /// or at the top of the TreeView for a root item.
        /// </summary>
        private void CreateTreeViewItem(WPFSceneTreeItem parent)
        {
            WPFSceneTree.InvokeUIAction(() =>
            {
                var header = new StackPanel { Orientation = Orientation.Horizontal };
                header.Children.Add(new MyTreeViewImage { Width = 16, Height = 16 });
                header.Children.Add(new TextBlock { Text = GetTitle() });
                TreeViewItem = new SceneTreeViewItem(this) { Header = header };
                if (HasChildren())
                {
                    TreeViewItem.Items.Add(string.Empty);
                }
                if (parent == null)
                {
                    WPFSceneTree.TreeView.Items.Add(TreeViewItem);
                }
                else
                {
                    parent.TreeViewItem.Items.Add(TreeViewItem);
                }
            });
        }

        public override SceneTreeItem AddChild(Key key, SceneTree.ItemType type, string title)
        {
            return new WPFSceneTreeItem(WPFSceneTree, key, type, title, this);
        }

        /// <summary>
        /// Drops the placeholder row once the real children are there.
        /// </summary>
        public override void OnExpand()
        {
            WPFSceneTree.InvokeUIAction(() =>
            {
                for (int i = TreeViewItem.Items.Count - 1; i >= 0; --i)
                {
                    if (!(TreeViewItem.Items[i] is SceneTreeViewItem))
                    {
                        TreeViewItem.Items.RemoveAt(i);
                    }
                }
            });
        }

        /// <summary>
        /// The scene tree drops the children on collapse, so the rows go and the placeholder comes
        /// back.
        /// </summary>
        public override void OnCollapse()
        {
            WPFSceneTree.InvokeUIAction(() =>
            {
                TreeViewItem.Items.Clear();
                if (HasChildren())
                {
                    TreeViewItem.Items.Add(string.Empty);
                }
            });
        }

        public void DisplayProperties()
        {
            WPFSceneTree.PropertiesPanel.AddProperty(this);
        }
    }
}
