/*
 * Holds the Parasolid export switches; tessellation and solids-as-faces start off, and OnlyVisible
 * starts on.
 */
namespace SpinFire.IO.Options.Export;

public sealed class ParasolidOptions
{
    public bool Tessellation { get; set; }

    public bool SolidsAsFaces { get; set; }

    public bool OnlyVisible { get; set; }

    public ParasolidOptions()
    {
        Tessellation		= false;
        SolidsAsFaces		= false;
        OnlyVisible			= true;
    }
}
