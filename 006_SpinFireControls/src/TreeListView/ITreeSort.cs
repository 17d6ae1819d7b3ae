/*
 * Returns the value to sort by for the given property name.
 */
namespace SpinFire.Controls.TreeListView
{
  public interface ITreeSort
  {
    object GetSortingValue(string propertyName);
  }
}
