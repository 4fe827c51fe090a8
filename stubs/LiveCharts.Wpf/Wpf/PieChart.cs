// Stand-in for LiveCharts.Wpf (not served by any registry here): only the members SymeNia uses; it does not draw charts.
using System.Windows;
using System.Windows.Controls;
using LiveCharts.Definitions.Charts;

namespace LiveCharts.Wpf
{
    public class PieChart : Control, IChartView
    {
        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register(nameof(Series), typeof(SeriesCollection), typeof(PieChart));

        public static readonly DependencyProperty LegendLocationProperty =
            DependencyProperty.Register(nameof(LegendLocation), typeof(LegendLocation), typeof(PieChart));

        public static readonly DependencyProperty HoverableProperty =
            DependencyProperty.Register(nameof(Hoverable), typeof(bool), typeof(PieChart));

        public PieChart()
        {
            SetCurrentValue(SeriesProperty, new SeriesCollection());
        }

#pragma warning disable CS0067 // Never raised: the stand-in draws no slices that could be clicked.
        public event DataClickHandler DataClick;
#pragma warning restore CS0067

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        public LegendLocation LegendLocation
        {
            get { return (LegendLocation)GetValue(LegendLocationProperty); }
            set { SetValue(LegendLocationProperty, value); }
        }

        public bool Hoverable
        {
            get { return (bool)GetValue(HoverableProperty); }
            set { SetValue(HoverableProperty, value); }
        }
    }
}
