// Stand-in for the Windows API Code Pack's Shell, Shell.PropertySystem and Taskbar namespaces:
// the desktop app imports them but uses none of their types, so each holds only an internal
// marker that lets the using directives compile.
namespace Microsoft.WindowsAPICodePack.Shell
{
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    internal static class NamespaceMarker
    {
    }
}
