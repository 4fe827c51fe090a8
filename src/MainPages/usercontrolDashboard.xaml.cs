/*
 * Shows invoice totals and a pie chart of invoice types once the control loads. UserControl_Loaded
 * reads every count from one unit of work and writes three totals into text blocks. It then places
 * four per-type counts into the chart series whose titles match. Clicking a slice pushes that
 * slice out and pulls the others back in.
 */
using SymeNia.Models;
using LiveCharts;
using LiveCharts.Definitions.Series;
using LiveCharts.Helpers;
using LiveCharts.Wpf;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Color = System.Windows.Media.Color;

namespace SymeNia.MainPages
{
    /// <summary>
    /// Interaction logic for UserControlDashboard.xaml
    /// </summary>
    public partial class usercontrolDashboard : UserControl
    {
       

        public usercontrolDashboard()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Builds four pie series with the same titles that UserControl_Loaded matches. Each series
        /// starts with a single value of 0 and has data labels on. SelectedValue starts at 30.
        /// </summary>
        public class ChartViewModel
        {
            public ObservableCollection<PieSeries> ChartValues { get; set; }
            public int SelectedValue { get; set; }

            public ChartViewModel()
            {
                ChartValues = new ObservableCollection<PieSeries>
               {

                    new PieSeries{Title = "فروش", Values = new ChartValues<int>{0}, DataLabels=true},

                    new PieSeries{Title = "اصلاحی", Values = new ChartValues<int>{0}, DataLabels=true},

                    new PieSeries{Title = "ابطالی", Values = new ChartValues<int>{0}, DataLabels=true},

                    new PieSeries{Title = "برگشت از فروش", Values = new ChartValues<int>{0}, DataLabels=true},
               };

                SelectedValue = 30;
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The unit of work is disposed when the using block ends, so every count is read
            // inside it.
            using (var _context = new UnitOfWork(AppSetting.DbName))
            {

                int countAll = _context.InvoiceRepository.GetCount();
                int countAccept = _context.InvoiceRepository.GetCountAccept();
                int countReject = _context.InvoiceRepository.GetCountReject();


                // Positive values group thousands, so 12345 shows as "12,345"; negative values use
                // the second section, so -1500 shows as "-1,500". An int has no fraction, so ".##"
                // adds nothing.
                lblAllInvoce.Text = countAll.ToString("#,##0.##;-#,##0");
                lblAcceptInvoce.Text = countAccept.ToString("#,##0.##;-#,##0");
                lblRejectInvoce.Text = countReject.ToString("#,##0.##;-#,##0");


                #region Chart

                int countForush = _context.InvoiceRepository.GetCountForush();
                int countEslah = _context.InvoiceRepository.GetCountEslah();
                int countEbtal = _context.InvoiceRepository.GetCountEbtal();
                int countBargasht = _context.InvoiceRepository.GetCountBargasht();
                // Shows the value and its share of the whole: Y of 25 with participation 0.25
                // gives "25 (25.00%)", with the percent text depending on the current culture.
                PointLabel = chartPoint =>
                string.Format("{0} ({1:P})", chartPoint.Y, chartPoint.Participation);
                // PointLabel has no change notification, so it is set before DataContext, when
                // bindings first read it.
                DataContext = this;
                // Series are matched by exact title, and a matched series gets a new single-value
                // collection. A series with any other title keeps its values.
                foreach (var item in chartMozoo.Series)
                {
                    if (item.Title == "فروش")
                    {
                        item.Values = new ChartValues<int> { countForush };
                    }
                    else if (item.Title == "اصلاحی")
                    {
                        item.Values = new ChartValues<int> { countEslah };
                    }
                    else if (item.Title == "ابطالی")
                    {
                        item.Values = new ChartValues<int> { countEbtal };
                    }
                    else if (item.Title == "برگشت از فروش")
                    {
                        item.Values = new ChartValues<int> { countBargasht };
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Stays null until UserControl_Loaded assigns it.
        /// </summary>
        public Func<ChartPoint, string> PointLabel { get; set; }

        /// <summary>
        /// All slices are reset to a PushOut of 0 before the clicked slice is set to 8, so only one
        /// slice is offset at a time.
        /// </summary>
        private void Chart_OnDataClick(object sender, ChartPoint chartpoint)
        {
            foreach (PieSeries series in ((PieChart)chartpoint.ChartView).Series)
            {
                series.PushOut = 0;
            }
            var selectedSeries = (PieSeries)chartpoint.SeriesView;
            selectedSeries.PushOut = 8;
        }
    }
}
