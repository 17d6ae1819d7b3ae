/*
 * Holds the VRML export settings; the constructor turns OnlyVisible on.
 */
namespace SpinFire.IO.Options.Export;

public sealed class VRMLOptions
{
    public bool OnlyVisible { get; set; }

    public VRMLOptions()
    {
        OnlyVisible = true;
    }
}
