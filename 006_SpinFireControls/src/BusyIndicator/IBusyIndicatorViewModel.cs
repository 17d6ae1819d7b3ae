/*
 * Exposes a single read-only flag telling whether the view model is busy.
 */
namespace SpinFire.Controls.BusyIndicator
{
  public interface IBusyIndicatorViewModel
  {
    bool IsBusy { get; }
  }
}
