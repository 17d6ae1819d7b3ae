/*
 * Holds the IGES export switches; the constructor turns every conversion switch off and only
 * OnlyVisible on.
 */
namespace SpinFire.IO.Options.Export;

public sealed class IGESOptions
{
    public bool AnalyticsAsNURBS { get; set; }

    public bool FacetedAsWireframe { get; set; }

    public bool Tessellation { get; set; }

    public bool SolidsAsFaces { get; set; }

    public bool OnlyVisible { get; set; }

    /// <summary>
    /// AnalyticsAsNURBS, FacetedAsWireframe and OnlyVisible have the same names and starting values
    /// in STEPOptions.
    /// </summary>
    public IGESOptions()
    {
        AnalyticsAsNURBS	= false;
        FacetedAsWireframe	= false;
        OnlyVisible			= true;
        SolidsAsFaces		= false;
        Tessellation		= false;
    }
}
