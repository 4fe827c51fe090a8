// Stand-in for LiveCharts.Wpf (not served by any registry here): only the members SymeNia uses; it does not draw charts.
using System.Collections.ObjectModel;

namespace LiveCharts
{
    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
    }
}
