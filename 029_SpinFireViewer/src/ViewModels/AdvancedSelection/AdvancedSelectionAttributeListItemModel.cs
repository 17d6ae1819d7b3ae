using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.AdvancedSelection
{
    /// <summary>
    /// One value of an attribute in the advanced selection list, with the parts that carry it.
    /// </summary>
    public class AdvancedSelectionAttributeListItemModel : PropertyChangedBase
    {
        private readonly IEventAggregator _events;
        private bool _isSelected;

        public AdvancedSelectionAttributeListItemModel(string value, IEventAggregator events)
        {
            Value = value;
            _events = events;
        }

        public string Value { get; }

        public List<AssemblyItemModel> ConnectedAssemblyItemModels { get; } = new List<AssemblyItemModel>();

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                NotifyOfPropertyChange(() => IsSelected);
            }
        }
    }
}
