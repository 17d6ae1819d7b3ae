/*
 * Browser item for an angle measured between two surfaces. It reuses the angle item and changes
 * only the hide/show menu header, which fills "HideShowItemString" with the show prefix when
 * IsChecked is false, the hide prefix otherwise, and the "TwoSurfacesAngle" resource.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class TwoSurfacesAngleItemViewModel : AngleItemViewModel
    {
        public override string HideShowMenuItemHeader
        {
            get => string.Format(
                Application.Current.TryFindResource("HideShowItemString").ToString(),
                IsChecked is false ? BrowserMarkupsTreeViewItemViewModel.ShowPrefix : BrowserMarkupsTreeViewItemViewModel.HidePrefix,
                Application.Current.TryFindResource("TwoSurfacesAngle"));
        }

        public TwoSurfacesAngleItemViewModel(IEventAggregator events, IWindowManager windowManager, AngleModel angleModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, angleModel, markupGroupItemViewModel)
        {
        }
    }
}
