// Stand-in for DevExpress namespaces that the desktop app imports but uses no type from: each
// holds only an internal marker so that the using directives compile.
namespace DevExpress.Data.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.XtraPrinting
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.XtraEditors.Mask
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.XtraEditors.Filtering
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.XtraGrid.Repository
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
    internal static class NamespaceMarker
    {
    }
}
