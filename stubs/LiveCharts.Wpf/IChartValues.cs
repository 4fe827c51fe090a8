// Stand-in for LiveCharts.Wpf (not served by any registry here): only the members SymeNia uses; it does not draw charts.
using System.Collections;

namespace LiveCharts
{
    public interface IChartValues : IList
    {
    }
}
