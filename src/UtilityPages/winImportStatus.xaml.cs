/*
 * Imports invoice status values from an Excel workbook into the local invoice table, matching rows
 * by tax number. Choosing a file opens an EPPlus package on a worker thread and fills the sheet
 * list. Selecting a sheet, which happens automatically for the first one, reads its rows into
 * dataSource, builds grid columns from row 1, fills both column pickers, and then restores saved
 * picker choices from Settings.ini. Saving checks both pickers and, on another worker thread,
 * writes the chosen status column into each invoice whose tax number matches. Workers reach
 * controls only through Dispatcher.Invoke, and the one excelPackage is shared by both reading
 * steps and disposed when the window closes.
 */
using SymeNia.MainPages;
using Microsoft.Win32;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;


namespace SymeNia.UtilityPages
{
    /// <summary>
    /// Interaction logic for winImportStatus.xaml
    /// </summary>
    public partial class winImportStatus : Window
    {
        /// <summary>
        /// Opened by btnSelectFile_Click and read later by cbxSheet_SelectionChanged, so it must
        /// stay open between the two; it is replaced on each new file and disposed in Closed.
        /// </summary>
        ExcelPackage excelPackage;
        /// <summary>
        /// Data rows of the current sheet, starting at row 2. Each array holds one cell per column
        /// from 1 to the last used column, and a null where the cell's text is blank. It is
        /// replaced whole on each sheet load and read by the save thread.
        /// </summary>
        List<object[]> dataSource = new List<object[]>();
        public winImportStatus()
        {
            InitializeComponent();
            // Save stays off until a sheet has loaded, and the template button stays hidden until
            // a file has opened, because both act on the picker lists that a sheet load builds.
            btnSave.IsEnabled = false;
            lblPleaseWait.Visibility = Visibility.Collapsed;
            btnSaveTemplate.Visibility = Visibility.Collapsed;
            Closed += (s, e) => excelPackage?.Dispose();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnSelectFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Excel Files (*.xlsx, *.xls, *.csv)| *.xlsx;*.xls;*.csv";
                openFileDialog.Title = "لطفا فایل اکسل را انتخاب نمایید";
                if (openFileDialog.ShowDialog() != true)
                    return;

                btnSelectFile.IsEnabled = false;
                btnSave.IsEnabled = false;
                lblPleaseWait.Visibility = Visibility.Visible;
                cbxSheet.IsEnabled = false;

                // The file name is read here on the UI thread so the worker only captures a string
                // and never touches the dialog.
                string selectedFileName = openFileDialog.FileName;

                Thread thread = new Thread(() =>
                {
                    try
                    {
                        // Any package from an earlier file is released before the field is
                        // reassigned.
                        excelPackage?.Dispose();
                        excelPackage = new ExcelPackage(new System.IO.FileInfo(selectedFileName));
                        // With 1-based worksheets, the valid indexes run from 1 to Count, which is
                        // the range the loop below uses.
                        excelPackage.Compatibility.IsWorksheets1Based = true;
                        int numberOfSheets = excelPackage.Workbook.Worksheets.Count;

                        this.Dispatcher.Invoke(() =>
                        {
                            // Clearing the items drops the selection to -1, and
                            // cbxSheet_SelectionChanged ignores that case.
                            cbxSheet.Items.Clear();

                            for (int sheetIndex = 1; sheetIndex <= numberOfSheets; sheetIndex++)
                            {
                                cbxSheet.Items.Add(excelPackage.Workbook.Worksheets[sheetIndex].Name);
                            }

                            btnSelectFile.IsEnabled = true;
                            cbxSheet.IsEnabled = true;
                            lblPleaseWait.Visibility = Visibility.Collapsed;
                            // Selecting index 0 raises SelectionChanged, and that loads the first
                            // sheet without any further user action.
                            cbxSheet.SelectedIndex = 0;
                            btnSaveTemplate.Visibility = Visibility.Visible;
                        });
                    }
                    catch (Exception ex)
                    {
                        // On failure the window is unlocked again, but the sheet list and
                        // dataSource from any earlier file are left as they were.
                        this.Dispatcher.Invoke(() =>
                        {
                            new winMessageDialog(false, "خطا", "خطای فایل اکسل" + Environment.NewLine + "!لطفا فایل اکسل بسته باشد" + Environment.NewLine + ex.Message, "error") { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.ShowDialog();

                            btnSelectFile.IsEnabled = true;
                            cbxSheet.IsEnabled = true;
                            lblPleaseWait.Visibility = Visibility.Collapsed;
                            cbxSheet.SelectedIndex = 0;
                        });
                    }
                });
                // A background thread does not keep the process alive after the window or the app
                // closes; STA is set explicitly for the thread.
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception ex)
            {
                new winMessageDialog(false, "خطا", "خطای فایل اکسل" + Environment.NewLine + ex.Message, "error") { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.ShowDialog();
            }

        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written unless both a tax-id column and a status column have been chosen.
            if (!CheckValues())
                return;

            try
            {
                txtButtonSave.Text = "در حال ذخیره اطلاعات ...";
                btnSave.IsEnabled = false;
                lblPleaseWait.Visibility = Visibility.Visible;
                // Both indexes are copied on the UI thread because the worker cannot read the
                // combo boxes. Index 0 is the placeholder, so index k means array slot k-1. For
                // example, with headers A, B and C, choosing B gives index 2 and reads item[1].
                int taxIdIndex = cbxTaxId.SelectedIndex;
                int statusIndex = cbxStatus.SelectedIndex;

                Thread thread = new Thread(() =>
                {
                    try
                    {
                        using (UnitOfWork uw = new UnitOfWork(Models.AppSetting.DbName))
                        {
                            foreach (var item in dataSource)
                            {
                                // Rows whose tax-id cell is null or empty are skipped, and so are
                                // tax ids with no matching invoice.
                                var taxId = taxIdIndex != 0 ? item[taxIdIndex - 1]?.ToString() : null;
                                if (!string.IsNullOrEmpty(taxId))
                                {
                                    var invoiceTable = uw.InvoiceRepository.GetByTaxId(taxId);
                                    if (invoiceTable != null)
                                    {
                                        // The status cell is stored as its string form, or as null
                                        // when the cell was blank.
                                        invoiceTable.StatusTaxSite = item[statusIndex - 1]?.ToString();
                                        uw.InvoiceRepository.Update(invoiceTable);
                                    }
                                }
                            }

                            // All updates are saved together once the loop ends, so an exception
                            // during the loop leaves nothing saved through this unit of work.
                            uw.InvoiceRepository.Save();
                        }

                        this.Dispatcher.Invoke(() =>
                        {
                            btnSave.IsEnabled = true;
                            txtButtonSave.Text = "انتقال اطلاعات به وضعیت صورتحساب";
                            lblPleaseWait.Visibility = Visibility.Collapsed;

                            new winMessageDialog(false, "عملیات موفق", "انتقال اطلاعات وضعیت صورتحساب در کارپوشه با موفقیت انجام پذیرفت", "success") { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.ShowDialog();
                            var mainPage = (MainWindow)Application.Current.MainWindow;
                            // Navigating to null and then to a new invoice page forces the page to
                            // be rebuilt, so it shows the new statuses.
                            mainPage.frmMain.NavigationService.Navigate(null);
                            mainPage.frmMain.NavigationService.Navigate(new usercontrolInvoice());
                            Close();
                        });
                    }
                    catch (Exception ex)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            btnSave.IsEnabled = true;
                            txtButtonSave.Text = "انتقال اطلاعات به وضعیت صورتحساب";
                            lblPleaseWait.Visibility = Visibility.Collapsed;

                            new winMessageDialog(false, "خطا", "ذخیره اطلاعات با خطا مواجه شد" + Environment.NewLine + ex.Message, "error") { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.ShowDialog();
                        });
                    }
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception ex)
            {
                // This handles only failures that occur before the worker starts, and it restores
                // the button the same way as the worker's own catch.
                btnSave.IsEnabled = true;
                txtButtonSave.Text = "انتقال اطلاعات به کالا";
                lblPleaseWait.Visibility = Visibility.Collapsed;

                new winMessageDialog(false, "خطا", "ذخیره اطلاعات با خطا مواجه شد" + Environment.NewLine + ex.Message, "error") { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.ShowDialog();
            }

        }

        /// <summary>
        /// Returns false after one info dialog; the tax-id column is checked first, so the user
        /// sees at most one prompt per click.
        /// </summary>
        private bool CheckValues()
        {
            try
            {
                if (cbxTaxId.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "انتخاب مقدار", "لطفا ستون حاوی شماره مالیاتی صورتحساب را انتخاب نمایید", "info") { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.ShowDialog();
                    return false;
                }
                if (cbxStatus.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "انتخاب مقدار", "لطفا ستون حاوی وضعیت صورتحساب را انتخاب نمایید", "info") { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.ShowDialog();
                    return false;
                }
                return true;
            }
            catch(Exception ex)
            {
                new winMessageDialog(false, "خطا", "خطای بررسی مقادیر" + Environment.NewLine + ex.Message, "error") { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.ShowDialog();
                return false;
            }          
        }

        private void cbxSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the sheet list sets the index to -1, and that must not start a load.
            if (cbxSheet.SelectedIndex < 0)
                return;

            lblPleaseWait.Visibility = Visibility.Visible;
            btnSave.IsEnabled = false;
            // Combo positions start at 0, while worksheets are 1-based here.
            int selectedSheet = cbxSheet.SelectedIndex + 1;

            // The grid is emptied before loading starts, so rows from the previous sheet are not
            // shown while the worker runs.
            datagridKala.ItemsSource = null;
            datagridKala.Items.Clear();

            Thread thread = new Thread(() =>
            {
                try
                {
                    List<object[]> tempDataSource = new List<object[]>();
                    ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets[selectedSheet];

                    // Row 1 is treated as the header, so data starts at row 2. An empty sheet has
                    // no Dimension, and the exception that follows lands in the catch below.
                    for (int row = 2; row <= worksheet.Dimension.End.Row; row++)
                    {
                        List<object> rowValues = new List<object>();
                        for (int column = 1; column <= worksheet.Dimension.End.Column; column++)
                        {
                            var cell = worksheet.Cells[row, column];

                            // شرط اضافه برای بررسی خالی بودن سلول
                            rowValues.Add(string.IsNullOrWhiteSpace(cell?.Text) ? null : cell.Value);
                        }
                        // Each row becomes a fixed-length array, so grid bindings and the save
                        // loop can index it by column position.
                        tempDataSource.Add(rowValues.ToArray());
                    }

                    // Header cells span row 1 from column 1 to the sheet's last used column.
                    ExcelRange headerRow = worksheet.Cells[1, 1, 1, worksheet.Dimension.End.Column];

                    this.Dispatcher.Invoke(() =>
                    {
                        // If the user picked another sheet while this one was loading, this result
                        // is dropped, so an older load cannot overwrite the newer one.
                        if (selectedSheet != cbxSheet.SelectedIndex + 1) return; // a later sheet selection owns the grid
                        datagridKala.Columns.Clear();
                        cbxTaxId.Items.Clear();
                        cbxStatus.Items.Clear();
                        // The placeholder takes index 0 in both pickers, which is why CheckValues
                        // rejects 0 and btnSave_Click subtracts 1.
                        cbxTaxId.Items.Add("انتخاب کنید");
                        cbxStatus.Items.Add("انتخاب کنید");
                        foreach (ExcelRangeBase cell in headerRow)
                        {
                            var column = new DataGridTextColumn
                            {
                                Header = cell.Text,
                                Binding = new Binding($"[{cell.Start.Column - 1}]"), //به این دلیل که ایندکس کلاس دیتاگرید از صفر شروع می شود
                                MinWidth = 100
                            };
                            datagridKala.Columns.Add(column);
                            cbxTaxId.Items.Add(cell.Text);
                            cbxStatus.Items.Add(cell.Text);
                        }
                        // Both pickers reset to the placeholder before the saved choices are
                        // applied.
                        cbxTaxId.SelectedIndex = 0;
                        cbxStatus.SelectedIndex = 0;
                        dataSource = tempDataSource;
                        datagridKala.ItemsSource = dataSource;
                        lblPleaseWait.Visibility = Visibility.Collapsed;
                        // Saved picker choices are restored only after the new header items exist,
                        // so the stored indexes point into this sheet's columns.
                        ReadTemplateExcel();
                        btnSave.IsEnabled = true;
                    });
                }
                catch (Exception ex)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        lblPleaseWait.Visibility = Visibility.Collapsed;
                        new winMessageDialog(false, "خطا", "خطا در خواندن شیت اکسل" + Environment.NewLine + ex.Message, "error") { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.ShowDialog();
                    });
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        private void btnSaveTemplate_Click(object sender, RoutedEventArgs e)
        {
            if (CheckValues())
            {
                WriteTemplateExcel();
                new winMessageDialog(false, "عملیات موفق", "فایل اکسل به عنوان قالب با موفقیت ذخیره شد", "success") { ShowInTaskbar = false, Owner = Application.Current.MainWindow }.ShowDialog();
            }
        }

        /// <summary>
        /// Stores the picker positions, not the header text, under the ImportExcelStatus section of
        /// Settings.ini beside the executable. A later sheet therefore gets the same column
        /// positions whatever its headers are.
        /// </summary>
        private void WriteTemplateExcel()
        {
            string targetDir = AppDomain.CurrentDomain.BaseDirectory;
            string settingFile = System.IO.Path.Combine(targetDir, "Settings.ini");
            var setting = new IniFile(settingFile);
            setting.IniWriteValue("ImportExcelStatus", "cbxTaxId", cbxTaxId.SelectedIndex.ToString());
            setting.IniWriteValue("ImportExcelStatus", "cbxStatus", cbxStatus.SelectedIndex.ToString());
        }

        /// <summary>
        /// When Settings.ini is missing, nothing changes and both pickers keep the placeholder;
        /// when a key is missing, the default "0" also selects the placeholder.
        /// </summary>
        private void ReadTemplateExcel()
        {
            string targetDir = AppDomain.CurrentDomain.BaseDirectory;
            string settingFile = System.IO.Path.Combine(targetDir, "Settings.ini");

            if (System.IO.File.Exists(settingFile))
            {
                var setting = new IniFile(settingFile);
                cbxTaxId.SelectedIndex = int.Parse(setting.IniReadValue("ImportExcelStatus", "cbxTaxId", "0"));
                cbxStatus.SelectedIndex = int.Parse(setting.IniReadValue("ImportExcelStatus", "cbxStatus", "0"));
            }
        }
    }
}
