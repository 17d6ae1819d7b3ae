// Stand-in for ICSharpCode.AvalonEdit (not served by any registry), written from the callers in
// this repository: the callers only import this namespace without naming a type from it, so the
// namespace exists and holds nothing else.
namespace ICSharpCode.AvalonEdit.Search
{
    internal static class NamespaceMarker
    {
    }
}
