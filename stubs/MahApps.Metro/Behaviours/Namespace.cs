// Stand-in for MahApps.Metro: the callers import MahApps.Metro, MahApps.Metro.Behaviours and
// MahApps.Metro.Controls.Dialogs without naming a type from them, so the namespaces exist and hold nothing else.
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

namespace MahApps.Metro.Controls.Dialogs
{
    internal static class NamespaceMarker
    {
    }
}
