// Stand-in for LiveCharts.Wpf (not served by any registry here): only the members SymeNia uses; it does not draw charts.
using System;
using System.ComponentModel;
using System.Windows;
using LiveCharts.Definitions.Series;

namespace LiveCharts.Wpf
{
    public class PieSeries : FrameworkElement, ISeriesView
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(PieSeries));

        public static readonly DependencyProperty ValuesProperty =
            DependencyProperty.Register(nameof(Values), typeof(IChartValues), typeof(PieSeries));

        public static readonly DependencyProperty DataLabelsProperty =
            DependencyProperty.Register(nameof(DataLabels), typeof(bool), typeof(PieSeries));

        public static readonly DependencyProperty LabelPointProperty =
            DependencyProperty.Register(nameof(LabelPoint), typeof(Func<ChartPoint, string>), typeof(PieSeries));

        public static readonly DependencyProperty PushOutProperty =
            DependencyProperty.Register(nameof(PushOut), typeof(double), typeof(PieSeries));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        [TypeConverter(typeof(ChartValuesConverter))]
        public IChartValues Values
        {
            get { return (IChartValues)GetValue(ValuesProperty); }
            set { SetValue(ValuesProperty, value); }
        }

        public bool DataLabels
        {
            get { return (bool)GetValue(DataLabelsProperty); }
            set { SetValue(DataLabelsProperty, value); }
        }

        public Func<ChartPoint, string> LabelPoint
        {
            get { return (Func<ChartPoint, string>)GetValue(LabelPointProperty); }
            set { SetValue(LabelPointProperty, value); }
        }

        public double PushOut
        {
            get { return (double)GetValue(PushOutProperty); }
            set { SetValue(PushOutProperty, value); }
        }
    }
}
