/*
 * Markup group kinds: None is zero, and each other member is a distinct single bit.
 */
namespace SpinFire.Graphics.Models.Markups
{
    public enum GroupType
    {
        None = 0,
        Notes = 1,
        Dimensions = 1 << 1,
        CoordinateSystems = 1 << 2,
        Placeholder = 1 << 3,
        Stamps = 1 << 4,
        Shapes = 1 << 5, Annotation = 1 << 6
    }
}
