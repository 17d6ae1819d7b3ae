/*
 * Parasolid import settings: the B-rep and tessellation options from the base, plus wireframe and
 * attribute import, both on by default.
 */
using SpinFire.IO.Options.Interfaces;

namespace SpinFire.IO.Options.Import
{
    public sealed class ParasolidOptions : BRepAndTessellationOptions
    {
        public bool Wireframes { get; set; }

        public bool Attributes { get; set; }

        public ParasolidOptions()
        {
            Attributes = true;
            Wireframes = true;
        }
    }
}
