/*
 * A ribbon toggle button with a checked state and definitive and quick-access flags. It is a leaf,
 * and its constructor forwards everything to RibbonElement.
 */
using System.Windows.Input;

namespace SpinFire.Viewer.ViewModels.Ribbon
{
    public class RibbonElementToggleButton : RibbonElement
    {
        private bool _isChecked;

        private bool _isDefinitive;
        /// <summary>
        /// Starts true, so the element may be added to the quick access toolbar by default.
        /// </summary>
        private bool _canAddToQuickAccessToolBar = true;
        public bool IsChecked
        {
            get => _isChecked;
            // A notification is raised only when the checked state really flips.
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

        public RibbonElementToggleButton(string id, string header, ICommand command = null, object commandParameter = null, string toolTip = null) :
            base(id, header, command, commandParameter, toolTip) { }
    }
}
