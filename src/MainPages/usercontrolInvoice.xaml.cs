using SymeNia.AddPages;
using SymeNia.Models;
using SymeNia.ViewModels;
using MahApps.Metro.IconPacks;
using Microsoft.Win32;
using OfficeOpenXml;
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using TaxCollectData.Library.Business;

namespace SymeNia.MainPages
{
    /// <summary>
    /// Interaction logic for usercontrolInvoice.xaml
    /// </summary>
    public partial class usercontrolInvoice : System.Windows.Controls.UserControl
    {
        Button previousTabButtonClicked;
        Style previousTabButtonStyle;
        public System.Collections.ObjectModel.ObservableCollection<SymeNia.ViewModels.InvoiceListViewModel> listInvoice = new System.Collections.ObjectModel.ObservableCollection<SymeNia.ViewModels.InvoiceListViewModel>();
        private DispatcherTimer filterTimer;
        private int filterStatus = -1;
        private int CountAllInvoice;
        private int pageSize = 100; // تعداد نمایش در هر صفحه
        private int currentPage = 1; // صفحه جاری
        private int pageCount = 1; // تعداد صفحات
        private bool filteredData = false;
        public usercontrolInvoice()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            icoSearch.Visibility = System.Windows.Visibility.Hidden;
            RefreshGrid();
            ChangeBackgroundTabButton(tabAllInvoice);
            InitializeFilterTimer();
        }
        private void RefreshGrid()
        {
            datagridInvoice.ItemsSource = null;
            using (UnitOfWork unit = new UnitOfWork(SymeNia.Models.AppSetting.DbName))
            {
                CountAllInvoice = unit.InvoiceRepository.GetCount();
                lblCount.Text = CountAllInvoice.ToString();
            }
            currentPage = 1;
            pageCount = (int)Math.Ceiling((double)CountAllInvoice / pageSize);
            CreatePagination();
            if (CountAllInvoice > 0)
            {
                PageButton_Click((Button)stkPagingButtons.Children[currentPage - 1], new RoutedEventArgs());
            }
        }
        private void CreatePagination()
        {
            stkPagingButtons.Children.Clear();

            // ایجاد دکمه‌های صفحه‌بندی
            if (pageCount <= 16)
            {
                for (int i = 1; i <= pageCount; i++)
                {
                    Button pageButton = new Button
                    {
                        Content = i.ToString(),
                        Tag = i,
                        Style = i == currentPage ? (Style)Application.Current.Resources["pagingButtonSelect"] : (Style)Application.Current.Resources["pagingButton"]
                    };
                    pageButton.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(pageButton);
                }
            }
            else
            {
                bool showStartDots = true;
                bool showEndDots = true;
                int middlePage = pageCount / 2;
                int firstStart = 1;
                int firstEnd = 5;
                int middleStart = middlePage - 2;
                int middleEnd = middlePage + 2;
                int lastStart = pageCount - 5;
                int lastEnd = pageCount;

                if (currentPage > lastStart - 4) { showEndDots = false; }

                if (currentPage < firstEnd + 4) { showStartDots = false; }

                if (currentPage <= firstEnd + 3)
                {
                    middleStart = firstEnd + 1;
                    middleEnd = firstEnd + 5;
                }
                if (currentPage >= lastStart - 3)
                {
                    middleStart = lastStart - 5;
                    middleEnd = lastStart - 1;
                }

                if (currentPage > firstEnd + 3 && currentPage < lastStart - 3)
                {
                    middleStart = currentPage - 2;
                    middleEnd = currentPage + 2;
                }

                for (int i = firstStart; i <= firstEnd; i++)
                {
                    Button pageButton = new Button
                    {
                        Content = i.ToString(),
                        Tag = i,
                        Style = i == currentPage ? (Style)Application.Current.Resources["pagingButtonSelect"] : (Style)Application.Current.Resources["pagingButton"]
                    };
                    pageButton.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(pageButton);
                }
                if (showStartDots)
                {
                    TextBlock textBlock = new TextBlock
                    {
                        Text = "...",
                        Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#6c7682")),
                        VerticalAlignment = VerticalAlignment.Center,
                        FontSize=15,
                        Margin = new Thickness(10,5,10,5),
                      };
                    stkPagingButtons.Children.Add(textBlock);
                }

                for (int i = middleStart; i <= middleEnd; i++)
                {
                    Button pageButton = new Button
                    {
                        Content = i.ToString(),
                        Tag = i,
                        Style = i == currentPage ? (Style)Application.Current.Resources["pagingButtonSelect"] : (Style)Application.Current.Resources["pagingButton"]
                    };
                    pageButton.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(pageButton);
                }
                if (showEndDots)
                {
                    TextBlock textBlock = new TextBlock
                    {
                        Text = "...",
                        Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#6c7682")),
                        VerticalAlignment = VerticalAlignment.Center,
                        FontSize = 15,
                        Margin = new Thickness(10, 5, 10, 5),
                      };
                    stkPagingButtons.Children.Add(textBlock);
                }
                for (int i = lastStart; i <= lastEnd; i++)
                {
                    Button pageButton = new Button
                    {
                        Content = i.ToString(),
                        Tag = i,
                        Style = i == currentPage ? (Style)Application.Current.Resources["pagingButtonSelect"] : (Style)Application.Current.Resources["pagingButton"]
                    };
                    pageButton.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(pageButton);
                }
            }
        }
        private void PageButton_Click(object sender, RoutedEventArgs e)
        {
            int page = (int)(sender as Button).Tag;
            currentPage = page;
            int offset = (page - 1) * pageSize;
            // بارگذاری داده‌های صفحه مورد نظر از کنترلر
            if(filteredData)
            {
                using (UnitOfWork unit = new UnitOfWork(SymeNia.Models.AppSetting.DbName))
                {
                    var data = unit.InvoiceRepository.GetByFilterForList(txtFilter.Text, offset, pageSize, filterStatus);
                    listInvoice = new System.Collections.ObjectModel.ObservableCollection<SymeNia.ViewModels.InvoiceListViewModel>(data);
                    datagridInvoice.ItemsSource = listInvoice;
                    pageCount = (int)Math.Ceiling((double)unit.InvoiceRepository.GetCountForList(txtFilter.Text, filterStatus) / pageSize);
                }
            }
            else
            {
                using (UnitOfWork unit = new UnitOfWork(SymeNia.Models.AppSetting.DbName))
                {
                    var data = unit.InvoiceRepository.GetAllForList(offset, pageSize, filterStatus);
                    listInvoice = new System.Collections.ObjectModel.ObservableCollection<SymeNia.ViewModels.InvoiceListViewModel>(data);
                    datagridInvoice.ItemsSource = listInvoice;
                    pageCount = (int)Math.Ceiling((double)unit.InvoiceRepository.GetCountForList("", filterStatus) / pageSize);
                }
            }

            if (CountAllInvoice > pageSize)
            {
                CreatePagination();
            }
        }

