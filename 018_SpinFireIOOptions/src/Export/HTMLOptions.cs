/*
 * Holds the HTML export settings; the constructor turns OnlyVisible on.
 */
namespace SpinFire.IO.Options.Export;

public sealed class HTMLOptions
{
    public bool OnlyVisible { get; set; }

    public HTMLOptions()
    {
        OnlyVisible = true;
    }
}
