// Stand-in for Xceed.Wpf.Toolkit.PropertyGrid.Editors, written from the callers in this
// repository: one view imports the namespace without naming a type from it, so the namespace
// exists and holds nothing else.
namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    internal static class NamespaceMarker
    {
    }
}
