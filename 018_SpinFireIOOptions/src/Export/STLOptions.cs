/*
 * Adds the STL export settings to the inherited tessellation settings.
 */
namespace SpinFire.IO.Options.Export;

public sealed class STLOptions : TessellationOptions
{
    public bool Binary { get; set; }

    public bool CurrentTessellationRetention { get; set; }

    public bool OnlyVisible { get; set; }

    /// <summary>
    /// The base constructor runs first, so setting TessellationLevel to Medium here replaces any
    /// value the base class set.
    /// </summary>
    public STLOptions()
    {
        OnlyVisible							= true;
        Binary								= false;
        CurrentTessellationRetention		= false;
        TessellationLevel					= TessellationLevel.Medium;
    }
}
