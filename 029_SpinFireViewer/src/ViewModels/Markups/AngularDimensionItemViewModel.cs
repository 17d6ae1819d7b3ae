using Caliburn.Micro;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.Viewer.Transactions;
using System;

namespace SpinFire.Viewer.ViewModels.Markups;

/// <summary>
/// Angle measurements in the markups tree: the angular twin of LengthDimensionItemViewModel, with
/// the dimension's own unit changed through an undoable transaction.
/// </summary>
public abstract class AngularDimensionItemViewModel : DimensionItemViewModel, IHandle<AngularUnitMessage>
{
  private bool disposedValue;

  public AngularDimensionModel AngularDimensionModel => (AngularDimensionModel)MarkupModel;

  public AngularUnit AngularUnit
  {
    get => AngularDimensionModel.AngularUnit;
    set
    {
      if (AngularDimensionModel.AngularUnit == value)
        return;
      var transaction = new ItemPropertyTransaction(AngularDimensionModel, value);
      transaction.Apply();
      GraphicsModel.Push(transaction);
      AngularDimensionModel.UpdateViews();
    }
  }

  /// <summary>
  /// Only true acts, by copying the viewer-wide unit onto this dimension.
  /// </summary>
  public bool UnitsAsEnvironment
  {
    get => AngularDimensionModel.UnitsAsEnvironment;
    set
    {
      if (!value)
        return;
      AngularUnit = GraphicsModel.AngularUnit;
    }
  }

  private void OnAngularUnitChanged(object sender, EventArgs eventArgs)
  {
    NotifyOfPropertyChange(() => AngularUnit);
    NotifyOfPropertyChange(() => UnitsAsEnvironment);
    NotifyOfNameChange();
  }

  protected override void Dispose(bool disposing)
  {
    if (disposedValue)
      return;
    if (disposing)
      AngularDimensionModel.AngularUnitChanged -= OnAngularUnitChanged;
    disposedValue = true;
    base.Dispose(disposing);
  }

  public void Handle(AngularUnitMessage message)
  {
    NotifyOfPropertyChange(() => UnitsAsEnvironment);
  }

  protected AngularDimensionItemViewModel(IEventAggregator events, IWindowManager windowManager, AngularDimensionModel angularDimensionModel, MarkupGroupItemViewModel markupGroupItemViewModel)
    : base(events, windowManager, angularDimensionModel, markupGroupItemViewModel)
  {
    angularDimensionModel.AngularUnitChanged += OnAngularUnitChanged;
  }
}
