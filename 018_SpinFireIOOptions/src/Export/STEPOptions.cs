/*
 * Holds the STEP export settings; the constructor selects AP242 and turns on PMI, attributes and
 * tessellated PMI. It leaves NURBS conversion, wireframe, name shortening and curves off.
 */
namespace SpinFire.IO.Options.Export;

public sealed class STEPOptions
{
    /// <summary>
    /// These first two switches also appear in IGESOptions, with the same false starting values.
    /// </summary>
    public bool AnalyticsAsNURBS { get; set; }

    public bool FacetedAsWireframe { get; set; }

    public STEPFormat Format { get; set; }

    public bool NameShortening { get; set; }

    public bool OnlyVisible { get; set; }

    public bool Curves { get; set; }

    public bool PMI { get; set; }

    public bool Attributes { get; set; }

    public bool PMIAsTessellated { get; set; }

    public STEPOptions()
    {
        AnalyticsAsNURBS	= false;
        FacetedAsWireframe	= false;
        Format				= STEPFormat.AP242;
        NameShortening		= false;
        OnlyVisible			= true;
        Curves				= false;
        PMI					= true;
        Attributes			= true;
        PMIAsTessellated	= true;
    }
}
