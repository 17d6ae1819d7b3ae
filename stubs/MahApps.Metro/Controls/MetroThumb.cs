// Stand-in for MahApps.Metro.Controls.MetroThumb (the title-bar drag thumb), written from the
// callers in this repository, which look it up in a window's visual tree.
using System.Windows.Controls.Primitives;

namespace MahApps.Metro.Controls
{
    public class MetroThumb : Thumb
    {
    }
}
