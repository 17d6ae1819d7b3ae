/*
 * Names two chord limits; Ratio is 0, so it is the default value of this enum.
 */
namespace SpinFire.IO.Options;

public enum TessellationChordLimit
{
    Height = 1,
    Ratio = 0
}
