using System.Collections;
using System.Collections.Generic;
using SpinFire.Viewer.Interfaces;
using SpinFire.Viewer.ViewModels;
using Xunit;

namespace SpinFire.Tests.Viewer
{
    public class BrowserTreeTests
    {
        private class Browser : BrowserCommonViewModel
        {
            public int Redraws;

            protected override void UpdateViews() => Redraws++;

            public static void Expand(IEnumerable items) => ExpandItems(items);

            public static void Collapse(IEnumerable items) => CollapseItems(items);
        }

        private class Node : ISetIsExpanded
        {
            public bool Expanded;
            public bool Folds;
            public List<Node> Nodes = new List<Node>();

            public bool IsExpanded { set => Expanded = value; }
            public bool HasChildren => Nodes.Count > 0;
            public bool ShouldExpand => !Folds;
            public bool ShouldCollapse => true;
            public IList Children => Nodes;
        }

        [Fact]
        public void SelectionChangesShareOneRedrawAndNoneHappensWhileABatchHoldsTheLock()
        {
            var browser = new Browser();
            BrowserCommonViewModel.ViewsNeedUpdate = true;
            BrowserCommonViewModel.IsViewsNeedUpdateLocked = true;
            browser.TryUpdateViews();
            Assert.Equal(0, browser.Redraws);

            BrowserCommonViewModel.IsViewsNeedUpdateLocked = false;
            browser.TryUpdateViews();
            browser.TryUpdateViews();
            Assert.Equal(1, browser.Redraws);
            Assert.False(BrowserCommonViewModel.ViewsNeedUpdate);
        }

        [Fact]
        public void ExpandingOpensTheSubtreeButLeavesPartsFoldedAndCollapsingClosesIt()
        {
            var face = new Node { Nodes = { new Node() } };
            var part = new Node { Folds = true, Nodes = { face } };
            var assembly = new Node { Nodes = { part, new Node() } };

            Browser.Expand(new[] { assembly });
            Assert.True(assembly.Expanded);
            Assert.False(part.Expanded);
            Assert.False(face.Expanded);

            part.Expanded = face.Expanded = true;
            Browser.Collapse(new[] { assembly });
            Assert.False(assembly.Expanded || part.Expanded || face.Expanded);
        }
    }
}
