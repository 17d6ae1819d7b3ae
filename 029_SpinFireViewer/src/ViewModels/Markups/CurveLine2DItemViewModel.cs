/*
 * Browser item for a curve line markup. It reuses the polyline item and changes only the hide/show
 * menu header, which fills "HideShowItemString" with the show prefix when IsChecked is false, the
 * hide prefix otherwise, and the "Curve" resource.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class CurveLine2DItemViewModel : Polyline2DItemViewModel
    {
        public override string HideShowMenuItemHeader
        {
            get => string.Format(
                Application.Current.TryFindResource("HideShowItemString").ToString(),
                IsChecked is false ? BrowserMarkupsTreeViewItemViewModel.ShowPrefix : BrowserMarkupsTreeViewItemViewModel.HidePrefix,
                Application.Current.TryFindResource("Curve"));
        }

        public CurveLine2DItemViewModel(IEventAggregator events, IWindowManager windowManager, CurveLine2DModel curveLine2DModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, curveLine2DModel, markupGroupItemViewModel)
        {
        }
    }
}
