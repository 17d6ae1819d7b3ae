/*
 * Names the three tree sources: assembly, annotations and views.
 */
namespace SpinFire.Viewer.Messages
{
    public enum TreeSourceType
    {
        Assembly,
        Annotations,
        Views
    }
}
