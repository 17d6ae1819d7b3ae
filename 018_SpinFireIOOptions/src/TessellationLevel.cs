/*
 * Levels run from ExtraLow as 0 up to Custom as 5, so ExtraLow is the default value.
 */
namespace SpinFire.IO.Options;

public enum TessellationLevel
{
    ExtraLow,
    Low,
    Medium,
    High,
    ExtraHigh,
    Custom
}
