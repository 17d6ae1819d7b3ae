/*
 * Searches for selectable items; the search text is passed by ref, and findFirst is optional.
 */
using System.Collections.Generic;

namespace SpinFire.Controls.TreeListView
{
  public interface ISearchable
  {
    IEnumerator<ISelectable> PerformSearch(ref string searchText, bool findFirst = false);
  }
}
