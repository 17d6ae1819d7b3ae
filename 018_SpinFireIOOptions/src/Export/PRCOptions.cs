/*
 * Holds the PRC export settings; the constructor starts with no B-rep compression and every
 * removal and compression switch off, leaving only OnlyVisible on.
 */
namespace SpinFire.IO.Options.Export;

public sealed class PRCOptions
{
    public PRCBRepCompression BRepCompression { get; set; }

    public bool AttributeRemoval { get; set; }

    public bool BRepRemoval { get; set; }

    public bool OnlyVisible { get; set; }

    public bool TessellationCompression { get; set; }

    public PRCOptions()
    {
        BRepCompression			= PRCBRepCompression.None;
        AttributeRemoval		= false;
        BRepRemoval				= false;
        OnlyVisible				= true;
        TessellationCompression	= false;
    }
}