        public void btnAddInvoice_Click(object sender, RoutedEventArgs e)
        {
            if (AppSetting.Demo)
            {
                if (int.Parse(lblCount.Text) >= 5)
                {
                    new SymeNia.MainPages.winMessageDialog(false, "خطا",
                        "در نسخه آزمایش نرم افزار شما مجاز به ایجاد 5 صورت حساب می باشید" +
                        System.Environment.NewLine +
                        "لطفا نرم افزار را به صورت دائم فعال نمایید و از امکانات دائمی آن لذت ببرید", "error").ShowDialog();
                    return;
                }
                else
                {
                    try
                    {
                        string productName = "Software\\WinAppRegCount";
                        string keyName = "Counter";
                        int keyValue = 1;
                        object keyValue2 = Registry.GetValue("HKEY_CURRENT_USER" + "\\" + productName, keyName, keyValue);
                        if (keyValue2 != null)
                        {
                            if ((int)keyValue2 >= 5)
                            {
                                new SymeNia.MainPages.winMessageDialog(false, "خطا",
                                "در نسخه آزمایش نرم افزار شما مجاز به ایجاد 5 صورت حساب می باشید" +
                                System.Environment.NewLine +
                                "در این سیستم قبلا این 5 عدد ارسال شده است" + System.Environment.NewLine +
                                "لطفا نرم افزار را به صورت دائم فعال نمایید و از امکانات دائمی آن لذت ببرید", "error").ShowDialog();
                                return;
                            }
                        }
                        else
                        {
                            try
                            {
                                Registry.SetValue("HKEY_CURRENT_USER" + "\\" + productName, keyName, keyValue);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }

            AddInvoice addInvoice = new AddInvoice();
            addInvoice.ShowInTaskbar = false;
            addInvoice.Owner = Application.Current.MainWindow;
            addInvoice.IDInvoice = 0;
            addInvoice.OpenForm();
            addInvoice.ShowDialog();
        }

        private void btnShowInvoice_Click(object sender, RoutedEventArgs e)
        {
            SymeNia.ViewModels.InvoiceListViewModel invoiceSelected = (SymeNia.ViewModels.InvoiceListViewModel)datagridInvoice.SelectedItem;
            if (invoiceSelected != null)
            {
                if (invoiceSelected.Status != 0)
                {
                    AddInvoice addInvoice = new AddInvoice();
                    addInvoice.ShowInTaskbar = false;
                    addInvoice.Owner = Application.Current.MainWindow;
                    addInvoice.IDInvoice = invoiceSelected.ID;
                    addInvoice.LockItem = false;
                    if (invoiceSelected.Status == 2)
                    {
                        addInvoice.LockItem = true;
                    }
                    addInvoice.OpenForm();
                    addInvoice.ShowDialog();
                }
                else
                {
                    new SymeNia.MainPages.winMessageDialog(false, "هشدار",
                    "لطفا وضعیت صورت حساب را بروزرسانی نمایید تا از حالت نامشخص خارج شود", "warning").ShowDialog();
                }
            }
        }

        private async void btnStatusCheck_Click(object sender, RoutedEventArgs e)
        {
            SymeNia.ViewModels.InvoiceListViewModel invoiceSelected = (SymeNia.ViewModels.InvoiceListViewModel)datagridInvoice.SelectedItem;
            if (invoiceSelected != null && invoiceSelected.Status == 3)
            {
                new SymeNia.MainPages.winMessageDialog(false, "هشدار",
                "صورت حساب های ارسال نشده قابلیت استعلام ندارند", "warning").ShowDialog();
            }
            else if (invoiceSelected != null)
            {
                if (AppSetting.ConnectToTax)
                {
                    if (AppSetting.RequestTheToken())
                    {
                        await InquireStatusAsync(invoiceSelected.RefrenceId);
                    }
                }
                else
                {
                    new SymeNia.MainPages.winMessageDialog(false, "خطا",
                    "ارتباط با سامانه مودیان برقرار نمی باشد لطفا بررسی نمایید", "error").ShowDialog();
                }

            }
        }
        public async Task InquireStatusAsync(string refid)
        {
            var result = (await GetInquiryResultAsync(refid)).Split(';');
            new SymeNia.MainPages.winMessageDialog(false, result[0], result[1], result[2]).ShowDialog();
            if (result[3]!=0.ToString())
            {
                using (UnitOfWork unit = new UnitOfWork(AppSetting.DbName))
                {
                    InvoiceModel invoice = unit.InvoiceRepository.GetByRefrence(refid);
                    if (invoice != null)
                    {
                        invoice.Status = int.Parse(result[3]);
                        unit.InvoiceRepository.Update(invoice);
                        unit.InvoiceRepository.Save();
                        InvoiceListViewModel invoiceListUpdate = listInvoice.First(rec => rec.ID == invoice.ID);
                        invoiceListUpdate.Status = int.Parse(result[3]);
                        switch (int.Parse(result[3]))
                        {
                            case 0:
                                invoiceListUpdate.StatusName = "نامشخص";
                                break;
                            case 1:
                                invoiceListUpdate.StatusName = "رد شده";
                                break;
                            case 2:
                                invoiceListUpdate.StatusName = "تایید شده";
                                break;
                        }
                        datagridInvoice.Items.Refresh();
                    }
                }
            }
        }

        //استعلام وضعیت یک صورت حساب از سامانه مودیان با شماره ارجاع آن
        //خروجی: "عنوان;پیام;آیکن;وضعیت" که وضعیت 2 تایید شده، 1 رد شده و 0 نامشخص است
        private async Task<string> GetInquiryResultAsync(string refid)
        {
            if (string.IsNullOrWhiteSpace(refid))
            {
                return "هشدار;برای این صورت حساب شماره ارجاعی ثبت نشده است و قابلیت استعلام ندارد;warning;0";
            }
            try
            {
                var inquiry = (await Task.Run(() => TaxApiService.Instance.TaxApis.InquiryByReferenceId(new List<string> { refid }))).First();
                switch (inquiry.Status)
                {
                    case "SUCCESS":
                        return "عملیات موفق;صورت حساب در سامانه مودیان تایید شده است;success;2";
                    case "FAILED":
                        string reason = string.IsNullOrWhiteSpace(inquiry.Message) ? "" : Environment.NewLine + "علت: " + inquiry.Message.Replace(";", "،");
                        return "صورت حساب رد شده;صورت حساب در سامانه مودیان رد شده است" + reason + ";error;1";
                    case "PENDING":
                        return "در حال بررسی;صورت حساب در سامانه مودیان در حال بررسی است لطفا بعدا دوباره استعلام نمایید;info;0";
                    case "NOT_FOUND":
                        return "صورت حساب یافت نشد;صورت حسابی با این شماره ارجاع در سامانه مودیان یافت نشد;warning;1";
                    default:
                        return "وضعیت نامشخص;وضعیت صورت حساب در سامانه مودیان نامشخص است: " + inquiry.Status + ";warning;0";
                }
            }
            catch (Exception ex)
            {
                return "خطا;خطا در استعلام از سامانه مودیان" + Environment.NewLine + "عدم پاسخ سامانه" + Environment.NewLine + (ex.Message ?? "").Replace(";", "،") + ";error;0";
            }
        }

        private void btnPrintTax_Click(object sender, RoutedEventArgs e)
        {
            SymeNia.ViewModels.InvoiceListViewModel invoiceSelected = (SymeNia.ViewModels.InvoiceListViewModel)datagridInvoice.SelectedItem;
            if (invoiceSelected != null)
            {
                try
                {
                    InvoiceViewModel.ForExportExcel forPrint = new InvoiceViewModel.ForExportExcel();
                    CompanyViewModel.ForExportExcel forPrintCompany = new CompanyViewModel.ForExportExcel();
                    CustomerViewModel.ForExportExcel forPrintCustomer = new CustomerViewModel.ForExportExcel();
                    List<InvoiceDetailViewModel> invoiceDetails = new List<InvoiceDetailViewModel>();
                    InvoicePayViewModel invoicePay = new InvoicePayViewModel();

                    using (UnitOfWork unit = new UnitOfWork("Maindb"))
                    {
                        forPrintCompany = unit.CompanyRepository.GetForPrint(AppSetting.DbName);
                    }
                    using (UnitOfWork unit = new UnitOfWork(AppSetting.DbName))
                    {
                        forPrint = unit.InvoiceRepository.GetForPrint(invoiceSelected.ID);
                        forPrintCustomer = unit.CustomerRepository.GetForPrint(forPrint.CustomerCode);
                        invoiceDetails = unit.InvoiceDetailRepository.GetByIDInvoice(forPrint.ID);
                        invoicePay = unit.InvoicePayRepository.GetByIDInvoice(forPrint.ID).FirstOrDefault();
                    }
                    var reportInvoice = new Stimulsoft.Report.StiReport();
                    var path = System.AppDomain.CurrentDomain.BaseDirectory;
                    string fileName;
                    if (forPrint.Kind == 1)
                    {
                        fileName = System.IO.Path.Combine(path, @"Prints\InvoiceTax1.mrt");
                    }
                    else
                    {
                        fileName = System.IO.Path.Combine(path, @"Prints\InvoiceTax2.mrt");
                    }
                    if (forPrint.Olgoo != 6)
                    {
                        forPrint.ParvazName = "";
                    }
                    if (File.Exists(fileName))
                    {
                        reportInvoice.Load(fileName);
                        reportInvoice.RegData("Ds.DsInvoice", forPrint);
                        reportInvoice.RegData("Ds.DsCustomer", forPrintCustomer);
                        reportInvoice.RegData("Ds.DsCompany", forPrintCompany);
                        reportInvoice.RegData("Ds.DsInvoiceDetail", invoiceDetails);
                        reportInvoice.RegData("Ds.DsInvoicePay", invoicePay);
                        reportInvoice.ShowWithWpf();
                    }
                    else
                    {
                        new SymeNia.MainPages.winMessageDialog(false, "خطا",
                        "خطا در بارگذاری فایل چاپ" + System.Environment.NewLine + "فایل چاپ موجود نمی باشد", "error").ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    new SymeNia.MainPages.winMessageDialog(false, "خطا",
                    "خطا در آماده سازی فایل چاپ" + System.Environment.NewLine + ex.Message, "error").ShowDialog();
                }
            }
        }
        private void btnExportFormExcel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string exportFolder = null;
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Title = "یک پوشه جهت ذخیره فایل اکسل را انتخاب نمایید";
                openFileDialog.CheckFileExists = false;
                openFileDialog.CheckPathExists = true;
                openFileDialog.FileName = "انتخاب پوشه";
                bool? result = openFileDialog.ShowDialog();
                if (result == true)
                {
                    exportFolder = Path.GetDirectoryName(openFileDialog.FileName);
                    using (ExcelPackage p = new ExcelPackage())
                    {
                        ExcelWorksheet ws = p.Workbook.Worksheets.Add("صورتحسابهای نرم افزار SYMENIA");
                        var listRow = new List<InvoiceViewModel.ForExportExcel>();
                        using (UnitOfWork unit = new UnitOfWork(AppSetting.DbName))
                        {
                            listRow = unit.InvoiceRepository.GetAllForExportExcel().ToList();
                        }
                        //Header of table  
                        ExcelRange initialRange =  ws.Cells[1, 1, 1, typeof(InvoiceViewModel.ForExportExcel).GetProperties().Length];
                        
                        int index = 1;
                        foreach (PropertyInfo prop in typeof(InvoiceViewModel.ForExportExcel).GetProperties())
                        {
                            ws.Cells[1, index].Value = Utilities.GetDisplayName<InvoiceViewModel.ForExportExcel>(null, prop.Name);
                            index += 1;
                        }
                        //Body of table  
                        int row = 2;
                        int column;
                        foreach (var item in listRow)
                        {
                            column = 0;
                            for (int indexArray = 0; indexArray < item.GetType().GetProperties().Length; indexArray++)
                            {
                                ws.Cells[row, column + 1].Value = item.GetType().GetProperties()[indexArray].GetValue(item);
                                column += 1;
                            }
                            row += 1;
                        }
                        p.SaveAs(new FileInfo(System.IO.Path.Combine(exportFolder, @"صورتحسابهای نرم افزار SYMENIA.xlsx")));
                    }
                    new SymeNia.MainPages.winMessageDialog(false, "عملیات موفق",
                "فایل اکسل با موفقیت در مسیر انتخابی ایجاد شد", "success").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new SymeNia.MainPages.winMessageDialog(false, "خطا",
                "ایحاد فایل اکسل با خطا مواجه شد" + System.Environment.NewLine + ex.Message, "error").ShowDialog();
            }

        }
        private void btnPrintList_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var listRow = new List<InvoiceViewModel.ForExportExcel>();
                using (UnitOfWork unit = new UnitOfWork(AppSetting.DbName))
                {
                    listRow = unit.InvoiceRepository.GetFilteredForExportExcel(txtFilter.Text, this.filterStatus).ToList();
                }
                var reportInvoice = new Stimulsoft.Report.StiReport();
                var path = System.AppDomain.CurrentDomain.BaseDirectory;
                string fileName = System.IO.Path.Combine(path, @"Prints\InvoiceList.mrt");
                if (File.Exists(fileName))
                {
                    reportInvoice.Load(fileName);
                    reportInvoice.RegData("DsInvoice", listRow);

                    reportInvoice.ShowWithWpf();
                }
                else
                {
                    new SymeNia.MainPages.winMessageDialog(false, "خطا",
                    "خطا در بارگذاری فایل چاپ" + System.Environment.NewLine + "فایل چاپ موجود نمی باشد", "error").ShowDialog();
                }

            }
            catch (Exception ex)
            {
                new SymeNia.MainPages.winMessageDialog(false, "خطا",
                "خطا در آماده سازی فایل چاپ" + System.Environment.NewLine + ex.Message, "error").ShowDialog();
            }
        }
        private void btnEditPrintList_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var reportInvoice = new Stimulsoft.Report.StiReport();
                var path = System.AppDomain.CurrentDomain.BaseDirectory;
                string fileName = System.IO.Path.Combine(path, @"Prints\InvoiceList.mrt");
                if (File.Exists(fileName))
                {
                    reportInvoice.Load(fileName);
                    reportInvoice.DesignWithWpf();
                }
                else
                {
                    new SymeNia.MainPages.winMessageDialog(false, "خطا",
                    "خطا در بارگذاری فایل چاپ" + System.Environment.NewLine + "فایل چاپ موجود نمی باشد", "error").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new SymeNia.MainPages.winMessageDialog(false, "خطا",
                "خطا در آماده سازی فایل چاپ" + System.Environment.NewLine + ex.Message, "error").ShowDialog();
            }
        }

        #region Pagination Event

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            if (currentPage > 1)
                PageButton_Click(new Button() { Tag = currentPage - 1 }, new RoutedEventArgs());
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (currentPage < pageCount)
                PageButton_Click(new Button() { Tag = currentPage + 1 }, new RoutedEventArgs());
        }

