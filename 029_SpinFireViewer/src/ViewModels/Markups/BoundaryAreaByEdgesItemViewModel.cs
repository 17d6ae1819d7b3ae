/*
 * Tree-item view model for a boundary-area-by-edges markup that adds only a localized hide/show
 * label to its boundary-area base.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups;

public class BoundaryAreaByEdgesItemViewModel : BoundaryAreaWithSurfaceItemViewModel
{
    public override string HideShowMenuItemHeader => string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? HidePrefix : ShowPrefix, Application.Current.TryFindResource("BoundaryAreaByEdges"));

    /// <summary>
    /// The model passed in is a BoundaryCenterByEdgesModel, handed to the base unchanged.
    /// </summary>
    public BoundaryAreaByEdgesItemViewModel(IEventAggregator events, IWindowManager windowManager, BoundaryCenterByEdgesModel boundaryCenterByEdgesModel, MarkupGroupItemViewModel markupGroupItemViewModel)
        : base(events, windowManager, boundaryCenterByEdgesModel, markupGroupItemViewModel)
    {
    }
}
