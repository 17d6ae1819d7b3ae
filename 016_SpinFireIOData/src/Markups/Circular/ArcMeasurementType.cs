/*
 * Chooses which arc measurement to show: diameter, radius, arc length or all.
 */
namespace SpinFire.IO.Data.Markups.Circular
{
    public enum ArcMeasurementType { Diameter, Radius, ArcLength, All }
}
