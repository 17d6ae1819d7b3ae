/*
 * Reuses distance options unchanged, so DistanceType starts at CenterLine.
 */
namespace SpinFire.UI.Graphics.Operators.Markups.Linear.Options
{
    public class ArcCenterToItemOperatorOptions : DistanceOperatorOptions
    {
    }
}
