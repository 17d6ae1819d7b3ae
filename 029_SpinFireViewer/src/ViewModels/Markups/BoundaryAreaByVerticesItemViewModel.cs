/*
 * Gives boundary-area-by-vertices markups in the markups browser tree their own hide/show menu
 * label. All other behaviour comes from the by-edges base item. The label fills the
 * HideShowItemString resource with a prefix and the BoundaryAreaByVertices resource name.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.ComponentModel.Composition;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
  public class BoundaryAreaByVerticesItemViewModel : BoundaryAreaByEdgesItemViewModel
  {
    public override string HideShowMenuItemHeader
    {
      get
      {
        // The Hide prefix is used unless IsChecked equals false, so only an unchecked item offers
        // Show.
        return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), (!(IsChecked == false) ? BrowserMarkupsTreeViewItemViewModel.HidePrefix : BrowserMarkupsTreeViewItemViewModel.ShowPrefix), Application.Current.TryFindResource("BoundaryAreaByVertices"));
      }
    }

    /// <summary>
    /// The model is typed as BoundaryCenterByEdgesModel and is passed unchanged to the base
    /// constructor.
    /// </summary>
    [ImportingConstructor]
    public BoundaryAreaByVerticesItemViewModel(IEventAggregator events, IWindowManager windowManager, BoundaryCenterByEdgesModel boundaryCenterByEdgesModel, MarkupGroupItemViewModel markupGroupItemViewModel)
      : base(events, windowManager, boundaryCenterByEdgesModel, markupGroupItemViewModel)
    {
    }
  }
}
