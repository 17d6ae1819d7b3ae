/*
 * Lists the view layout arrangements, from a single view to custom or dynamic ones.
 */
namespace SpinFire.IO.Data.Layouts
{
    public enum LayoutType
    {
        Single, TwoHorizontal, TwoVertical, ThreeOne, Four, Custom, Dynamic
    }
}
