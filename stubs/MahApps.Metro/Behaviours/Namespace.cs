// Stand-in for MahApps.Metro: the callers import MahApps.Metro and MahApps.Metro.Behaviours
// without naming a type from them, so the namespaces exist and hold nothing else.
namespace MahApps.Metro
{
    internal static class NamespaceMarker
    {
    }
}

namespace MahApps.Metro.Behaviours
{
    internal static class NamespaceMarker
    {
    }
}
