/*
 * Per-value view model whose IsHidden flag can be both read and set.
 */
namespace SpinFire.Controls.Interfaces
{
  public interface IEnumViewModel
  {
    bool IsHidden { get; set; }
  }
}
