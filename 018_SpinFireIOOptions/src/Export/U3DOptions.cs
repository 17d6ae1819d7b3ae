/*
 * Holds the U3D export settings, with the same Compression 0 and ECMA1 starting values as
 * PDF3DOptions and OnlyVisible on.
 */
namespace SpinFire.IO.Options.Export;

public sealed class U3DOptions
{
    public byte Compression { get; set; }

    public U3DVersion Version { get; set; }

    public bool OnlyVisible { get; set; }

    public U3DOptions()
    {
        Compression			= 0;
        Version				= U3DVersion.ECMA1;
        OnlyVisible			= true;
    }
}
