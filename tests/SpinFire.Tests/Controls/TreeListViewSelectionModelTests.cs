using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Controls.TreeListView;
using Xunit;

namespace SpinFire.Tests.Controls
{
    public class TreeListViewSelectionModelTests
    {
        class Item : ISelectable
        {
            public bool IsSelected { get; set; }
            public bool CanBeSelected => true;
            public ISelectable Parent => null;
        }

        class Branch : ITreeBranchItem<Branch>
        {
            public NullableTreeFlag<Branch> Flag;
            public event EventHandler<ChildEventArgs<Branch>> ChildrenChanged;
            public IEnumerable<Branch> Children => Enumerable.Empty<Branch>();
            public ITreeBranchItem<Branch> Parent => null;
            public bool ExcludeFromTreeUtilitiesProcessing => false;
            public int ProcessingItemsCounter => 0;
            public Branch() => Flag = new NullableTreeFlag<Branch>(this, b => b.Flag);
            public void Raise(Branch child, ChildActionType action) => ChildrenChanged?.Invoke(this, new ChildEventArgs<Branch>(child, action));
        }

        [Fact]
        public void ARemovedChildNoLongerChangesItsFormerParentsCounters()
        {
            Branch parent = new Branch(), child = new Branch();
            child.Flag.Value = true;
            parent.Raise(child, ChildActionType.Added);
            Assert.Equal(1, parent.Flag.TrueChildrenCounter);

            parent.Raise(child, ChildActionType.Removed);
            child.Flag.Value = false;

            Assert.Equal(0, parent.Flag.TrueChildrenCounter);
            Assert.Equal(0, parent.Flag.FalseChildrenCounter);
        }

        [Fact]
        public void SelectItemReplacesTheSelectionAndReportsBothSides()
        {
            var model = new TreeListViewSelectionModel<Item>();
            Item a = new Item(), b = new Item(), c = new Item();
            model.SelectItems(new List<Item> { a, b });
            SelectionChangedEventArgs<Item> reported = null;
            model.SelectionChanged += (s, e) => reported = e;

            Assert.True(model.SelectItem(c));

            Assert.Equal(new[] { c }, model.SelectedItems);
            Assert.False(a.IsSelected || b.IsSelected);
            Assert.True(c.IsSelected);
            Assert.Same(c, model.LastFocusedItem);
            Assert.Equal(new[] { a, b }, reported.RemovedItems);
            Assert.Equal(new[] { c }, reported.AddedItems);
        }

        [Fact]
        public void AHandledChangingEventVetoesSelectItem()
        {
            var model = new TreeListViewSelectionModel<Item>();
            Item a = new Item(), b = new Item();
            model.SelectItem(a);
            model.SelectedItemChanging += (s, e) => e.IsHandled = true;

            Assert.False(model.SelectItem(b));
            Assert.Equal(new[] { a }, model.SelectedItems);
            Assert.False(b.IsSelected);
        }

        [Fact]
        public void UnselectingTheFocusedItemMovesFocusToTheLastRemainingOne()
        {
            var model = new TreeListViewSelectionModel<Item>();
            Item a = new Item(), b = new Item(), c = new Item();
            model.SelectItems(new List<Item> { a, b, c });

            model.SetIsSelected(c, false);
            Assert.Same(b, model.LastFocusedItem);

            model.ClearSelection();
            Assert.False(model.IsSelect);
            Assert.DoesNotContain(new[] { a, b, c }, i => i.IsSelected);
        }
    }
}
