// Stand-in for the report engine's viewer object model namespace
// (CrystalDecisions.CrystalReports.ViewerObjectModel), which the desktop app imports but whose
// members it does not call.
namespace CrystalDecisions.CrystalReports.ViewerObjectModel
{
    internal static class ViewerObjectModel
    {
    }
}
