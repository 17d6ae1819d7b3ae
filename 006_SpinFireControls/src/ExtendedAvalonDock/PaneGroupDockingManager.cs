using AvalonDock;

namespace SpinFire.Controls.ExtendedAvalonDock
{
    /// <summary>The docking manager the document and editor views place their panes in.</summary>
    public class PaneGroupDockingManager : DockingManager
    {
    }
}
