/*
 * Browser item for a closed polyline markup. Its menu header fills the "HideShowItemString" format
 * with the show prefix when IsChecked is false, the hide prefix otherwise, and the
 * "ClosedPolyline" resource. It also owns a fill-colour properties view model that works on the
 * same model and markup group.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class ClosedPolyline2DItemViewModel : Line2DItemViewModel
    {
        private readonly ClosedPolyline2DPropertiesViewModel closedPolyline2DPropertiesViewModel;

        public ClosedPolyline2DPropertiesViewModel ClosedPolyline2DPropertiesViewModel
        {
            get
            {
                return closedPolyline2DPropertiesViewModel;
            }
        }

        public override string HideShowMenuItemHeader
        {
            get => string.Format(
                Application.Current.TryFindResource("HideShowItemString").ToString(),
                IsChecked is false ? BrowserMarkupsTreeViewItemViewModel.ShowPrefix : BrowserMarkupsTreeViewItemViewModel.HidePrefix,
                Application.Current.TryFindResource("ClosedPolyline"));
        }

        public ClosedPolyline2DItemViewModel(IEventAggregator events, IWindowManager windowManager, ClosedPolyline2DModel closedPolyline2DModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, closedPolyline2DModel, markupGroupItemViewModel)
        {
            // Created once, for the item's whole life, around the same model passed to the base,
            // so fill edits reach the drawn polyline.
            closedPolyline2DPropertiesViewModel = new ClosedPolyline2DPropertiesViewModel(closedPolyline2DModel, markupGroupItemViewModel);
        }
    }
}
