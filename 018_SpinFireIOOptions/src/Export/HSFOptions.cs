/*
 * Holds the HSF export compression settings as pairs of a numeric level and an Enabled flag. The
 * constructor turns every flag on and gives each level a preset value.
 */
namespace SpinFire.IO.Options.Export;

public sealed class HSFOptions
{
    public uint VertexCompression { get; set; }

    public bool VertexCompressionEnabled { get; set; }

    public uint ParameterCompression { get; set; }

    public bool ParameterCompressionEnabled { get; set; }

    public uint NormalCompression { get; set; }

    public bool NormalCompressionEnabled { get; set; }

    public uint IndexCompression { get; set; }

    public bool IndexCompressionEnabled { get; set; }

    /// <summary>
    /// Unlike the other levels, which are unsigned integers, this one is a float; the constructor
    /// sets it to 3f / 4f, that is 0.75.
    /// </summary>
    public float ImageCompression { get; set; }

    public bool ImageCompressionEnabled { get; set; }

    public bool ConnectivityCompressionEnabled { get; set; }

    public uint ColorCompression { get; set; }

    public bool ColorCompressionEnabled { get; set; }

    /// <summary>
    /// Each flag and its level are separate properties, so switching a flag off leaves its level
    /// unchanged.
    /// </summary>
    public HSFOptions()
    {
        ColorCompressionEnabled			= true;
        ColorCompression				= 24;

        ConnectivityCompressionEnabled	= true;
        ImageCompressionEnabled			= true;
        ImageCompression				= 3f / 4f;
        IndexCompressionEnabled			= true;
        IndexCompression				= 8;
        NormalCompressionEnabled		= true;
        NormalCompression				= 10;
        ParameterCompressionEnabled		= true;
        ParameterCompression			= 8;
        VertexCompressionEnabled		= true;
        VertexCompression				= 24;
    }
}
