using System.Collections.Generic;

namespace SpinFire.Common.ViewModels
{
    public partial class StampViewModel
    {
        private bool _isSelected;

        /// <summary>Whether this is the one picked in its list.</summary>
        public bool IsSelected { get => _isSelected; set { _isSelected = value; NotifyOfPropertyChange(nameof(IsSelected)); } }

        /// <summary>Marks this item as the selected one of the list and every other item as not selected.</summary>
        public void Select(IEnumerable<StampViewModel> items)
        {
            foreach (var item in items)
            {
                item.IsSelected = ReferenceEquals(item, this);
            }
        }
    }
}
