/// <summary>
/// Holds shared compile-time constants. These are five feature flags, all false; neutral scale,
/// offset, rotation and weight values; a null point array; and Round as the default join style. The
/// unit conversions fit together: PointsPerCentimeter is 72 / 2.54 and MillimetersPerPoint is 25.4
/// / 72. LineWidthSteps holds seven widths, each twice the one before it.
/// </summary>
internal static class UnitConstants
{
    public const bool DisableShadows = false;
    public const bool DisableGlow = false;
    public const bool UseLegacyRendering = false;
    public const bool ForceSoftware = false;
    public const bool EnableDebugOverlay = false;
    public const float FullScale = 1f;
    public const float NoOffset = 0.0f;
    public const float NoRotation = 0.0f;
    public const float UnitWeight = 1f;
    public const float ZeroWeight = 0.0f;
    public const SpinFire.LinearAlgebra.Primitives.Point2F[] EmptyPoints = null;
    public const JoinStyle DefaultLineStyle = JoinStyle.Round;
    public const float MillimetersPerInch = 25.4f;
    public const float CentimetersPerInch = 2.54f;
    public const float PointsPerInch = 72f;
    public const float PointsPerCentimeter = 28.346457f;
    public const float MillimetersPerPoint = 0.35277778f;
    public static readonly double[] LineWidthSteps = new double[7]
    {
      0.08819444199127187,
      0.17638888398254374,
      0.3527777679650875,
      0.705555535930175,
      1.41111107186035,
      2.8222221437207,
      5.6444442874414
    };
}
