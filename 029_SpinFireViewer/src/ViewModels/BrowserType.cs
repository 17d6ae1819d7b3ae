/*
 * Lists six browser kinds, from Assembly to Segments.
 */
namespace SpinFire.Viewer.ViewModels
{
    public enum BrowserType
    {
        Assembly,
        Drawing,
        Markups,
        Annotations,
        Views,
        Segments,
    }
}
