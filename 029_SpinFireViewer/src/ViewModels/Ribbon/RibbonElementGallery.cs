/*
 * A ribbon gallery whose Items are child ribbon elements, with a selected child. It is not a leaf
 * and takes no command at construction.
 */
using System.Collections.ObjectModel;

namespace SpinFire.Viewer.ViewModels.Ribbon
{
    public class RibbonElementGallery : RibbonElement
    {
        private readonly ObservableCollection<RibbonElement> _items = new ObservableCollection<RibbonElement>();
        private RibbonElement _selectedItem;

        /// <summary>
        /// One fixed collection; callers add and remove children on it.
        /// </summary>
        public ObservableCollection<RibbonElement> Items => _items;

        public RibbonElement SelectedItem
        {
            get => _selectedItem;
            // Any element may be assigned, whether or not it is in Items.
            set => NotifyOfPropertyChanged(ref _selectedItem, value);
        }

        protected override bool IsLeaf => false;

        public RibbonElementGallery(string id, string header, string toolTip = null) :
            base(id, header, null, null, toolTip) { }
    }
}
