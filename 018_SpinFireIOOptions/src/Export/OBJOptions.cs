/*
 * Holds the OBJ export settings; the constructor turns OnlyVisible on.
 */
namespace SpinFire.IO.Options.Export;

public sealed class OBJOptions
{
    public bool OnlyVisible { get; set; }

    public OBJOptions()
    {
        OnlyVisible = true;
    }
}
