/*
 * Exposes an item's children as a non-generic list for tree traversal.
 */
using System.Collections;

namespace SpinFire.Controls.TreeListView
{
  public interface IParent
  {
    IList Children { get; }
  }
}
