using System.Collections.Generic;

namespace SpinFire.Graphics.Layouts
{
    /// <summary>The names of the layout sections (drawing layers) an exported section cut is written on.</summary>
    public class LayoutSections : List<string>
    {
    }
}
