/*
 * Tree-item view model for an arc-center-to-surface-point distance markup; it only supplies its
 * own hide/show menu label and passes its model to the distance base.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups;

public class ArcCenterToSurfacePointItemViewModel : DistanceItemViewModel
{
    /// <summary>
    /// IsChecked true or null picks HidePrefix, and false picks ShowPrefix.
    /// </summary>
    public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("ArcCenterToSurfacePoint"));

    public ArcCenterToSurfacePointItemViewModel(IEventAggregator events, IWindowManager windowManager, ArcCenterToSurfacePointModel arcCenterToSurfacePointModel, MarkupGroupItemViewModel markupGroupItemViewModel)
        : base(events, windowManager, arcCenterToSurfacePointModel, markupGroupItemViewModel)
    {
    }
}
