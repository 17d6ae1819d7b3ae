/*
 * Two view kinds: User and CAD.
 */
namespace SpinFire.Viewer.ViewModels
{
    public enum ViewType
    {
        User,
        CAD
    }
}
