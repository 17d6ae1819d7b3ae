/*
 * Wraps a boundary-volume-by-surfaces markup for the markups browser tree and adds a separate
 * hide/show command for its shell. Shell state lives on the BoundaryVolumeBySurfacesModel reached
 * by casting the inherited MarkupModel. ToggleIsShellVisible is the path that flips the flag,
 * refreshes the menu header and redraws the views.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.ComponentModel.Composition;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
  public class BoundaryVolumeBySurfacesItemViewModel : LengthDimensionItemViewModel
  {
    public override string HideShowMenuItemHeader
    {
      get
      {
        return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), (!(IsChecked == false) ? BrowserMarkupsTreeViewItemViewModel.HidePrefix : BrowserMarkupsTreeViewItemViewModel.ShowPrefix), Application.Current.TryFindResource("BoundaryVolumeBySurfaces"));
      }
    }

    public string HideShowShellMenuItemHeader
    {
      get
      {
        // The prefix is Hide when the shell is visible and Show when it is not, like the other
        // headers.
        return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), (IsShellVisible ? BrowserMarkupsTreeViewItemViewModel.HidePrefix : BrowserMarkupsTreeViewItemViewModel.ShowPrefix), Application.Current.TryFindResource("Volume"));
      }
    }

    /// <summary>
    /// Reads and writes the model directly. Setting it here raises no change notification and does
    /// not call UpdateViews; ToggleIsShellVisible does both.
    /// </summary>
    public bool IsShellVisible
    {
      get { return ((BoundaryVolumeBySurfacesModel)MarkupModel).IsShellVisible; }
      set { ((BoundaryVolumeBySurfacesModel)MarkupModel).IsShellVisible = value; }
    }

    /// <summary>
    /// Read-only flag taken straight from the model.
    /// </summary>
    public bool HasShell
    {
      get
      {
        return ((BoundaryVolumeBySurfacesModel)MarkupModel).HasShell;
      }
    }

    public void ToggleIsShellVisible()
    {
      IsShellVisible = !IsShellVisible;

      // The header is notified first because its Hide/Show prefix is computed from IsShellVisible,
      // which has just changed.
      NotifyOfPropertyChange(() => HideShowShellMenuItemHeader);
      NotifyOfPropertyChange(() => IsShellVisible);

      // Redraws the markup so the new shell visibility appears on screen.
      MarkupModel.UpdateViews();
    }

    /// <summary>
    /// The model passed here is the same object that the shell properties later cast back from
    /// MarkupModel.
    /// </summary>
    [ImportingConstructor]
    public BoundaryVolumeBySurfacesItemViewModel(IEventAggregator events, IWindowManager windowManager, BoundaryVolumeBySurfacesModel boundaryVolumeBySurfacesModel, MarkupGroupItemViewModel markupGroupItemViewModel)
      : base(events, windowManager, boundaryVolumeBySurfacesModel, markupGroupItemViewModel)
    {
    }
  }
}
