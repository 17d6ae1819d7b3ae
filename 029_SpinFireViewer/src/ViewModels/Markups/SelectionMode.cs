/*
 * Markup selection scopes; Packing.SelectionMode is a separate enum with the same name.
 */
namespace SpinFire.Viewer.ViewModels.Markups
{
    public enum SelectionMode
    {
        AllParts,
        Parts,
        Surfaces,
        Custom
    }
}
