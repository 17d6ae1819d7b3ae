/*
 * Shows, for a boundary-area markup, whether its shell is visible and a localized menu header for
 * hiding or showing it. The header fills the "HideShowItemString" format with a hide or show
 * prefix and with the "Surface" resource when the markup is connected to a 3D model, or "Area"
 * otherwise.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class BoundaryAreaWithSurfaceItemViewModel : LengthDimensionItemViewModel
    {
        public string HideShowShellMenuItemHeader
        {
            get => string.Format(
                Application.Current.TryFindResource("HideShowItemString").ToString(),
                IsShellVisible ? BrowserMarkupsTreeViewItemViewModel.HidePrefix : BrowserMarkupsTreeViewItemViewModel.ShowPrefix,
                Application.Current.TryFindResource(IsConnectedTo3DModel ? "Surface" : "Area"));
        }

        /// <summary>
        /// Reads and writes the flag on the markup model, which must be a
        /// BoundaryAreaWithSurfaceModel or the cast throws. The setter raises no change
        /// notification.
        /// </summary>
        public bool IsShellVisible
        {
            get => ((BoundaryAreaWithSurfaceModel)MarkupModel).IsShellVisible;
            set => ((BoundaryAreaWithSurfaceModel)MarkupModel).IsShellVisible = value;
        }

        public bool HasShell
        {
            get => ((BoundaryAreaWithSurfaceModel)MarkupModel).HasShell;
        }
        /// <summary>
        /// Flips the flag, then notifies the header and the flag so bound menus relabel, and only
        /// then asks the model to redraw its views.
        /// </summary>
        public void ToggleIsShellVisible()
        {
            IsShellVisible = !IsShellVisible;
            NotifyOfPropertyChange(() => HideShowShellMenuItemHeader);
            NotifyOfPropertyChange(() => IsShellVisible);
            MarkupModel.UpdateViews();
        }

        public BoundaryAreaWithSurfaceItemViewModel(IEventAggregator events, IWindowManager windowManager, BoundaryCenterByEdgesModel boundaryCenterByEdgesModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, boundaryCenterByEdgesModel, markupGroupItemViewModel)
        {
        }
    }
}
