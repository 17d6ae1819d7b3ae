using System.Windows.Controls;

namespace SpinFire.Controls.ExtendedGrid
{
    /// <summary>The grid that shows a template table on a templates editor page.</summary>
    public class ExtendedGrid : Grid
    {
    }
}
