/*
 * A ribbon button that adds toggle, checked, definitive and quick-access flags to RibbonElement.
 * Each flag raises a change notification through the base helper. It counts as a leaf.
 */
using System.Windows.Input;

namespace SpinFire.Viewer.ViewModels.Ribbon
{
    public class RibbonElementButton : RibbonElement
    {
        private bool _isToggle;
        private bool _isChecked;
        private bool _isDefinitive;
        /// <summary>
        /// Starts true, so a new button may be added to the quick access toolbar unless this is
        /// switched off.
        /// </summary>
        private bool _canAddToQuickAccessToolBar = true;

        public bool IsToggle
        {
            get => _isToggle;
            set => NotifyOfPropertyChanged(ref _isToggle, value);
        }

        public bool IsChecked
        {
            get => _isChecked;
            // IsChecked is stored apart from IsToggle; nothing here ties one to the other.
            set => NotifyOfPropertyChanged(ref _isChecked, value);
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

        protected override bool IsLeaf => true;

        /// <summary>
        /// All arguments go unchanged to RibbonElement.
        /// </summary>
        public RibbonElementButton(string id, string header, ICommand command = null, object commandParameter = null, string toolTip = null) :
            base(id, header, command, commandParameter, toolTip) { }
    }
}
