/*
 * Adds the 3MF export metadata, a visibility switch and tessellation tuning to the inherited
 * tessellation settings.
 */
namespace SpinFire.IO.Options.Export;

public sealed class ThreeMFOptions : TessellationOptions
{
    public string Copyright { get; set; }

    public string Description { get; set; }

    public string LicenseTerms { get; set; }

    public bool OnlyVisible { get; set; }

    public bool RetainCurrentTessellationLevel { get; set; }

    public bool TessellationGridAligned { get; set; }

    public double TessellationMaximumStitchLength { get; set; }

    public bool TessellationUseCurvature { get; set; }

    /// <summary>
    /// The base constructor runs first, so the AccurateTessellation value set here replaces any
    /// value from the base class. The three metadata strings start empty rather than null.
    /// </summary>
    public ThreeMFOptions()
    {
        Copyright							= string.Empty;
        Description							= string.Empty;
        LicenseTerms						= string.Empty;
        OnlyVisible							= true;
        AccurateTessellation				= true;
        TessellationUseCurvature			= true;
        TessellationGridAligned				= false;
        RetainCurrentTessellationLevel		= true;
        TessellationGridAligned				= false;
        // Starts at 0; nothing in this class limits the range of this double.
        TessellationMaximumStitchLength		= 0;
        TessellationUseCurvature			= true;
    }
}
