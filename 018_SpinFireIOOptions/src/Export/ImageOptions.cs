/*
 * Holds the image export settings; the constructor presets a 1024 by 768 size at resolution 100,
 * not vectorized and not WYSIWYG.
 */
namespace SpinFire.IO.Options.Export;

public sealed class ImageOptions
{
    public float Resolution { get; set; }

    public bool Vectorized { get; set; }

    public bool WYSIWYG { get; set; }

    public float Width { get; set; }

    public float Height { get; set; }

    public bool KeepAspectRatio { get; set; }

    public ImageOptions()
    {
        WYSIWYG				= false;
        Resolution			= 100;
        Vectorized			= false;
        // 1024 by 768 is a 4:3 ratio, and KeepAspectRatio starts true.
        Width				= 1024;
        Height				= 768;
        KeepAspectRatio		= true;
    }
}
