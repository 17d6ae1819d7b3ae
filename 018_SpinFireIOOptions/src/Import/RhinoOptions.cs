/*
 * Rhino import settings: the base B-rep and tessellation options, plus wireframes, on by default,
 * and rendered-mode colors, off by default.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class RhinoOptions : BRepAndTessellationOptions
    {
        public bool RenderedModeColors { get; set; }

        public bool Wireframes { get; set; }

        public RhinoOptions()
        {
            Wireframes = true;
            RenderedModeColors = false;
        }
    }
}
