/*
 * Exposes an integer type identifier for a group item.
 */
namespace SpinFire.Controls.TreeListView
{
  public interface IGroupType
  {
    int TypeId { get; }
  }
}
