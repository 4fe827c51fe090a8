// Stand-in for LiveCharts.Wpf (not served by any registry here): only the members SymeNia uses; it does not draw charts.
using LiveCharts.Definitions.Charts;
using LiveCharts.Definitions.Series;

namespace LiveCharts
{
    public class ChartPoint
    {
        public double Y { get; set; }

        // The point's share of its chart's total (0..1).
        public double Participation { get; set; }

        public IChartView ChartView { get; set; }

        public ISeriesView SeriesView { get; set; }
    }
}
