/*
 * Selection box for picking surfaces in the 3D canvas during a measurement. It accepts only
 * surface items that are not already in this box or in its paired box. Picks go through the
 * canvas's PickSurface with a snapshot of the current selection. Highlighting of the selected
 * items is optional, set by the constructor flag.
 */
using Caliburn.Micro;
using MahApps.Metro.Controls;
using SpinFire.Common;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.IO.Options;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.Viewer.Messages;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Interop;

namespace SpinFire.Viewer.ViewModels.Markups
{
  public class SurfaceSelectionBoxViewModel : SelectionBox3DViewModel
  {
    /// <summary>
    /// Cancels any measurement in progress before starting a new pick, then passes a list copy of
    /// the current selection to the canvas.
    /// </summary>
    protected override void Select()
    {
      _interactive3DCanvas.CancelMeasurements();

      var selectedItems = SelectedItems.ToList();

      _interactive3DCanvas.PickSurface(this, selectedItems, _enableHighlightingOnSelect);
    }

    /// <summary>
    /// Does nothing when highlighting was disabled at construction. Otherwise the result equals
    /// enable, since the flag is already true inside the check.
    /// </summary>
    public void UpdateHighlight(bool enable)
    {
      if (_enableHighlightingOnSelect)
      {
        _interactive3DCanvas.Graphics3DModel.UpdateHighlightForMeasurement(SelectedItems.ToList(), enable && _enableHighlightingOnSelect);
      }
    }

    /// <summary>
    /// Example: a surface already picked in the paired box is rejected here, so one surface cannot
    /// fill both boxes.
    /// </summary>
    public override bool IsAssemblyItemValid(AssemblyItemModel assemblyModel)
    {
      return assemblyModel.IsSurface() && !SelectedItems.Contains(assemblyModel) && (PairedSelectionGroup == null || !PairedSelectionGroup.SelectedItems.Contains(assemblyModel));
    }

    /// <summary>
    /// When selection is switched off, the highlight is turned on for the items already selected;
    /// enabling selection changes nothing here.
    /// </summary>
    protected override void OnSelectionEnabledChanged(bool selectionEnabled)
    {
      if (!selectionEnabled)
      {
        UpdateHighlight(true);
      }
    }

    [ImportingConstructor]
    public SurfaceSelectionBoxViewModel(AssemblyItemSelectionWindowViewModel measurementWindow, IEventAggregator events, Interactive3DCanvas interactive3DCanvas, string name, bool enableHighlightingOnSelect = true)
      : base(measurementWindow, events, interactive3DCanvas, name, enableHighlightingOnSelect)
    {
    }
  }
}
