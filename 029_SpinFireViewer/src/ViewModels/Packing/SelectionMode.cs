/*
 * Packing selection with two choices, separate from the markup SelectionMode.
 */
namespace SpinFire.Viewer.ViewModels.Packing
{
    public enum SelectionMode
    {
        AllParts,
        Custom
    }
}
