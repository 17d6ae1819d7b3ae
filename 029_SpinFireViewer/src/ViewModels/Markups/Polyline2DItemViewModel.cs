using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Tree item of an open 2D polyline markup.
    /// </summary>
    public class Polyline2DItemViewModel : Line2DItemViewModel
    {
        public override string HideShowMenuItemHeader
        {
            get => string.Format(
                Application.Current.TryFindResource("HideShowItemString").ToString(),
                IsChecked is false ? BrowserMarkupsTreeViewItemViewModel.ShowPrefix : BrowserMarkupsTreeViewItemViewModel.HidePrefix,
                Application.Current.TryFindResource("Polyline"));
        }

        public Polyline2DItemViewModel(IEventAggregator events, IWindowManager windowManager, Polyline2DModel polyline2DModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, polyline2DModel, markupGroupItemViewModel)
        {
        }
    }
}
