using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Controls.TreeListView;
using SpinFire.Viewer.ViewModels.Assembly;

namespace SpinFire.Viewer.ViewModels.AdvancedSelection
{
    /// <summary>
    /// The advanced selection dialog: its tabs select parts of the assembly tree; a selection made
    /// in the tree itself clears what the tabs selected.
    /// </summary>
    public class AdvancedSelectionViewModel : Screen
    {
        private readonly Browser3DAssemblyViewModel _browser3DAssemblyViewModel;

        public AdvancedSelectionViewModel(IEventAggregator events, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
        {
            _browser3DAssemblyViewModel = browser3DAssemblyViewModel;
            DisplayName = System.Windows.Application.Current?.TryFindResource("AdvancedSelection") as string;
            Tabs = new List<AdvancedSelectionTabViewModel> { new AdvancedSelectionByAttributesViewModel(events, browser3DAssemblyViewModel, this) };
            _browser3DAssemblyViewModel.SelectionModel.SelectionChanged += SelectedItemsOnCollectionChanged;
        }

        public List<AdvancedSelectionTabViewModel> Tabs { get; }

        /// <summary>True when the tree's selection no longer comes from the tabs.</summary>
        public bool HaveItemsBeenCleared { get; set; } = true;

        public static void OpenAdvancedSelectionSystemDialog(IEventAggregator events, IWindowManager windowManager, Browser3DAssemblyViewModel browser3DAssemblyViewModel)
        {
            windowManager.ShowWindow(new AdvancedSelectionViewModel(events, browser3DAssemblyViewModel));
        }

        /// <summary>Clears the selections of the tabs other than the attributes tab.</summary>
        public void ClearColorSelection()
        {
            foreach (var tab in Tabs.Where(tab => tab is not AdvancedSelectionByAttributesViewModel && tab.IsAnythingSelected))
                tab.ClearSelected();
        }

        /// <summary>A selection made in the tree clears the tabs' selections.</summary>
        public void SelectedItemsOnCollectionChanged(object sender, SelectionChangedEventArgs<AssemblyItemViewModel> e)
        {
            foreach (var tab in Tabs.Where(tab => tab.IsAnythingSelected))
                tab.ClearSelected();
            HaveItemsBeenCleared = true;
        }

        protected override void OnDeactivate(bool close)
        {
            if (close)
                _browser3DAssemblyViewModel.SelectionModel.SelectionChanged -= SelectedItemsOnCollectionChanged;
            base.OnDeactivate(close);
        }
    }
}
