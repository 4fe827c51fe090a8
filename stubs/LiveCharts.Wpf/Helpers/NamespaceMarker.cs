// Stand-in for LiveCharts.Wpf (not served by any registry here): only the members SymeNia uses; it does not draw charts.
namespace LiveCharts.Helpers
{
    // SymeNia imports LiveCharts.Helpers but uses nothing from it; this type only makes the namespace exist.
    internal static class NamespaceMarker
    {
    }
}
