/*
 * Shows the company list in a data grid twenty rows at a time, with numbered paging buttons,
 * status tabs, a delayed text filter, add, edit and delete, Excel export and a printed report.
 * RefreshGrid reads the total count, builds the buttons through CreatePagination and loads page
 * one through PageButton_Click. Every other navigation path also calls PageButton_Click, passing a
 * temporary Button whose Tag holds the page number. Shared fields carry the page state, the filter
 * flag and the status code between these calls. Each database access opens and disposes its own
 * UnitOfWork on the Maindb connection name.
 */
using SymeNia.Models;
using SymeNia.ViewModels;
using OfficeOpenXml;
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SymeNia.MainPages
{
    public partial class usercontrolCompany : UserControl
    {
        /// <summary>
        /// Total number of companies from GetCount, set only in RefreshGrid and shown in lblCount;
        /// the tabs and filter skip loading when it is zero, and it decides whether
        /// PageButton_Click rebuilds the paging strip.
        /// </summary>
        private int CountAllCompany = 0;
        /// <summary>
        /// Rows per page; PageButton_Click turns a page number into a skip offset with it, so page
        /// 3 starts at row (3 - 1) * 20 = 40.
        /// </summary>
        int pageSize = 20;
        /// <summary>
        /// One-based number of the page on show; CreatePagination gives the pagingButtonSelect
        /// style to the button whose number equals it.
        /// </summary>
        int currentPage = 1;
        /// <summary>
        /// Number of pages, first from the total count in RefreshGrid and then from the list count
        /// each time a page loads; btnNext stops at it.
        /// </summary>
        int pageCount = 1;
        /// <summary>
        /// True while txtFilter holds text after the delay, making PageButton_Click query with
        /// GetByFilter instead of GetAllForList.
        /// </summary>
        bool filteredData = false;
        /// <summary>
        /// Status code passed to every list and count query: -1 from the tabAllCompany handler, 1
        /// from tabActiveCompany and 0 from tabDisableCompany.
        /// </summary>
        int filterStatus = -1;

        /// <summary>
        /// The tab button currently shown as selected and the style it had before selection, so the
        /// next tab click can put that style back.
        /// </summary>
        Button previousTabButtonClicked;
        Style previousTabButtonStyle;
        public usercontrolCompany()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The search icon is visible only while a filter delay is pending.
            icoSearch.Visibility = Visibility.Hidden;
            RefreshGrid();
            ChangeBackgroundTabButton(tabAllCompany);
            // The filter timer is created here, so the TextChanged handler of txtFilter depends on
            // this handler having run first.
            InitializeFilterTimer();
            // Adding a company is turned off when AppSetting reports store or demo mode.
            if (AppSetting.IsStore || AppSetting.Demo)
            {
                btnAddCompany.IsEnabled = false;
            }
        }
        public void RefreshGrid()
        {
            // Clearing ItemsSource first drops the old rows before the count and first page are
            // reloaded.
            datagridCompany.ItemsSource = null;
            using (UnitOfWork db = new UnitOfWork("Maindb"))
            {
                CountAllCompany = db.CompanyRepository.GetCount();
                lblCount.Text = CountAllCompany.ToString();
            }
            currentPage = 1;
            // Decimal division keeps the fraction so Ceiling rounds up: 45 companies / 20 = 2.25,
            // giving 3 pages, while 0 companies give 0 pages and no buttons.
            pageCount = (int)Math.Ceiling(CountAllCompany / (decimal)pageSize);
            CreatePagination();

            // With no companies there is no button to click and the grid stays empty; otherwise
            // the first child of the strip is the page 1 button in both layouts, and clicking it
            // loads the first page.
            if (CountAllCompany > 0)
            {
                PageButton_Click((Button)stkPagingButtons.Children[currentPage - 1], new RoutedEventArgs());
            }
        }
        private void CreatePagination()
        {
            // The strip is rebuilt from pageCount and currentPage each time. Up to 16 pages get
            // one button each. More pages get a fixed first block of five, a middle block of five,
            // the last six pages and optional ellipses.
            stkPagingButtons.Children.Clear();

            if (pageCount <= 16)
            {
                for (int i = 1; i <= pageCount; i++)
                {
                    Button pagingButton = new Button();
                    pagingButton.Content = i.ToString();
                    pagingButton.Tag = i;
                    // Each button keeps its page number in Tag as a boxed int, which
                    // PageButton_Click casts back.
                    pagingButton.Style = (i == currentPage ? (Style)App.Current.Resources["pagingButtonSelect"] : (Style)App.Current.Resources["pagingButton"]);
                    pagingButton.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(pagingButton);
                }
            }
            else
            {
                // Worked example for 30 pages, where startPageEnd is 25: on page 1 the strip is
                // 1-5, 6-10, an ellipsis, 25-30; on page 15 it is 1-5, ..., 13-17, ..., 25-30; on
                // page 25 it is 1-5, ..., 20-24, 25-30.
                bool showStartEllipsis = true;
                bool showEndEllipsis = true;
                var middlePage = pageCount / 2;
                int startPage = 1;
                int endPageStart = 5;
                int startPageRangeMiddle = middlePage - 2;
                int endPageRangeMiddle = middlePage + 2;
                int startPageEnd = pageCount - 5;
                int endPage = pageCount;

                // The end ellipsis is dropped once the current page is within four of
                // startPageEnd, and the start ellipsis while the current page is below 9, where
                // the middle block sits right after the first block.
                if (currentPage > (startPageEnd - 4))
                {
                    showEndEllipsis = false;
                }
                if (currentPage < (endPageStart + 4))
                {
                    showStartEllipsis = false;
                }
                // These three checks pick the middle block, and a later match overrides an earlier
                // one. Near the start it is pinned to pages 6-10. Near the end it covers the five
                // pages before startPageEnd. Otherwise it is centred on the current page.
                if (currentPage <= (endPageStart + 3))
                {
                    startPageRangeMiddle = endPageStart + 1;
                    endPageRangeMiddle = endPageStart + 5;
                }
                if (currentPage >= (startPageEnd - 3))
                {
                    startPageRangeMiddle = startPageEnd - 5;
                    endPageRangeMiddle = startPageEnd - 1;
                }
                if (currentPage > (endPageStart + 3) && (currentPage < startPageEnd - 3))
                {
                    startPageRangeMiddle = currentPage - 2;
                    endPageRangeMiddle = currentPage + 2;
                }

                // Loop through the pages that the start of the pagination.
                for (int i = startPage; i <= endPageStart; i++)
                {
                    Button pagingButton = new Button();
                    pagingButton.Content = i.ToString();
                    pagingButton.Tag = i;
                    pagingButton.Style = (i == currentPage ? (Style)App.Current.Resources["pagingButtonSelect"] : (Style)App.Current.Resources["pagingButton"]);
                    pagingButton.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(pagingButton);
                }

                //Add Ellipsis after the first pages or do not add it if it's not necessary to add it.
                if (showStartEllipsis)
                {
                    TextBlock txblStartEllipsis = new TextBlock();
                    txblStartEllipsis.Text = "...";
                    // Fixed hex colour for the ellipsis text; the end ellipsis below repeats the
                    // same settings.
                    txblStartEllipsis.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#6c7682"));
                    txblStartEllipsis.VerticalAlignment = VerticalAlignment.Center;
                    txblStartEllipsis.FontSize = 15;
                    txblStartEllipsis.Margin = new Thickness(10, 5, 10, 5);
                    stkPagingButtons.Children.Add(txblStartEllipsis);
                }
                // Loop through the pages in the middle of the pagination that you manually specified.
                for (int i = startPageRangeMiddle; i <= endPageRangeMiddle; i++)
                {
                    Button pagingButton = new Button();
                    pagingButton.Content = i.ToString();
                    pagingButton.Tag = i;
                    pagingButton.Style = (i == currentPage ? (Style)App.Current.Resources["pagingButtonSelect"] : (Style)App.Current.Resources["pagingButton"]);
                    pagingButton.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(pagingButton);
                }

                //Add Ellipsis after the middle pages in the middle or do not add it if it's not necessary to add it.
                if (showEndEllipsis)
                {
                    TextBlock txblEndEllipsis = new TextBlock();
                    txblEndEllipsis.Text = "...";
                    txblEndEllipsis.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#6c7682"));
                    txblEndEllipsis.VerticalAlignment = VerticalAlignment.Center;
                    txblEndEllipsis.FontSize = 15;
                    txblEndEllipsis.Margin = new Thickness(10, 5, 10, 5);
                    stkPagingButtons.Children.Add(txblEndEllipsis);
                }

                // Loop through the pages that the end of the pagination.
                for (int i = startPageEnd; i <= endPage; i++)
                {
                    Button pagingButton = new Button();
                    pagingButton.Content = i.ToString();
                    pagingButton.Tag = i;
                    pagingButton.Style = (i == currentPage ? (Style)App.Current.Resources["pagingButtonSelect"] : (Style)App.Current.Resources["pagingButton"]);
                    pagingButton.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(pagingButton);
                }
            }
        }
        private void PageButton_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a Button whose Tag is a boxed int page number. For page 3 that
            // gives startIndex 40.
            int BtnTag = (int)((Button)sender).Tag;
            currentPage = BtnTag;
            int startIndex = (BtnTag - 1) * pageSize;

            // The filtered branch queries by the filter text and status, then recomputes pageCount
            // from the matching count, so 45 matches give ceiling(45 / 20.0) = 3 pages.
            if (filteredData == true)
            {
                using (UnitOfWork db = new UnitOfWork("Maindb"))
                {
                    var data = new System.Collections.ObjectModel.ObservableCollection<CompanyViewModel.ForList>(db.CompanyRepository.GetByFilter(txtFilter.Text, startIndex, pageSize, filterStatus));
                    datagridCompany.ItemsSource = data;
                    pageCount = (int)Math.Ceiling((double)db.CompanyRepository.GetCountForList(txtFilter.Text, filterStatus) / pageSize);
                }
            }
            else
            {
                using (UnitOfWork db = new UnitOfWork("Maindb"))
                {
                    // The unfiltered branch filters only by status, passing an empty string as the
                    // text to the count query.
                    var data = new System.Collections.ObjectModel.ObservableCollection<CompanyViewModel.ForList>(db.CompanyRepository.GetAllForList(startIndex, pageSize, filterStatus).ToList());
                    datagridCompany.ItemsSource = data;
                    pageCount = (int)Math.Ceiling((double)db.CompanyRepository.GetCountForList("", filterStatus) / pageSize);
                }
            }

            // The strip is rebuilt only when the unfiltered total exceeds one page; with 20 or
            // fewer companies the buttons built by RefreshGrid stay as they are.
            if (CountAllCompany > pageSize)
            {
                CreatePagination();
            }
        }

        public void btnAddCompany_Click(object sender, RoutedEventArgs e)
        {
            // The add dialog opens only if ActivateApplication returns true.
            var result = ActivateApplication();
            if (result)
            {
                AddPages.AddCompany addCompany = new AddPages.AddCompany();
                addCompany.ShowInTaskbar = false;
                addCompany.firstTime = false;
                addCompany.Owner = Application.Current.MainWindow;
                // An ID of 0 is passed for a new company, while btnEdit passes the selected row's
                // ID; in both cases OpenForm runs before ShowDialog.
                addCompany.IDCompany = 0;
                addCompany.OpenForm();
                addCompany.ShowDialog();
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            CompanyViewModel.ForList comp = (CompanyViewModel.ForList)datagridCompany.SelectedItem;
            // Nothing happens when no row is selected.
            if (comp != null)
            {
                int idcompany = comp.ID;

                AddPages.AddCompany frm = new AddPages.AddCompany();
                frm.ShowInTaskbar = false;
                frm.firstTime = false;
                frm.Owner = Application.Current.MainWindow;
                frm.IDCompany = idcompany;
                frm.OpenForm();
                frm.ShowDialog();
            }
        }


        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            CompanyViewModel.ForList comp = (CompanyViewModel.ForList)datagridCompany.SelectedItem;
            // The row with ID 1 is refused with a warning dialog and never reaches the delete.
            if (comp != null && comp.ID == 1)
            {
                winMessageDialog msgdlg = new winMessageDialog(false, "هشدار", "حذف شرکت پیش فرض امکان پذیر نمی باشد", "warning");
                msgdlg.ShowDialog();
                return;
            }
            if (comp != null)
            {
                winMessageDialog msgdlg = new winMessageDialog(true, "هشدار", "آیا از حذف  " + comp.CompanyName + "  اطمینان دارید ؟" + Environment.NewLine + "با انجام عملیات حذف ، کلیه کالاها  و طرف حساب ها و صورت حسابهای شرکت حذف خواهند شد", "warning");
                msgdlg.ShowDialog();
                // Deletion proceeds only when the confirmation dialog closes with a true result.
                if (msgdlg.DialogResult == true)
                {
                    using (UnitOfWork db = new UnitOfWork("Maindb"))
                    {
                        CompanyModel comb = new CompanyModel();
                        // The entity is loaded before DeleteById so its ID can be matched in the
                        // main window's CompanyItems collection afterwards.
                        comb = db.CompanyRepository.GetById(comp.ID);
                        db.CompanyRepository.DeleteById(comp.ID);
                        db.CompanyRepository.Save();
                        // The application's main window must be a MainWindow for this cast and the
                        // list update that follows.
                        MainWindow mw = Application.Current.MainWindow as MainWindow;
                        mw.CompanyItems.Remove(mw.CompanyItems.FirstOrDefault(c => c.ID == comb.ID));
                        // Navigating to null and then to a new instance of this control rebuilds
                        // the list page from the database.
                        mw.frmMain.NavigationService.Navigate(null);
                        mw.frmMain.NavigationService.Navigate(new usercontrolCompany());
                    }
                    // After the unit of work is disposed, the company's SQLite file, named from
                    // DbName, is deleted from the Databases folder beside the entry assembly.
                    File.Delete(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + "\\Databases\\" + comp.DbName + ".sqlite3");
                }
            }
        }

        private bool ActivateApplication()
        {
            // Reads the license file beside the entry assembly. The method returns true only when
            // the license allows more companies than lblCount shows, or when the activation window
            // closes with a true result.
            var data = LicenseApplication.LoadLicenseFromFile(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\license_symenia.lic");
            if (data != null)
            {
                if (data.IsValid())
                {
                    // Both texts must parse as integers. A license count of 3 with 2 companies
                    // listed returns true, while 3 with 3 shows an error dialog and returns false.
                    var x = int.Parse(data.CountCompany);
                    var y = int.Parse(lblCount.Text);
                    if (x > y)
                    {
                        return true;
                    }
                    else
                    {
                        winMessageDialog mesg = new winMessageDialog(false, "خطا", "شما مجاز به ایجاد شرکت جدید نیستید", "error");
                        mesg.ShowDialog();
                        return false;
                    }
                }
                else
                {
                    // An invalid license shows an error and then offers the activation window, as
                    // a missing license file does below.
                    winMessageDialog mesg = new winMessageDialog(false, "خطای فعالسازی", "خطای فعالسازی ! لطفا با واحد پشتیبانی تماس بگیرید", "error");
                    mesg.ShowDialog();

                    winActivation wa = new winActivation();
                    wa.InApp = false;
                    wa.ShowDialog();
                    if (wa.DialogResult == true)
                    {
                        return true;
                    }
                }
            }
            else
            {
                winActivation wa = new winActivation();
                wa.InApp = false;
                wa.ShowDialog();
                if (wa.DialogResult == true)
                {
                    return true;
                }
            }
            return false;
        }

        private void btnExportFormExcel_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                string folder = null;
                // An OpenFileDialog is used as a folder picker: CheckFileExists is off so any
                // typed name is accepted, and only the directory part of the chosen path is kept.
                Microsoft.Win32.OpenFileDialog saveFileDialog = new Microsoft.Win32.OpenFileDialog();
                saveFileDialog.Title = "یک پوشه جهت ذخیره فایل اکسل را انتخاب نمایید";
                saveFileDialog.CheckFileExists = false;
                saveFileDialog.CheckPathExists = true;
                saveFileDialog.FileName = "انتخاب پوشه";
                if (saveFileDialog.ShowDialog() == true)
                {
                    folder = System.IO.Path.GetDirectoryName(saveFileDialog.FileName);
                    using (var p = new ExcelPackage())
                    {
                        var ws = p.Workbook.Worksheets.Add("شرکت های نرم افزار SYMENIA");
                        List<CompanyViewModel.ForExportExcel> listcompany;
                        using (UnitOfWork db = new UnitOfWork("Maindb"))
                        {
                            listcompany = db.CompanyRepository.GetAllForExportExcel().ToList();
                        }
                        // The header count and names come from listcompany[0], so an empty list
                        // throws here and ends in the catch's error dialog.
                        var columnsTitles = ws.Cells[1, 1, 1, listcompany[0].GetType().GetProperties().Length];
                        //Add the headers
                        int colIndex = 1;
                        // Row 1 gets each property's display name from Utilities.GetDisplayName.
                        foreach (var prop in listcompany[0].GetType().GetProperties())
                        {
                            ws.Cells[1, colIndex].Value = Utilities.GetDisplayName<CompanyViewModel.ForExportExcel>(listcompany[0], prop.Name);
                            colIndex++;
                        }
                        //Add the data
                        int rowIndex = 2;
                        // Data starts on row 2, one row per company, with cell values read by
                        // reflection in the same GetProperties order as the headers.
                        foreach (var item in listcompany)
                        {
                            for (int i = 0; i < item.GetType().GetProperties().Length; i++)
                            {
                                ws.Cells[rowIndex, i + 1].Value = item.GetType().GetProperties()[i].GetValue(item);
                            }
                            rowIndex++;
                        }

                        // The workbook is written under a fixed file name in the chosen folder.
                        p.SaveAs(new FileInfo(Path.Combine(folder, "شرکت های نرم افزار SYMENIA.xlsx")));
                    }
                    winMessageDialog msgdlg = new winMessageDialog(false, "عملیات موفق", "فایل اکسل با موفقیت در مسیر انتخابی ایجاد شد", "success");
                    msgdlg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                winMessageDialog msgdlg = new winMessageDialog(false, "خطا", "ایحاد فایل اکسل با خطا مواجه شد" + Environment.NewLine + ex.Message, "error");
                msgdlg.ShowDialog();
            }
        }

        private void btnPrintList_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<CompanyViewModel.ForExportExcel> listcompany;
                using (UnitOfWork db = new UnitOfWork("Maindb"))
                {
                    listcompany = db.CompanyRepository.GetAllForExportExcel().ToList();
                }
                StiReport report = new StiReport();
                // The report template is looked up under Prints in the base directory, and the
                // company list is registered as DsCompany for it.
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Prints\\CompanyList.mrt");
                if (File.Exists(path))
                {
                    report.Load(path);
                    report.RegData("DsCompany", listcompany);
                    report.ShowWithWpf();
                }
                else
                {
                    winMessageDialog msgdlg = new winMessageDialog(false, "خطا", "خطا در بارگذاری فایل چاپ" + Environment.NewLine + "فایل چاپ موجود نمی باشد", "error");
                    msgdlg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                winMessageDialog msgdlg = new winMessageDialog(false, "خطا", "خطا در آماده سازی فایل چاپ" + Environment.NewLine + ex.Message, "error");
                msgdlg.ShowDialog();
            }
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            // Prev and Next reuse PageButton_Click with a temporary Button carrying the
            // neighbouring page number, bounded by 1 and pageCount.
            if (currentPage > 1)
            {
                PageButton_Click(new Button { Tag = currentPage - 1 }, new RoutedEventArgs());
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (currentPage < pageCount)
            {
                PageButton_Click(new Button { Tag = currentPage + 1 }, new RoutedEventArgs());
            }
        }

        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stopping and restarting the timer on each keystroke delays the query until the text
            // has stayed unchanged for two seconds, with the search icon shown meanwhile.
            filterTimer.Stop();
            filterTimer.Start();
            icoSearch.Visibility = Visibility.Visible;
        }

        private void ChangeBackgroundTabButton(object sender)
        {
            // Restores the previously selected tab's saved style, then saves this button's own
            // style before applying tabButtonClick, so only the last clicked tab looks selected.
            Button btn = sender as Button;
            if (previousTabButtonClicked != null)
            {
                previousTabButtonClicked.Style = previousTabButtonStyle;
            }

            previousTabButtonClicked = btn;
            previousTabButtonStyle = btn.Style;
            btn.Style = (Style)App.Current.Resources["tabButtonClick"];
        }

        private void tabAllCompany_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabAllCompany);
            // Each tab sets filterStatus and reloads page 1, keeping any active text filter;
            // nothing loads when there are no companies.
            filterStatus = -1;
            if (CountAllCompany > 0)
            {
                PageButton_Click(new Button { Tag = 1 }, new RoutedEventArgs());
            }
        }
        private void tabActiveCompany_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabActiveCompany);
            filterStatus = 1;
            if (CountAllCompany > 0)
            {
                PageButton_Click(new Button { Tag = 1 }, new RoutedEventArgs());
            }
        }
        private void tabDisableCompany_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabDisableCompany);
            filterStatus = 0;
            if (CountAllCompany > 0)
            {
                PageButton_Click(new Button { Tag = 1 }, new RoutedEventArgs());
            }
        }

        private DispatcherTimer filterTimer;

        private void InitializeFilterTimer()
        {
            filterTimer = new DispatcherTimer();
            // Two-second wait between the last keystroke and the filter query.
            filterTimer.Interval = TimeSpan.FromSeconds(2);
            filterTimer.Tick += FilterTimer_Tick;
        }

        private void FilterTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each pause run the filter only once.
            filterTimer.Stop();
            ApplyFilter();
            icoSearch.Visibility = Visibility.Hidden;
        }

        // پیاده سازی متد ApplyFilter() با تاخیر 2 ثانیه
        private void ApplyFilter()
        {
            // A filter change always returns to page 1, and empty text switches back to the
            // unfiltered query.
            currentPage = 1;
            if (txtFilter.Text != "")
            {
                filteredData = true;
            }
            else
            {
                filteredData = false;
            }
            if (CountAllCompany > 0)
            {
                PageButton_Click(new Button { Tag = currentPage }, new RoutedEventArgs());
            }
        }
    }
}
