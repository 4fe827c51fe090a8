using SymeNia.AddPages;
using SymeNia.Models;
using SymeNia.UtilityPages;
using SymeNia.ViewModels;
using MahApps.Metro.IconPacks;
using Microsoft.Win32;
using OfficeOpenXml;
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace SymeNia.MainPages
{
    /// <summary>
    /// Interaction logic for UserControlCustomer.xaml
    /// </summary>
    public partial class usercontrolCustomer : UserControl
    {
        #region Properties 
        int CountAllCustomer;
        private int pageSize { get; set; } = 100;
        private int currentPage { get; set; } = 1;
        private int pageCount { get; set; } = 1;
        bool filteredData;

        private Button previousTabButtonClicked = null;
        private Style previousTabButtonStyle = null;
        #endregion
        private int filterStatus = -1;
        public usercontrolCustomer()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            icoSearch.Visibility = Visibility.Collapsed;

            RefreshGrid();
            ChangeBackgroundTabButton(tabAllCustomer);
            InitializeFilterTimer();
        }
        public void RefreshGrid()
        {
            datagridCustomer.ItemsSource = null;
            using (var _context = new UnitOfWork(AppSetting.DbName))
            {
                CountAllCustomer = _context.CustomerRepository.GetCount();
                lblCount.Text = CountAllCustomer.ToString();
            }



            currentPage = 1;
            pageCount = (int)Math.Ceiling((double)CountAllCustomer / pageSize);
            CreatePagination();
            if (CountAllCustomer > 0)
            {
                PageButton_Click(stkPagingButtons.Children[currentPage - 1], new RoutedEventArgs());

            }
        }
        #region Paginaion
        private void CreatePagination()
        {

            stkPagingButtons.Children.Clear();
            if (pageCount <= 16)
            {
                for (int i = 1; i <= pageCount; i++)
                {

                    Button btn = new Button();
                    btn.Content = i.ToString();
                    btn.Tag = i;

                    btn.Style = i == currentPage ? (Style)Application.Current.Resources["pagingButtonSelect"] : (Style)Application.Current.Resources["pagingButton"];
                    btn.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(btn);
                }
            }
            else
            {

                bool isLeftDots = true;
                bool isRightDots = true;
                int middlePage = pageCount / 2;

                int leftStart = 1;
                int leftEnd = 5;
                int middleStart = middlePage - 2;
                int middleEnd = middlePage + 2;
                int rightStart = pageCount - 5;
                int rightEnd = pageCount;

                if (currentPage > rightStart - 4)
                {
                    isRightDots = false;

                }
                if (currentPage < leftEnd + 4)
                {
                    isLeftDots = false;
                }
                if (currentPage <= leftEnd + 3)
                {
                    middleStart = leftEnd + 1;
                    middleEnd = leftEnd + 5;
                }
                if (currentPage >= rightStart - 3)
                {
                    middleStart = rightStart - 5;
                    middleEnd = rightStart - 1;
                }
                if (currentPage > leftEnd + 3 && currentPage < rightStart - 3)
                {
                    middleStart = currentPage - 2;
                    middleEnd = currentPage + 2;
                }
                for (int i = leftStart; i <= leftEnd; i++)
                {
                    Button btn = new Button();
                    btn.Content = i.ToString();
                    btn.Tag = i;
                    btn.Style = i == currentPage ? (Style)Application.Current.Resources["pagingButtonSelect"] : (Style)Application.Current.Resources["pagingButton"];
                    btn.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(btn);
                }
                if (isLeftDots)
                {
                    TextBlock tb = new TextBlock();
                    tb.Text = "...";
                    tb.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#6c7682"));
                    tb.VerticalAlignment = VerticalAlignment.Center;
                    tb.FontSize = 15;
                    tb.Margin = new Thickness(10, 5, 10, 5);
                    stkPagingButtons.Children.Add(tb);
                }
                for (int i = middleStart; i <= middleEnd; i++)
                {
                    Button btn = new Button();
                    btn.Content = i.ToString();
                    btn.Tag = i;
                    btn.Style = i == currentPage ? (Style)Application.Current.Resources["pagingButtonSelect"] : (Style)Application.Current.Resources["pagingButton"];

                    btn.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(btn);
                }
                if (isRightDots)
                {
                    TextBlock tb = new TextBlock();
                    tb.Text = "...";
                    tb.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#6c7682"));
                    tb.VerticalAlignment = VerticalAlignment.Center;
                    tb.FontSize = 15;
                    tb.Margin = new Thickness(10, 5, 10, 5);
                    stkPagingButtons.Children.Add(tb);
                }
                for (int i = rightStart; i <= rightEnd; i++)
                {
                    Button btn = new Button();
                    btn.Content = i.ToString();
                    btn.Tag = i;
                    btn.Style = i == currentPage ? (Style)Application.Current.Resources["pagingButtonSelect"] : (Style)Application.Current.Resources["pagingButton"];

                    btn.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(btn);
                }
            }
        }
        private void PageButton_Click(object sender, RoutedEventArgs e)
        {

            var pageNumber = (int)((Button)sender).Tag;
            currentPage = pageNumber;
            var start = (pageNumber - 1) * pageSize;
            if (filteredData)
            {
                using (var _context = new UnitOfWork(AppSetting.DbName))
                {


                    var customer = new ObservableCollection<CustomerViewModel.ForList>(_context.CustomerRepository.GetByFilter(txtFilter.Text, start, pageSize, filterStatus));
                    datagridCustomer.ItemsSource = customer;
                    pageCount = (int)Math.Ceiling((double)_context.CustomerRepository.GetCountForList(txtFilter.Text, filterStatus) / pageSize);
                }
            }
            else
            {
                using (var _context = new UnitOfWork(AppSetting.DbName))
                {


                    var customer = new ObservableCollection<CustomerViewModel.ForList>(_context.CustomerRepository.GetAllForList(start, pageSize, filterStatus).ToList());
                    datagridCustomer.ItemsSource = customer;
                    pageCount = (int)Math.Ceiling((double)_context.CustomerRepository.GetCountForList("", filterStatus) / pageSize);
                }
            }
            if (CountAllCustomer > pageSize)
            {
                CreatePagination();
            }
        }
        #endregion

        #region Operation
        public void btnAddCustomer_Click(object sender, RoutedEventArgs e)
        {
            AddCustomer window = new AddCustomer()
            {
                ShowInTaskbar = false,
                Owner = Application.Current.MainWindow,
                IDCustomer = 0

            };
            window.OpenForm();
            window.Show();

        }
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = (CustomerViewModel.ForList)datagridCustomer.SelectedItem;
            if (selectedItem != null)
            {
                var iD = selectedItem.ID;
                AddCustomer window = new AddCustomer()
                {
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    IDCustomer = iD
                };
                window.OpenForm();

                window.ShowDialog();

            }
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var selectedItem = (CustomerViewModel.ForList)datagridCustomer.SelectedItem;
            if (selectedItem != null)
            {
                winMessageDialog win = new winMessageDialog(true, "هشدار", "آیا از حذف  " + selectedItem.CustomerName + "  اطمینان دارید ؟", "warning");
                win.ShowDialog();
                if (win.DialogResult == true)
                {
                    using (var _context = new UnitOfWork(AppSetting.DbName))
                    {
                        if (_context.CustomerRepository.CheckUseInInvoice(selectedItem.Code))
                        {
                            new winMessageDialog(false, "هشدار", "حذف  " + selectedItem.CustomerName + "  به دلیل استفاده در فاکتورها امکان پذیر نمی باشد", "warning").ShowDialog();
                        }
                        else
                        {
                            _context.CustomerRepository.DeleteById(selectedItem.ID);
                            _context.CustomerRepository.Save();
                            MainWindow window = (MainWindow)Application.Current.MainWindow;
                            window.frmMain.NavigationService.Navigate(null);
                            window.frmMain.NavigationService.Navigate(new MainPages.usercontrolCustomer());
                        }
                    }
                }
            }
          
        }
        #endregion

        #region Import\Export
        private void btnImportFormExcel_Click(object sender, RoutedEventArgs e)
        {
            new UtilityPages.winImportCustomer()
            {
                ShowInTaskbar=false,
                Owner=Application.Current.MainWindow
            }.ShowDialog();
        }

        private void btnExportFormExcel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string folderName = null;

                OpenFileDialog op = new OpenFileDialog()
                {
                    Title = "یک پوشه جهت ذخیره فایل اکسل را انتخاب نمایید",
                    CheckFileExists = false,
                    CheckPathExists = true,
                    FileName = "انتخاب پوشه"
                };
                if (op.ShowDialog() == true)
                {
                    folderName = Path.GetDirectoryName(op.FileName);

                    using (ExcelPackage pck = new ExcelPackage())
                    {
                        ExcelWorksheet ws = pck.Workbook.Worksheets.Add("طرف حساب های نرم افزار SYMENIA");
                        List<CustomerViewModel.ForExportExcel> Source;
                        using (var _context = new UnitOfWork(AppSetting.DbName))
                        {
                            Source = _context.CustomerRepository.GetAllForExportExcel().ToList();
                        }
                        var headerRow = ws.Cells[1, 1, 1, typeof(CustomerViewModel.ForExportExcel).GetProperties().Length];

                        int col = 1;
                        foreach (PropertyInfo pr in typeof(CustomerViewModel.ForExportExcel).GetProperties())
                        {
                            ws.Cells[1, col].Value = Utilities.GetDisplayName<CustomerViewModel.ForExportExcel>(null, pr.Name);
                            col++;
                        }
                        int row = 2;
                        foreach (var o in Source)
                        {
                            for (int i = 0; i < o.GetType().GetProperties().Length; i++)
                            {

                                ws.Cells[row, i + 1].Value = o.GetType().GetProperties()[i].GetValue(o);

                            }
                            row++;
                        }
                        pck.SaveAs(new FileInfo(Path.Combine(folderName, "طرف حساب های نرم افزار SYMENIA.xlsx")));
                    }
                    new winMessageDialog(false, "عملیات موفق", "فایل اکسل با موفقیت در مسیر انتخابی ایجاد شد", "success").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(false, "خطا", "ایحاد فایل اکسل با خطا مواجه شد" + Environment.NewLine + ex.Message, "error").ShowDialog();
            }

        }
        #endregion

        #region Print
        private void btnPrintList_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<CustomerViewModel.ForExportExcel> Source;
                using (var _context = new UnitOfWork(AppSetting.DbName))
                {
                    Source = _context.CustomerRepository.GetAllForExportExcel().ToList();
                }
                StiReport mreport = new StiReport();
                string filepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Prints\CustomerList.mrt");
                if (File.Exists(filepath))
                {

                    mreport.Load(filepath);
                    mreport.RegData("DsCustomer", Source);
                    mreport.ShowWithWpf();
                }
                else
                {
                    new winMessageDialog(false, "خطا", "خطا در بارگذاری فایل چاپ" + Environment.NewLine + "فایل چاپ موجود نمی باشد", "error").ShowDialog();
                }

            }
            catch (Exception ex)
            {
                new winMessageDialog(false, "خطا", "خطا در آماده سازی فایل چاپ" + Environment.NewLine + ex.Message, "error").ShowDialog();
            }
        }
        #endregion

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            if (currentPage > 1)
            {

                PageButton_Click(new Button()
                {
                    Tag = currentPage - 1
                }, new RoutedEventArgs());


            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (currentPage < pageCount)
            {
                PageButton_Click(new Button()
                {
                    Tag = currentPage + 1
                }, new RoutedEventArgs());


            }
        }

        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            filterTimer.Stop();
            filterTimer.Start();
            icoSearch.Visibility = Visibility.Visible;

        }
        private void ChangeBackgroundTabButton(object sender)
        {
            var button = sender as Button;

            if (button == previousTabButtonClicked)
            {
                return;
            }

            if (previousTabButtonClicked != null)
            {

                previousTabButtonClicked.Style = previousTabButtonStyle;
            }

            previousTabButtonClicked = button;

            previousTabButtonStyle = button.Style;

            button.Style = (Style)Application.Current.Resources["tabButtonClick"];
        }
        private void tabAllCustomer_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabAllCustomer);
            filterStatus = -1;
            if (CountAllCustomer > 0)
            {
                PageButton_Click(new Button() { Tag = 1 }, new RoutedEventArgs());

            }
        }
        private void tabActiveCustomer_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabActiveCustomer);
            filterStatus = 1;
            if (CountAllCustomer > 0)
            {
                PageButton_Click(new Button() { Tag = 1 }, new RoutedEventArgs());

            }
        }

        private void tabDisableCustomer_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabDisableCustomer);
            filterStatus = 0;
            if (CountAllCustomer > 0)
            {
                PageButton_Click(new Button() { Tag = 1 }, new RoutedEventArgs());

            }
        }

        #region Filter Timer
        DispatcherTimer filterTimer;
        private void InitializeFilterTimer()
        {
            filterTimer = new DispatcherTimer();
            filterTimer.Interval = TimeSpan.FromSeconds(2);
            filterTimer.Tick += FilterTimer_Tick;
          

        }
        private void FilterTimer_Tick(object sender, EventArgs e)
        {
            filterTimer.Stop();
            ApplyFilter();
            icoSearch.Visibility = Visibility.Collapsed;
        }

        private void ApplyFilter()
        {
            currentPage = 1;
            if (txtFilter.Text != "")
            {
                filteredData = true;

            }
            else
            {
                filteredData = false;
                
            }

            if (CountAllCustomer > 0)
            {
                PageButton_Click(new Button() { Tag = currentPage }, new RoutedEventArgs());
            }
        }
        #endregion
    }
}
