using System.Windows.Controls;
using Caliburn.Micro;

namespace SpinFire.Viewer.ViewModels.AdvancedSelection
{
    /// <summary>
    /// A tab of the advanced selection dialog: it selects parts of the assembly tree by its own
    /// criterion and can clear what it selected.
    /// </summary>
    public abstract class AdvancedSelectionTabViewModel : PropertyChangedBase
    {
        protected readonly IEventAggregator _events;
        protected readonly Browser3DAssemblyViewModel _browser3DAssemblyViewModel;
        protected readonly AdvancedSelectionViewModel _advancedSelectionViewModel;

        /// <summary>Set while the tab clears its own selection, so the list's change events are ignored.</summary>
        protected bool _areItemsBeingCleared;

        protected AdvancedSelectionTabViewModel(IEventAggregator events, Browser3DAssemblyViewModel browser3DAssemblyViewModel, AdvancedSelectionViewModel advancedSelectionViewModel)
        {
            _events = events;
            _browser3DAssemblyViewModel = browser3DAssemblyViewModel;
            _advancedSelectionViewModel = advancedSelectionViewModel;
        }

        public abstract bool IsAnythingSelected { get; }

        public abstract void ClearSelected();

        public abstract void OnSelectionChanged(object sender, SelectionChangedEventArgs e);
    }
}
