using System.Linq;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Drawing;
using Xunit;

namespace SpinFire.Tests.Graphics
{
    public class TopAncestorsTreeTests
    {
        private sealed class Node : ITreeItem<Node>
        {
            public Node(Node parent) => Parent = parent;
            public Node Parent { get; }
            public bool ExcludeFromTreeUtilitiesProcessing => false;
            public int ProcessingItemsCounter => 0;
        }

        [Fact]
        public void OnlyTheTopMostEditedItemsAreKept()
        {
            var root = new Node(null);
            var branch = new Node(root);
            var leaf = new Node(branch);
            var otherBranch = new Node(root);
            var tree = new TopAncestorsTree<Node>();

            tree.AddTopAncestor(leaf);
            tree.AddTopAncestor(otherBranch);
            tree.AddTopAncestor(branch);      // replaces its descendant leaf
            tree.AddTopAncestor(leaf);        // already under branch
            tree.AddTopAncestor(null);

            Assert.Equal(new[] { otherBranch, branch }, tree.TopAncestors.ToArray());
        }

        [Fact]
        public void AHiddenDrawingShowsItsSheetsAgain()
        {
            var root = new DrawingRootItemModel(null, "Drawing", null);
            var sheet = new DrawingBranchItemModel(DrawingItemModel.DrawingItemType.Sheet, null, "Sheet", null, root);
            root.Children.Add(sheet);

            root.SetIsVisible(false);
            root.SetIsVisible(true);

            Assert.True(sheet.IsVisible);
        }
    }
}
