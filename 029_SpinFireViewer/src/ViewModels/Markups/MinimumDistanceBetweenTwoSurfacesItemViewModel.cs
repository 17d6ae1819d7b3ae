/*
 * Tree-item view model for a minimum distance between two surfaces; its only addition to the
 * distance base is a localized hide/show menu label.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups;

public class MinimumDistanceBetweenTwoSurfacesItemViewModel : DistanceItemViewModel
{
    /// <summary>
    /// Checked or partly checked items are labeled with HidePrefix and unchecked items with
    /// ShowPrefix, followed by the localized markup name.
    /// </summary>
    public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("MinimumDistanceBetweenTwoSurfaces"));

    public MinimumDistanceBetweenTwoSurfacesItemViewModel(IEventAggregator events, IWindowManager windowManager, MinimumDistanceBetweenTwoSurfacesModel minimumDistanceBetweenTwoSurfacesModel, MarkupGroupItemViewModel markupGroupItemViewModel)
        : base(events, windowManager, minimumDistanceBetweenTwoSurfacesModel, markupGroupItemViewModel)
    {
    }
}
