using System.Windows.Controls;

namespace SpinFire.Controls.TreeListView
{
    /// <summary>The column header row of a <see cref="TreeListView"/>'s template; the list measures its height for auto-scrolling.</summary>
    public class TreeListViewGridViewHeaderRowPresenter : GridViewHeaderRowPresenter
    {
    }
}
