/*
 * Gathers the settings for a 3D PDF export: document text, page format and orientation, viewer
 * display, PRC or U3D content handling, background colour and permissions. The constructor gives
 * every property a value, so a new instance has empty strings rather than null text, a White
 * background, PRC annotations and an empty permission set.
 */
using System.Collections.Generic;
using System.Drawing;

using SpinFire.IO.Options;

namespace SpinFire.IO.Options.Export;

public sealed class PDF3DOptions
{
    public string Title { get; set; }

    public string Author { get; set; }

    public string Subject { get; set; }

    public string User { get; set; }

    public string Owner { get; set; }

    public bool Interactivity { get; set; }

    public PDF3DPageFormat PageFormat { get; set; }

    public PDF3DPageOrientation Orientation { get; set; }

    public bool ModelTreeVisibility { get; set; }

    /// <summary>
    /// Being a byte, the level can only be 0 through 255; it starts at 0, the same starting value
    /// U3DOptions uses together with ECMA1.
    /// </summary>
    public byte Compression { get; set; }

    public bool TransparentBackground { get; set; }

    public bool ToolbarVisibility { get; set; }

    /// <summary>
    /// AttributeRemoval, BRepRemoval, TessellationCompression and BRepCompression mirror
    /// PRCOptions, but here BRepRemoval and TessellationCompression start true, while PRCOptions
    /// starts them false.
    /// </summary>
    public bool AttributeRemoval { get; set; }

    public bool BRepRemoval { get; set; }

    public bool TessellationCompression { get; set; }

    public bool OnlyVisible { get; set; }

    public bool PMIHighlightSurfaces { get; set; }

    public bool PMIMetadata { get; set; }

    public PRCBRepCompression BRepCompression { get; set; }

    public Color BackgroundColor { get; set; }

    public PDF3DAnnotationFormat AnnotationFormat { get; set; }

    public PDF3DLightingMode Lighting { get; set; }

    public PDF3DRenderingMode Rendering { get; set; }

    public U3DVersion Version { get; set; }

    /// <summary>
    /// As a HashSet it keeps only one entry when the same permission is added twice; the public
    /// setter can replace the set the constructor creates with any other set, null included.
    /// </summary>
    public HashSet<PDF3DPermission> Permissions { get; set; }

    public PDF3DOptions()
    {
        Title					= string.Empty;
        Author					= string.Empty;
        Subject					= string.Empty;
        User					= string.Empty;
        Owner					= string.Empty;
        Interactivity			= true;
        PageFormat				= PDF3DPageFormat.A4;
        Orientation				= PDF3DPageOrientation.Portrait;
        ModelTreeVisibility		= true;
        Compression				= 0;
        TransparentBackground	= false;
        ToolbarVisibility 		= true;
        AttributeRemoval		= false;
        BRepRemoval				= true;
        TessellationCompression	= true;
        OnlyVisible				= true;
        PMIHighlightSurfaces	= true;
        PMIMetadata				= true;
        BRepCompression			= PRCBRepCompression.None;
        BackgroundColor			= Color.White;
        AnnotationFormat		= PDF3DAnnotationFormat.PRC;
        Lighting				= PDF3DLightingMode.Artwork;
        Rendering				= PDF3DRenderingMode.Solid;
        Version					= U3DVersion.ECMA1;
        Permissions				= new HashSet<PDF3DPermission>();
    }
}
