using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObdaLio.ViewModels;
using Xunit;

namespace ObdaLio.Tests
{
    public class SelectionViewModelTests
    {
        /// <summary>
        /// Derived only so the first test can tell that containers come from the overridden
        /// GetItemContainer and not from the base type.
        /// </summary>
        private class FlaggedItemVM : SelectedItemVM<string>
        {
        }

        private class FlaggedCollectionVM : SelectedItemCollectionVM<string>
        {
            public FlaggedCollectionVM(IEnumerable<string> items) : base(items) { }

            /// <summary>
            /// The collection builds one container per source item through this override.
            /// </summary>
            protected override SelectedItemVM<string> GetItemContainer(string item)
            {
                return new FlaggedItemVM { Item = item };
            }
        }

        [Fact]
        public void CollectionWrapsEachItemInTheDerivedContainerAndReportsSelectionChanges()
        {
            var vm = new FlaggedCollectionVM(new[] { "a", "b" });
            var changed = new List<SelectedItemVM<string>>();
            vm.SelectedItemChanged += (s, e) => changed.Add(e.Item);

            Assert.All(vm.SelectableItems, c => Assert.IsType<FlaggedItemVM>(c));
            vm.SelectableItems[1].IsSelected = true;
            // Setting IsSelected to the value it already has must not raise SelectedItemChanged
            // again, so exactly one event is expected.
            vm.SelectableItems[1].IsSelected = true;

            Assert.Single(changed);
            Assert.Equal("b", changed[0].Item);
        }

        [Fact]
        public void Collection2FollowsTheSourceAndReportsTheSelectedItems()
        {
            var source = new ObservableCollection<string> { "a", "b", "c" };
            var vm = new SelectedItemCollectionVM2<string>(source);
            SelectedItemVM2<string> lastChanged = null;
            vm.SelectedItemChanged += (s, e) => lastChanged = e.Item;

            vm.Items[0].IsSelected = true;
            vm.Items[2].IsSelected = true;
            Assert.Same(vm.Items[2], lastChanged);
            Assert.Equal(new[] { "a", "c" }, vm.SelectedItems.ToArray());

            // Removing selected items through the source, as the recipient lists do.
            foreach (string item in vm.SelectedItems.ToArray())
                source.Remove(item);
            // An insert after the removals checks that containers still follow the source by
            // position once selected items are gone.
            source.Insert(0, "d");

            Assert.Equal(new[] { "d", "b" }, vm.Items.Select(i => i.Item).ToArray());
            Assert.Empty(vm.SelectedItems);
        }

        [Fact]
        public void Collection2KeepsTheSelectionOverAResetAndDeselectAllClearsIt()
        {
            var source = new ObservableCollection<string> { "a", "b" };
            var vm = new SelectedItemCollectionVM2<string>(source);
            vm.Items[1].IsSelected = true;

            // Assigning through the indexer replaces element 0 only; the selection on element 1
            // must survive it.
            source[0] = "z";

            Assert.Equal(new[] { "z", "b" }, vm.Items.Select(i => i.Item).ToArray());
            Assert.Equal(new[] { "b" }, vm.SelectedItemVMs.Select(i => i.Item).ToArray());
            vm.DeselectAll();
            Assert.Empty(vm.SelectedItems);
        }

        [Fact]
        public void DetachedContainersNoLongerRaiseTheCollectionEvent()
        {
            var source = new ObservableCollection<string> { "a" };
            var vm = new SelectedItemCollectionVM2<string>(source);
            var removed = vm.Items[0];
            int raised = 0;
            vm.SelectedItemChanged += (s, e) => raised++;

            source.Clear();
            // Clear detached this container, so selecting it afterwards must not reach the
            // collection's event.
            removed.IsSelected = true;

            Assert.Equal(0, raised);
        }
    }
}
