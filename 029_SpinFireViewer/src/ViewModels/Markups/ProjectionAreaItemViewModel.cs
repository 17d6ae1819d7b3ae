/*
 * Browser-tree item for projection-area markups. It adds hide/show commands for the shadow and the
 * direction vector. Both flags live on the ProjectionAreaModel reached through a cast of
 * MarkupModel. Each setter writes the model, calls UpdateViews to redraw, and notifies the menu
 * headers whose Hide/Show prefix depends on that flag.
 */
#region Using directives

using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.ComponentModel.Composition;
using System.Windows;

#endregion

namespace SpinFire.Viewer.ViewModels.Markups
{
  public class ProjectionAreaItemViewModel : LengthDimensionItemViewModel
  {
    /// <summary>
    /// Typed view of the inherited MarkupModel, which the constructor supplies as a
    /// ProjectionAreaModel.
    /// </summary>
    private ProjectionAreaModel _projectionAreaModel
    {
      get
      {
        return (ProjectionAreaModel)MarkupModel;
      }
    }

    public override string HideShowMenuItemHeader
    {
      get
      {
        return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), (!(IsChecked == false) ? BrowserMarkupsTreeViewItemViewModel.HidePrefix : BrowserMarkupsTreeViewItemViewModel.ShowPrefix), Application.Current.TryFindResource("ProjectionArea"));
      }
    }

    public string HideShowShadowHeader
    {
      get
      {
        return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), (IsShadowVisible ? BrowserMarkupsTreeViewItemViewModel.HidePrefix : BrowserMarkupsTreeViewItemViewModel.ShowPrefix), Application.Current.TryFindResource("Shadow"));
      }
    }

    public bool IsShadowVisible
    {
      get
      {
        return _projectionAreaModel.IsShadowVisible;
      }
      // Has no equality check, so every assignment redraws. Only the header is notified, not
      // IsShadowVisible itself.
      set
      {
        _projectionAreaModel.IsShadowVisible = value;
        MarkupModel.UpdateViews();
        NotifyOfPropertyChange(() => HideShowShadowHeader);
      }
    }

    public bool ShowDirectionVector
    {
      get
      {
        return _projectionAreaModel.ShowDirectionVector;
      }
      set
      {
        // Skips redraws and notifications when the value is unchanged, for example when a binding
        // writes back the same value.
        if (_projectionAreaModel.ShowDirectionVector != value)
        {
          _projectionAreaModel.ShowDirectionVector = value;
          MarkupModel.UpdateViews();
          NotifyOfPropertyChange(() => ShowDirectionVector);
          NotifyOfPropertyChange(() => ShowDirectionVectorHeader);
          // Also refreshes the item's displayed name after the direction vector is shown or
          // hidden.
          NotifyOfNameChange();
        }
      }
    }

    /// <summary>
    /// True gives the Hide prefix and false gives Show, each combined with the DirectionVector
    /// resource.
    /// </summary>
    public string ShowDirectionVectorHeader
    {
      get
      {
        if (ShowDirectionVector)
        {
          return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), BrowserMarkupsTreeViewItemViewModel.HidePrefix, Application.Current.TryFindResource("DirectionVector"));
        }
        else
        {
          return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), BrowserMarkupsTreeViewItemViewModel.ShowPrefix, Application.Current.TryFindResource("DirectionVector"));
        }
      }
    }

    /// <summary>
    /// Goes through the setter, so the redraw and header notification still happen.
    /// </summary>
    public void ToggleIsShadowVisible()
    {
      IsShadowVisible = !IsShadowVisible;
    }

    public void ToggleIsVectorVisible()
    {
      ShowDirectionVector = !ShowDirectionVector;
    }

    [ImportingConstructor]
    public ProjectionAreaItemViewModel(IEventAggregator events, IWindowManager windowManager, ProjectionAreaModel projectionAreaModel, MarkupGroupItemViewModel markupGroupItemViewModel)
      : base(events, windowManager, projectionAreaModel, markupGroupItemViewModel)
    {
    }
  }
}
