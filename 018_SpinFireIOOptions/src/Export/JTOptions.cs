/*
 * Holds the JT export settings; the constructor picks geometry with tessellation and the JT81
 * version, with PMI off and only visible items.
 */
namespace SpinFire.IO.Options.Export;

public sealed class JTOptions
{
    public JTContent Content { get; set; }

    public bool PMI { get; set; }

    public bool OnlyVisible { get; set; }

    public JTVersion JTVersion { get; set; }

    public JTOptions()
    {
        Content				= JTContent.GeometryAndTessellation;
        PMI					= false;
        OnlyVisible			= true;
        JTVersion			= JTVersion.JT81;
    }
}