        #endregion

        #region TabButton Events

        private void ChangeBackgroundTabButton(object sender)
        {
            Button clickedButton = sender as Button;

            if (previousTabButtonClicked != null)
            {
                // ذخیره استایل فعلی
                previousTabButtonClicked.Style = previousTabButtonStyle;
            }

            previousTabButtonClicked = clickedButton;
            previousTabButtonStyle = clickedButton.Style;

            clickedButton.Style = (Style)Application.Current.Resources["tabButtonClick"];
        }

        #endregion

        #region Filter Event
        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            filterTimer.Stop();
            filterTimer.Start();
            icoSearch.Visibility = System.Windows.Visibility.Visible;
        }
        #endregion
        private void tabAllInvoice_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabAllInvoice);
            this.filterStatus = -1;
            if (CountAllInvoice > 0)
            {
                PageButton_Click(new Button() { Tag = 1 }, new RoutedEventArgs());
            }
        }

        private void tabAcceptInvoice_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabAcceptInvoice);
            this.filterStatus = 2;
            if (CountAllInvoice > 0)
            {
                PageButton_Click(new Button() { Tag = 1 }, new RoutedEventArgs());
            }
        }

        private void tabRejectInvoice_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabRejectInvoice);
            this.filterStatus = 1;
            if (CountAllInvoice > 0)
            {
                PageButton_Click(new Button() { Tag = 1 }, new RoutedEventArgs());
            }
        }

        private void tabNonStatusInvoice_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabNonStatusInvoice);
            this.filterStatus = 0;
            if (CountAllInvoice > 0)
            {
                PageButton_Click(new Button() { Tag = 1 }, new RoutedEventArgs());
            }
        }

        private void tabNotSendInvoice_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabNotSendInvoice);
            this.filterStatus = 3;
            if (CountAllInvoice > 0)
            {
                PageButton_Click(new Button() { Tag = 1 }, new RoutedEventArgs());
            }

        }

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
            icoSearch.Visibility = System.Windows.Visibility.Hidden;
        }
        private void ApplyFilter()
        {
            currentPage = 1;
            if(txtFilter.Text!="")
            {
                this.filteredData = true;
            }
            else
            {
                this.filteredData = false;
            }
            if (CountAllInvoice > 0)
            {
                PageButton_Click(new Button() { Tag = currentPage }, new RoutedEventArgs());
            }
        }
        private void btnImportFormExcel_Click(object sender, RoutedEventArgs e)
        {
            new SymeNia.UtilityPages.winImportInvoice() { ShowInTaskbar = false,Owner=Application.Current.MainWindow }.ShowDialog();
        }

        private void btnReturnSell_Click(object sender, RoutedEventArgs e)
        {
            SymeNia.ViewModels.InvoiceListViewModel invoiceSelected = (SymeNia.ViewModels.InvoiceListViewModel)datagridInvoice.SelectedItem;
            if (invoiceSelected != null)
            {
                OperationMoreRows(4,invoiceSelected);
            }
        }

        private void btnCorrection_Click(object sender, RoutedEventArgs e)
        {
            SymeNia.ViewModels.InvoiceListViewModel invoiceSelected = (SymeNia.ViewModels.InvoiceListViewModel)datagridInvoice.SelectedItem;
            if (invoiceSelected != null)
            {
                OperationMoreRows(2, invoiceSelected);
            }
        }

        private void btnCancellation_Click(object sender, RoutedEventArgs e)
        {
            SymeNia.ViewModels.InvoiceListViewModel invoiceSelected = (SymeNia.ViewModels.InvoiceListViewModel)datagridInvoice.SelectedItem;
            if (invoiceSelected != null)
            {
                OperationMoreRows(3, invoiceSelected);
            }
        }

        private void OperationMoreRows(int mozooId,SymeNia.ViewModels.InvoiceListViewModel invoiceSelected)
        {
            if (invoiceSelected.Status != 2)
            {
                new SymeNia.MainPages.winMessageDialog(false, "هشدار",
                "فقط صورت حسابهای تایید شده را انتخاب نمایید", "warning").ShowDialog();
            }
            else if (invoiceSelected.IdMozoo == 3)
            {
                new SymeNia.MainPages.winMessageDialog(false, "خطا",
                "روی صورت حسابهای ابطالی نمی توان عملیاتی انجام داد", "error").ShowDialog();
            }
            else
            {
                if (AppSetting.Demo)
                {
                    if (int.Parse(lblCount.Text) >= 5)
                    {
                        new SymeNia.MainPages.winMessageDialog(false, "خطا",
                            "در نسخه آزمایش نرم افزار شما مجاز به ایجاد 5 صورت حساب می باشید" +
                            System.Environment.NewLine +
                            "لطفا نرم افزار را به صورت دائم فعال نمایید و از امکانات دائمی آن لذت ببرید", "error").ShowDialog();
                        return;
                    }
                    else
                    {
                        try
                        {
                            string productName = "Software\\WinAppRegCount";
                            string keyName = "Counter";
                            int keyValue = 1;
                            object keyValue2 = Registry.GetValue("HKEY_CURRENT_USER" + "\\" + productName, keyName, keyValue);
                            if (keyValue2 != null)
                            {
                                if ((int)keyValue2 >= 5)
                                {
                                    new SymeNia.MainPages.winMessageDialog(false, "خطا",
                                    "در نسخه آزمایش نرم افزار شما مجاز به ایجاد 5 صورت حساب می باشید" +
                                    System.Environment.NewLine +
                                    "در این سیستم قبلا این 5 عدد ارسال شده است" + System.Environment.NewLine +
                                    "لطفا نرم افزار را به صورت دائم فعال نمایید و از امکانات دائمی آن لذت ببرید", "error").ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                try
                                {
                                    Registry.SetValue("HKEY_CURRENT_USER" + "\\" + productName, keyName, keyValue);
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }

                AddInvoice addInvoice = new AddInvoice();
                addInvoice.ShowInTaskbar = false;
                addInvoice.Owner = Application.Current.MainWindow;
                addInvoice.IDInvoice = 0;
                addInvoice.OpenForm();
                addInvoice.cbxMozoo.SelectedValue = mozooId;
                addInvoice.cbxMarja.SelectedValue = invoiceSelected.TaxId;
                addInvoice.ShowDialog();
            }
        }

        private void btnInqueryByTime_Click(object sender, RoutedEventArgs e)
        {
            new SymeNia.UtilityPages.winInqueryByDate() { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.ShowDialog();
        }

        private void btnStatusFormExcel_Click(object sender, RoutedEventArgs e)
        {
            new SymeNia.UtilityPages.winImportStatus() { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.ShowDialog();
        }
    }
}
