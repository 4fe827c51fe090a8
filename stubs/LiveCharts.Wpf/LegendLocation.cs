// Stand-in for LiveCharts.Wpf (not served by any registry here): only the members SymeNia uses; it does not draw charts.
namespace LiveCharts
{
    public enum LegendLocation
    {
        None,
        Top,
        Right,
        Bottom,
        Left
    }
}
