/*
 * Chooses which section cut measurement to report: area, centroid, perimeter or all.
 */
namespace SpinFire.IO.Data.Markups.Sectioning
{
    public enum SectionCutMeasurementType { Area, Centroid, Perimeter, All }
}
