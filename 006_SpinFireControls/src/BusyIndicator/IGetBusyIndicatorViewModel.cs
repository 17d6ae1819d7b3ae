/*
 * Gives access to a busy-indicator view model and tells whether this item is active.
 */
using Caliburn.Micro;

namespace SpinFire.Controls.BusyIndicator
{
  public interface IGetBusyIndicatorViewModel
  {
    IBusyIndicatorViewModel IBusyIndicatorViewModel { get; }
    bool IsActiveItem{ get; }
  }
}
