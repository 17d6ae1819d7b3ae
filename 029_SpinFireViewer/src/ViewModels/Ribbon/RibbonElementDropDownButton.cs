/*
 * A ribbon drop-down button whose Items are child ribbon elements, with a selected child. It is
 * not a leaf and is built without a command.
 */
using System.Collections.ObjectModel;

namespace SpinFire.Viewer.ViewModels.Ribbon
{
    public class RibbonElementDropDownButton : RibbonElement
    {
        private readonly ObservableCollection<RibbonElement> _items = new ObservableCollection<RibbonElement>();
        private RibbonElement _selectedItem;

        /// <summary>
        /// The collection is created once; children are added to it rather than replacing it.
        /// </summary>
        public ObservableCollection<RibbonElement> Items => _items;

        public RibbonElement SelectedItem
        {
            get => _selectedItem;
            // Nothing checks that the selection belongs to Items.
            set => NotifyOfPropertyChanged(ref _selectedItem, value);
        }

        protected override bool IsLeaf => false;

        public RibbonElementDropDownButton(string id, string header, string toolTip = null) :
            base(id, header, null, null, toolTip) { }

    }
}
