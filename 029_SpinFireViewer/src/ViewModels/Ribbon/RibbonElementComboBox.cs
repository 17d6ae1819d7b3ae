/*
 * A ribbon combo box that holds arbitrary item objects and the selected one. It is not a leaf and
 * is built without a command.
 */
using System.Collections.ObjectModel;

namespace SpinFire.Viewer.ViewModels.Ribbon
{
    public class RibbonElementComboBox : RibbonElement
    {
        private readonly ObservableCollection<object> _items = new ObservableCollection<object>();
        private object _selectedItem;
        private bool _isEditable;

        /// <summary>
        /// Only the collection's contents change; the reference stays the same for the element's
        /// lifetime.
        /// </summary>
        public ObservableCollection<object> Items => _items;

        public object SelectedItem
        {
            get => _selectedItem;
            // The selection is not checked against Items.
            set => NotifyOfPropertyChanged(ref _selectedItem, value);
        }

        public bool IsEditable
        {
            get => _isEditable;
            set => NotifyOfPropertyChanged(ref _isEditable, value);
        }

        protected override bool IsLeaf => false;

        /// <summary>
        /// Command and parameter are passed as null, so they stay unset unless assigned later.
        /// </summary>
        public RibbonElementComboBox(string id, string header, string toolTip = null) :
            base(id, header, null, null, toolTip) { }
    }
}
