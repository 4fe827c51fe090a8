/*
 * Shows the item list as a paged grid with a text filter, status tabs, and add, edit, delete,
 * Excel import/export and print actions. RefreshGrid reads the total count, builds the page
 * buttons and loads page one. Every navigation path (page buttons, previous/next, status tabs and
 * the delayed text filter) ends in PageButton_Click. That method reads the rows for one page from
 * the repository using the shared fields currentPage, pageSize, filterStatus and filteredData. The
 * filter timer is created in UserControl_Loaded, so the load handler has to run before any typing
 * in the filter box.
 */
using SymeNia.AddPages;
using SymeNia.Models;
using SymeNia.ViewModels;
using OfficeOpenXml;
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace SymeNia.MainPages
{
    /// <summary>
    /// Interaction logic for usercontrolKala.xaml
    /// </summary>
    public partial class usercontrolKala : System.Windows.Controls.UserControl
    {
        public usercontrolKala()
        {
            this.InitializeComponent();

        }
        /// <summary>
        /// Total item count with no filter and no status, set only by RefreshGrid; later code uses
        /// it to decide whether there is anything to load and whether page buttons need rebuilding.
        /// </summary>
        int CountAllKala = 0;
        int pageSize = 100; // Number of items to show per page
        /// <summary>
        /// One-based index of the page shown; the paging bar and the previous/next buttons read it.
        /// </summary>
        int currentPage = 1;
        /// <summary>
        /// Starts as the page count of all items, and after each load becomes the page count of the
        /// current filter and status.
        /// </summary>
        int pageCount = 1;
        /// <summary>
        /// Status value passed to the repository: -1 is set by the all-items tab, 1 by the active
        /// tab and 0 by the disabled tab.
        /// </summary>
        int filterStatus = -1;
        /// <summary>
        /// True while the filter box held non-empty text at the last ApplyFilter, which switches
        /// PageButton_Click to the filtered query.
        /// </summary>
        bool filteredData = false;

        /// <summary>
        /// Tab currently highlighted, together with the style it had before highlighting, so the
        /// style can be put back when another tab is chosen.
        /// </summary>
        Button previousTabButtonClicked = null;
        Style previousTabButtonStyle = null;

        /// <summary>
        /// Delays filtering until typing pauses; created in InitializeFilterTimer.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer filterTimer;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            icoSearch.Visibility = Visibility.Hidden;
            // Loads the grid before highlighting the all-items tab, which matches the initial
            // filterStatus of -1.
            RefreshGrid();
            ChangeBackgroundTabButton(tabAllKala);
            InitializeFilterTimer();
        }
        /// <summary>
        /// Opens the editor without blocking, with IDKala 0 passed for a new item.
        /// </summary>
        public void btnAddKala_Click(object sender, RoutedEventArgs e)
        {
            AddKala pg = new AddKala();
            pg.ShowInTaskbar = false;
            pg.Owner = System.Windows.Application.Current.MainWindow;
            pg.IDKala = 0;
            pg.OpenForm();
            pg.Show();
        }
        public void RefreshGrid()
        {
            // Clears the grid first so it stays empty when the count is zero and no page is
            // loaded.
            datagridKala.ItemsSource = null;
            using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
            {
                CountAllKala = db.KalaRepository.GetCount();
                lblCount.Text = CountAllKala.ToString();
            }
            currentPage = 1;
            // Rounds up so a partial last page counts, for example 250 items give Ceiling(2.5) = 3
            // pages.
            pageCount = (int)Math.Ceiling((double)CountAllKala / pageSize);
            CreatePagination();
            if (CountAllKala > 0)
            {
                // Only reached when the count is positive, so at least one button exists; with
                // currentPage 1 this is the first child, which is button "1" in both bar layouts.
                PageButton_Click(stkPagingButtons.Children[currentPage - 1], new RoutedEventArgs());

            }
        }
        /// <summary>
        /// Rebuilds the paging bar from currentPage and pageCount; each button stores its page
        /// number in Tag for PageButton_Click to read.
        /// </summary>
        private void CreatePagination()
        {
            stkPagingButtons.Children.Clear();
            // Up to 16 pages fit as plain buttons; beyond that the bar shows a left group of 1-5,
            // a middle window of five pages and a right group of the last six pages, with "..."
            // markers in the gaps.
            if (pageCount <= 16)
            {
                for (int i = 1; i <= pageCount; i++)
                {
                    var btn = new Button();
                    btn.Content = i.ToString();
                    btn.Tag = i;
                    btn.Style = i == currentPage ? (Style)Application.Current.Resources["pagingButtonSelect"] : (Style)Application.Current.Resources["pagingButton"];
                    btn.Click += PageButton_Click;
                    stkPagingButtons.Children.Add(btn);
                }
                return;
            }
            bool showLeftDots = true;
            bool showRightDots = true;

            // With pageCount 30 the starting values are middlePage 15, a left group of 1-5, a
            // middle window of 13-17 and a right group of 25-30.
            int middlePage = pageCount / 2,
            leftStart = 1,
            leftEnd = 5,
            middleStart = middlePage - 2,
            middleEnd = middlePage + 2,
            rightStart = pageCount - 5,
            rightEnd = pageCount;

            // With rightStart 25 the right dots are dropped once currentPage passes 21, because
            // the middle window then runs up to the right group.
            if (currentPage > rightStart - 4)
            {
                showRightDots = false;
            }
            // The left dots are dropped for pages below 9, when the middle window starts right
            // after page 5.
            if (currentPage < leftEnd + 4)
            {
                showLeftDots = false;
            }
            // Near the start (pages up to 8) the middle window is pinned to 6-10, so page 1 gives
            // 1-5, 6-10, ..., 25-30.
            if (currentPage <= leftEnd + 3)
            {
                middleStart = leftEnd + 1;
                middleEnd = leftEnd + 5;
            }
            // Near the end (currentPage at least rightStart-3, 22 for 30 pages) the window is
            // pinned to the five pages just before the right group, here 20-24.
            if (currentPage >= rightStart - 3)
            {
                middleStart = rightStart - 5;
                middleEnd = rightStart - 1;
            }
            // Otherwise the window is centred on the current page, for example page 15 of 30 gives
            // 1-5 ... 13-17 ... 25-30.
            if (currentPage > leftEnd + 3 && currentPage < rightStart - 3)
            {
                middleStart = currentPage - 2;
                middleEnd = currentPage + 2;
            }
            for (int i = leftStart; i <= leftEnd; i++)
            {
                var btn = new Button();
                btn.Content = i.ToString();
                btn.Tag = i;
                btn.Style = i == currentPage ? (Style)Application.Current.Resources["pagingButtonSelect"] : (Style)Application.Current.Resources["pagingButton"];
                btn.Click += PageButton_Click;
                stkPagingButtons.Children.Add(btn);
            }
            if (showLeftDots)
            {
                TextBlock txtblock = new TextBlock();
                txtblock.Text = "...";
                txtblock.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#6c7682"));
                txtblock.VerticalAlignment = VerticalAlignment.Center;
                txtblock.FontSize = 15;
                txtblock.Margin = new Thickness(10, 5, 10, 5);
                stkPagingButtons.Children.Add(txtblock);

            }
            for (int i = middleStart; i <= middleEnd; i++)
            {
                var btn = new Button();
                btn.Content = i.ToString();
                btn.Tag = i;
                btn.Style = i == currentPage ? (Style)Application.Current.Resources["pagingButtonSelect"] : (Style)Application.Current.Resources["pagingButton"];
                btn.Click += PageButton_Click;
                stkPagingButtons.Children.Add(btn);
            }
            if (showRightDots)
            {
                TextBlock txtblock = new TextBlock();
                txtblock.Text = "...";
                txtblock.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#6c7682"));
                txtblock.VerticalAlignment = VerticalAlignment.Center;
                txtblock.FontSize = 15;
                txtblock.Margin = new Thickness(10, 5, 10, 5);
                stkPagingButtons.Children.Add(txtblock);

            }
            for (int i = rightStart; i <= rightEnd; i++)
            {
                var btn = new Button();
                btn.Content = i.ToString();
                btn.Tag = i;
                btn.Style = i == currentPage ? (Style)Application.Current.Resources["pagingButtonSelect"] : (Style)Application.Current.Resources["pagingButton"];
                btn.Click += PageButton_Click;
                stkPagingButtons.Children.Add(btn);
            }
        }
        /// <summary>
        /// Central loader: it takes the page number from the Tag of any Button, so the other
        /// handlers pass throwaway Buttons that carry only a Tag.
        /// </summary>
        private void PageButton_Click(object sender, RoutedEventArgs e)
        {
            // Handle page button click here          
            int pageNumber = (int)((System.Windows.Controls.Button)sender).Tag;
            currentPage = pageNumber;
            // Zero-based row offset, for example page 3 gives (3-1)*100 = 200.
            int startIndex = (pageNumber - 1) * pageSize;
            if (filteredData)
            {
                using (var dbCtx = new UnitOfWork(AppSetting.DbName))
                {
                    var Kalaes = new System.Collections.ObjectModel.ObservableCollection<ViewModels.KalaViewModel.ForList>(dbCtx.KalaRepository.GetByFilterForList(txtFilter.Text, startIndex, pageSize, filterStatus));
                    datagridKala.ItemsSource = Kalaes;
                    // pageCount is recomputed from the filtered count, so Next stops at the last
                    // page of the filtered rows, not of all items.
                    pageCount = (int)Math.Ceiling((double)dbCtx.KalaRepository.GetCountForList(txtFilter.Text, filterStatus) / pageSize);
                }

            }
            else
            {
                using (var dbCtx = new UnitOfWork(AppSetting.DbName))
                {
                    var Kalaes = new System.Collections.ObjectModel.ObservableCollection<ViewModels.KalaViewModel.ForList>(dbCtx.KalaRepository.GetAllForList(startIndex, pageSize, filterStatus).ToList());
                    datagridKala.ItemsSource = Kalaes;
                    // An empty filter string is passed here, so only filterStatus limits the
                    // count.
                    pageCount = (int)Math.Ceiling((double)dbCtx.KalaRepository.GetCountForList("", filterStatus) / pageSize);

                }
            }
            // The bar is rebuilt only when the unfiltered total exceeds one page, so the highlight
            // follows currentPage; with 100 or fewer items the bar from RefreshGrid stays as it
            // is.
            if (CountAllKala > pageSize)
            {
                CreatePagination();
            }
        }
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The selected row is cast to the list row type; with no selection nothing happens.
            ViewModels.KalaViewModel.ForList row = (ViewModels.KalaViewModel.ForList)datagridKala.SelectedItem;
            if (row != null)
            {
                long id = row.ID;
                AddKala pg = new AddKala();
                pg.ShowInTaskbar = false;
                pg.Owner = System.Windows.Application.Current.MainWindow;
                pg.IDKala = id;
                pg.OpenForm();
                // Edit opens modally with the row's ID, unlike Add, which opens without blocking.
                pg.ShowDialog();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            ViewModels.KalaViewModel.ForList row = (ViewModels.KalaViewModel.ForList)datagridKala.SelectedItem;
            if (row != null)
            {
                winMessageDialog win = new winMessageDialog(true, "هشدار", "آیا از حذف  " + row.KalaName + "  اطمینان دارید ؟", "warning");
                win.ShowDialog();
                if(win.DialogResult == true)
                {
                    using (var dbctx = new UnitOfWork(AppSetting.DbName))
                    {
                        // Items used in invoices are not deleted; the user is told why and the
                        // method returns before DeleteById.
                        var checkUse = dbctx.KalaRepository.CheckUseInInvoice(row.ID);
                        if (checkUse)
                        {
                            new winMessageDialog(false, "هشدار", "حذف  " + row.KalaName + "  به دلیل استفاده در فاکتورها امکان پذیر نمی باشد", "warning").ShowDialog();                         
                            return;
                        }
                        dbctx.KalaRepository.DeleteById(row.ID);
                        dbctx.KalaRepository.Save();
                        var main = (MainWindow)System.Windows.Application.Current.MainWindow;
                        // After the delete, the host frame is cleared and then shown a new
                        // instance of this control, so the list is rebuilt from the database
                        // instead of being patched in place.
                        main.frmMain.NavigationService.Navigate(null);
                        main.frmMain.NavigationService.Navigate(new usercontrolKala());
                        return;
                    }
                }
            }
        }

        private void btnImportFormExcel_Click(object sender, RoutedEventArgs e)
        {
            UtilityPages.winImportKala pg = new UtilityPages.winImportKala();
            pg.ShowInTaskbar = false;
            pg.Owner = System.Windows.Application.Current.MainWindow;
            pg.ShowDialog();
        }

        private void btnExportFormExcel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string fPath = null;
                // An open-file dialog with CheckFileExists off and a placeholder file name lets
                // the user pick a folder; only the directory part of the chosen path is used.
                var saveFile = new Microsoft.Win32.OpenFileDialog();
                saveFile.Title = "یک پوشه جهت ذخیره فایل اکسل را انتخاب نمایید";
                saveFile.CheckFileExists = false;
                saveFile.CheckPathExists = true;
                saveFile.FileName = "انتخاب پوشه";
                var result = saveFile.ShowDialog();
                if (result == true)
                {
                    fPath = Path.GetDirectoryName(saveFile.FileName);
                    using (ExcelPackage excelPackage = new ExcelPackage())
                    {
                        ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add("کالاهای نرم افزار SYMENIA");
                        List<KalaViewModel.ForExportExcel> list;
                        using (var dbCtx = new UnitOfWork(AppSetting.DbName))
                        {
                            list = dbCtx.KalaRepository.GetAllForExportExcel().ToList();
                        }
                        // Both the header and the data come from the public properties of
                        // ForExportExcel, so adding a property to that type adds a column.
                        ExcelRange rows = worksheet.Cells[1, 1, 1, typeof(KalaViewModel.ForExportExcel).GetProperties().Length];
                        var columnIndex = 1;
                        foreach (var property in typeof(KalaViewModel.ForExportExcel).GetProperties())
                        {
                            // Row 1 holds the display name of each property, looked up by property
                            // name.
                            worksheet.Cells[1, columnIndex].Value = Utilities.GetDisplayName<KalaViewModel.ForExportExcel>(null, property.Name);
                            columnIndex++;
                        }
                        var rowIndex = 2;
                        foreach (var item in list)
                        {
                            for (var i = 0; i < item.GetType().GetProperties().Length; i++)
                            {
                                // Data starts at row 2 and fills one row per item, with columns in
                                // the same property order as the header.
                                worksheet.Cells[rowIndex, i + 1].Value = item.GetType().GetProperties()[i].GetValue(item);
                            }
                            rowIndex++;
                        }
                        // The file name is fixed, so each export writes the same file name in the
                        // chosen folder.
                        excelPackage.SaveAs(new FileInfo(Path.Combine(fPath, "کالاهای نرم افزار SYMENIA.xlsx")));
                    }
                    new winMessageDialog(false, "عملیات موفق", "فایل اکسل با موفقیت در مسیر انتخابی ایجاد شد", "success").ShowDialog();
                }

            }
            catch (Exception ex)
            {
                // Any failure during export shows an error dialog with the exception message
                // instead of propagating.
                new winMessageDialog(false, "خطا", "ایحاد فایل اکسل با خطا مواجه شد" + Environment.NewLine + ex.Message, "error").ShowDialog();
            }



        }

        private void btnPrintList_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<KalaViewModel.ForExportExcel> list;
                using (var dbCtx = new UnitOfWork(AppSetting.DbName))
                {
                    list = dbCtx.KalaRepository.GetAllForExportExcel().ToList();
                }
                var report = new StiReport();
                // The report layout is loaded from Prints\ProductList.mrt under the application's
                // base directory, and the rows are registered under the data source name DsKala.
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Prints\\ProductList.mrt");
                if (File.Exists(filePath))
                {
                    report.Load(filePath);
                    report.RegData("DsKala", list);
                    report.ShowWithWpf();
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




        /// <summary>
        /// Previous and Next reuse PageButton_Click through a new Button whose Tag is the target
        /// page, and do nothing at the first or last page.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            if (currentPage > 1)
            {
                PageButton_Click(new Button() { Tag = currentPage - 1 }, new RoutedEventArgs());
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (currentPage < pageCount)
            {
                PageButton_Click(new Button() { Tag = currentPage + 1 }, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Each keystroke restarts the two-second timer, so the query runs once after typing
        /// pauses; the search icon shows while a filter is pending.
        /// </summary>
        private void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
              filterTimer.Stop();
            filterTimer.Start();
            icoSearch.Visibility = Visibility.Visible;
        }



        /// <summary>
        /// Puts back the saved style of the previously highlighted tab, then saves the new tab's
        /// own style before giving it the highlight style, so clicking the same tab twice keeps its
        /// original style on record.
        /// </summary>
        private void ChangeBackgroundTabButton(object sender)
        {
            Button button_status_object = sender as Button;
            if (previousTabButtonClicked != null)
            {
                previousTabButtonClicked.Style = previousTabButtonStyle;
            }
            previousTabButtonClicked = button_status_object;
            previousTabButtonStyle =button_status_object.Style;
            button_status_object.Style = (Style)Application.Current.Resources["tabButtonClick"];
        }

        /// <summary>
        /// Each tab sets its status value and reloads from page 1, keeping the current text filter.
        /// </summary>
        private void tabAllKala_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabAllKala);

            filterStatus = -1;
            if (CountAllKala > 0)
            {
                PageButton_Click(new Button() { Tag = 1 }, new RoutedEventArgs());

            }
        }

        private void tabActiveKala_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabActiveKala);

            filterStatus = 1;
            if (CountAllKala > 0)
            {
                PageButton_Click(new Button() { Tag = 1 }, new RoutedEventArgs());

            }
        }

        private void tabDisableKala_Click(object sender, RoutedEventArgs e)
        {
            ChangeBackgroundTabButton(tabDisableKala);

            filterStatus = 0;
            if (CountAllKala > 0)
            {
                PageButton_Click(new Button() { Tag = 1 }, new RoutedEventArgs());

            }
        }

        private void InitializeFilterTimer()
        {
            filterTimer = new System.Windows.Threading.DispatcherTimer();
            filterTimer.Interval = TimeSpan.FromSeconds(2);
            filterTimer.Tick += FilterTimer_Tick;
        }

        /// <summary>
        /// Stopping the timer on its first tick makes the filter run once for each pause in typing.
        /// </summary>
        private void FilterTimer_Tick(object sender, EventArgs e)
        {
            filterTimer.Stop();
            ApplyFilter();
            icoSearch.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Always goes back to page 1, since the old page may be past the end of the new results;
        /// clearing the box switches back to the unfiltered query.
        /// </summary>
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
            // When the table had no items at the last refresh, nothing is loaded, and the grid
            // stays empty whatever is typed.
            if (CountAllKala > 0)
            {
                PageButton_Click(new Button() { Tag = currentPage }, new RoutedEventArgs());

            }
        }

    }
}
