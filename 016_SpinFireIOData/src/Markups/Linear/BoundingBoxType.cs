/*
 * Chooses between a minimum bounding box and an axis-aligned one.
 */
namespace SpinFire.IO.Data.Markups.Linear
{
    public enum BoundingBoxType
    {
        Minimum, AxisAligned
    }
}
