/*
 * Six packing orientations: three axis-aligned variants and three minimum-box variants.
 */
namespace SpinFire.Viewer.ViewModels.Packing
{
    public enum PackingOrientationType
    {
        AxisAligned1,
        AxisAligned2,
        AxisAligned3,
        MinimumBox1,
        MinimumBox2,
        MinimumBox3,
    }
}
