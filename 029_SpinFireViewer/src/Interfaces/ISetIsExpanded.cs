/*
 * Extends IParent with a write-only IsExpanded and read-only children, expand and collapse flags.
 */
using SpinFire.Controls.TreeListView;

namespace SpinFire.Viewer.Interfaces
{
    public interface ISetIsExpanded : IParent
    {
        bool IsExpanded { set; }
        bool HasChildren { get; }
        bool ShouldExpand { get; }
        bool ShouldCollapse { get; }
    }
}
