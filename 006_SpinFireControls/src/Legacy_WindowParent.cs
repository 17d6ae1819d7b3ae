using System.Windows;

namespace SpinFire.Controls
{
    /// <summary>
    /// A tool window that belongs to one busy indicator: while that indicator's busy state
    /// changes, the main window keeps it enabled and disables the others.
    /// </summary>
    public class Legacy_WindowParent : Window
    {
        public object BusyIndicatorOwner { get; set; }
    }
}
