/*
 * Browser-tree item for two-point 2D lines. It reuses the polyline item and changes only the
 * hide/show label, which uses the Line resource. ShapesGroupItemViewModel creates one for each
 * TwoPointsLine2D model.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.ComponentModel.Composition;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
  public class TwoPointsLine2DItemViewModel : Polyline2DItemViewModel
  {
    public override string HideShowMenuItemHeader
    {
      get
      {
        // The Hide prefix is used unless IsChecked equals false.
        return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), (!(IsChecked == false) ? BrowserMarkupsTreeViewItemViewModel.HidePrefix : BrowserMarkupsTreeViewItemViewModel.ShowPrefix), Application.Current.TryFindResource("Line"));
      }
    }

    [ImportingConstructor]
    public TwoPointsLine2DItemViewModel(IEventAggregator events, IWindowManager windowManager, TwoPointsLine2DModel twoPointsLine2DModel, MarkupGroupItemViewModel markupGroupItemViewModel)
      : base(events, windowManager, twoPointsLine2DModel, markupGroupItemViewModel)
    {
    }
  }
}
