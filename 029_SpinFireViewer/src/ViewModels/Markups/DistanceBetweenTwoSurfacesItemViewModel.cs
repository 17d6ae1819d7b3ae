/*
 * Tree-item view model for a distance between two surfaces; beyond its distance base it only
 * builds the hide/show menu label from localized resources.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups;

public class DistanceBetweenTwoSurfacesItemViewModel : DistanceItemViewModel
{
    /// <summary>
    /// The HideShowItemString format receives the prefix first and the localized markup name
    /// second.
    /// </summary>
    public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("DistanceBetweenTwoSurfaces"));

    public DistanceBetweenTwoSurfacesItemViewModel(IEventAggregator events, IWindowManager windowManager, DistanceBetweenTwoSurfacesModel distanceBetweenTwoSurfacesModel, MarkupGroupItemViewModel markupGroupItemViewModel)
        : base(events, windowManager, distanceBetweenTwoSurfacesModel, markupGroupItemViewModel)
    {
    }
}
