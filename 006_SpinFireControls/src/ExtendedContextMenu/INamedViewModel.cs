/*
 * Exposes a read-only Name so a view model can be shown by name.
 */
namespace SpinFire.Controls.ExtendedContextMenu
{
  public interface INamedViewModel
  {
    string Name { get; }
  }
}
