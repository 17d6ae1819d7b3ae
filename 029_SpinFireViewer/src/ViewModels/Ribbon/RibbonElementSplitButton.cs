/*
 * A ribbon split button that has a command like a button and child items like a drop-down, plus
 * definitive and quick-access flags. It is not a leaf.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SpinFire.Viewer.ViewModels.Ribbon
{
    public class RibbonElementSplitButton : RibbonElement
    {
        private readonly ObservableCollection<RibbonElement> _items = new ObservableCollection<RibbonElement>();
        private RibbonElement _selectedItem;
        private bool _isDefinitive;
        /// <summary>
        /// Starts true, so the element may be added to the quick access toolbar unless turned off.
        /// </summary>
        private bool _canAddToQuickAccessToolBar = true;

        /// <summary>
        /// The reference never changes; only its contents do.
        /// </summary>
        public ObservableCollection<RibbonElement> Items => _items;

        public RibbonElement SelectedItem
        {
            get => _selectedItem;
            // The selection is not tied to Items here.
            set => NotifyOfPropertyChanged(ref _selectedItem, value);
        }

        public bool IsDefinitive
        {
            get => _isDefinitive;
            set => NotifyOfPropertyChanged(ref _isDefinitive, value);
        }

        public bool CanAddToQuickAccessToolBar
        {
            get => _canAddToQuickAccessToolBar;
            set => NotifyOfPropertyChanged(ref _canAddToQuickAccessToolBar, value);
        }

        protected override bool IsLeaf => false;

        /// <summary>
        /// Unlike the other elements with child items, this one passes a command and parameter to
        /// the base.
        /// </summary>
        public RibbonElementSplitButton(string id, string header, ICommand command = null, object commandParameter = null, string toolTip = null) :
            base(id, header, command, commandParameter, toolTip) { }
    }
}
