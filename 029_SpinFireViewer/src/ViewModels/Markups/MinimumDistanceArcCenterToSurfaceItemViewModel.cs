/*
 * Tree-item view model for a minimum distance from an arc center to a surface that adds a
 * centerline flag and its localized hide/show menu label to the distance base.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups;

public class MinimumDistanceArcCenterToSurfaceItemViewModel : DistanceItemViewModel
{
    /// <summary>
    /// Read from the model on each access; it requires MarkupModel to be a
    /// MinimumDistanceArcCenterToSurfaceModel, which the constructor's parameter type ensures.
    /// </summary>
    public bool SupportsCenterline => ((MinimumDistanceArcCenterToSurfaceModel)MarkupModel).SupportsCenterline;

    public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("MinimumDistanceArcCenterToSurface"));

    public MinimumDistanceArcCenterToSurfaceItemViewModel(IEventAggregator events, IWindowManager windowManager, MinimumDistanceArcCenterToSurfaceModel minimumDistanceArcCenterToSurfaceModel, MarkupGroupItemViewModel markupGroupItemViewModel)
        : base(events, windowManager, minimumDistanceArcCenterToSurfaceModel, markupGroupItemViewModel)
    {
    }
}
