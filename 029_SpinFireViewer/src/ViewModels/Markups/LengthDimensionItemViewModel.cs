/*
 * Wraps a LengthDimensionModel for the markup tree, letting the user change its length unit
 * through transactions and keeping bound properties current. The constructor subscribes to the
 * model's LengthUnitChanged event, and its handler re-raises LengthUnit, UnitsAsEnvironment and
 * name changes; Dispose removes that subscription. A LengthUnitMessage refreshes only
 * UnitsAsEnvironment.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.Viewer.Transactions;
using System;
using System.Windows;

#nullable disable
namespace SpinFire.Viewer.ViewModels.Markups;

public class LengthDimensionItemViewModel : DimensionItemViewModel, IHandle<LengthUnitMessage>, IHandle
{
  private bool disposedValue;

  public override string HideShowMenuItemHeader
  {
    get
    {
      // IsChecked of true or null selects the hide prefix; only false selects the show prefix.
      return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), IsChecked != false ? BrowserMarkupsTreeViewItemViewModel.HidePrefix : BrowserMarkupsTreeViewItemViewModel.ShowPrefix, Application.Current.TryFindResource("Distance"));
    }
  }

  public LengthDimensionModel LengthDimensionModel => (LengthDimensionModel) MarkupModel;

  public LengthUnit LengthUnit
  {
    get => this.LengthDimensionModel.LengthUnit;
    set
    {
      // An equal value returns early, so no empty transaction is applied or pushed onto the
      // graphics model.
      if (this.LengthDimensionModel.LengthUnit == value)
        return;
      ItemPropertyTransaction transaction = new ItemPropertyTransaction(this.LengthDimensionModel, value);
      transaction.Apply();
      this.GraphicsModel.Push(transaction);
      this.LengthDimensionModel.UpdateViews();
    }
  }

  public bool UnitsAsEnvironment
  {
    get => this.LengthDimensionModel.UnitsAsEnvironment;
    set
    {
      // Setting false does nothing; true copies the graphics model's unit into LengthUnit, so the
      // change goes through the same transaction path.
      if (!value)
        return;
      this.LengthUnit = this.GraphicsModel.LengthUnit;
    }
  }

  private void OnLengthUnitChanged(object sender, EventArgs eventArgs)
  {
    this.NotifyOfPropertyChange<LengthUnit>(() => this.LengthUnit);
    this.NotifyOfPropertyChange<bool>(() => this.UnitsAsEnvironment);
    this.NotifyOfNameChange();
  }

  protected override void Dispose(bool disposing)
  {
    if (this.disposedValue)
      return;
    if (disposing)
      this.LengthDimensionModel.LengthUnitChanged -= new EventHandler(this.OnLengthUnitChanged);
    this.disposedValue = true;
    base.Dispose(disposing);
  }

  public void Handle(LengthUnitMessage message)
  {
    this.NotifyOfPropertyChange<bool>(() => this.UnitsAsEnvironment);
  }

  protected LengthDimensionItemViewModel(
    IEventAggregator events,
    IWindowManager windowManager,
    LengthDimensionModel lengthDimensionModel,
    MarkupGroupItemViewModel markupGroupItemViewModel)
    : base(events, windowManager, lengthDimensionModel, markupGroupItemViewModel)
  {
    lengthDimensionModel.LengthUnitChanged += new EventHandler(this.OnLengthUnitChanged);
  }
}
