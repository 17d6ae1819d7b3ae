using Caliburn.Micro;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// A base class that adds expansion and selection properties to tree list items.
    /// </summary>
    public class TreeListViewItemViewModel :  PropertyChangedBase
    {
        #region Fields

        private bool _isExpanded;

        private bool _isSelected;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the TreeListViewElements are expanded or collapsed.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                // The equality guard keeps two-way tree bindings from raising notifications when
                // nothing changed.
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    NotifyOfPropertyChange(() => IsExpanded);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is selected.
        /// </summary>
        public virtual bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyOfPropertyChange(() => IsSelected);
                }
            }
        }
        #endregion

        #region ITreeListViewItemViewModel

        /// <summary>
        /// Gets a value indicating whether this instance can be selected.
        /// </summary>
        public bool CanBeSelected => true;

        #endregion
    }

}
