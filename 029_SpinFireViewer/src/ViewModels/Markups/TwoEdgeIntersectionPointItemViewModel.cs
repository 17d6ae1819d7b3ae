/*
 * Browser-tree item for a two-edge intersection point that adds a hide/show command for the edge
 * line segments. The flag lives on the TwoEdgeIntersectionPointModel reached by casting
 * MarkupModel. Changing it redraws the views and refreshes the flag, its menu header and the item
 * name.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.ComponentModel.Composition;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
  public class TwoEdgeIntersectionPointItemViewModel : VertexCoordinatesItemViewModel
  {
    private TwoEdgeIntersectionPointModel _twoEdgeIntersectionPointModel { get { return (TwoEdgeIntersectionPointModel)MarkupModel; } }

    public bool ShowEdgeLineSegments
    {
      get
      {
        return _twoEdgeIntersectionPointModel.ShowEdgeLineSegments;
      } 
      set
      {
        // The equality guard stops unchanged writes from redrawing and re-notifying, including the
        // repeated writes of false made by the header getter.
        if (_twoEdgeIntersectionPointModel.ShowEdgeLineSegments != value)
        {
          _twoEdgeIntersectionPointModel.ShowEdgeLineSegments = value;
          MarkupModel.UpdateViews();
          NotifyOfPropertyChange(() => ShowEdgeLineSegments);
          NotifyOfPropertyChange(() => ShowEdgeLineSegmentsHeader);
          NotifyOfNameChange();
        }
      }
    }

    /// <summary>
    /// Reading this header can change state: while the markup is hidden it first forces
    /// ShowEdgeLineSegments to false, which goes through the setter's redraw and notifications, so
    /// a hidden markup always offers Show.
    /// </summary>
    public string ShowEdgeLineSegmentsHeader
    {
      get
      {
        if (!MarkupModel.Visible)
        {
          ShowEdgeLineSegments = false;
        }

        if (ShowEdgeLineSegments)
        {
          return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), BrowserMarkupsTreeViewItemViewModel.HidePrefix, Application.Current.TryFindResource("EdgeLineSegments"));
        }
        else
        {
          return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), BrowserMarkupsTreeViewItemViewModel.ShowPrefix, Application.Current.TryFindResource("EdgeLineSegments"));
        }
      }
    }

    /// <summary>
    /// Goes through the setter, so the toggle redraws and notifies like any other change.
    /// </summary>
    public void ToggleEdgeLineVisibility()
    {
      ShowEdgeLineSegments = !ShowEdgeLineSegments;
    }

    [ImportingConstructor]
    public TwoEdgeIntersectionPointItemViewModel(IEventAggregator events, IWindowManager windowManager, TwoEdgeIntersectionPointModel twoEdgeIntersectionPointModel, MarkupGroupItemViewModel markupGroupItemViewModel)
      : base(events, windowManager, twoEdgeIntersectionPointModel, markupGroupItemViewModel)
    {
    }
  }
}
