/*
 * Imports customer records from a spreadsheet into the customer repository through a WPF dialog.
 * Choosing a file opens an ExcelPackage, keeps it in a field until the window closes, and lists
 * the workbook's worksheets. Picking a sheet reads every row below the header row into dataSource
 * as object arrays, shows them in the grid, and fills each field combo box with a placeholder
 * followed by the sheet's headers. Each box's SelectedIndex then names a column: 0 means the
 * default value, and k means array slot k-1. Saving runs CheckValues first, then inserts one
 * CustomerModel per row and calls Save once; the chosen indices can be stored in Settings.ini and
 * are restored after each sheet load.
 */
using SymeNia.MainPages;
using SymeNia.Models;
using SymeNia.UtilityPages;
using SymeNia.Utility;
using Microsoft.Win32;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Policy;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SymeNia.UtilityPages
{
    /// <summary>
    /// Interaction logic for winImportCustomer.xaml
    /// </summary>
    public partial class winImportCustomer : Window
    {
        /// <summary>
        /// Rows of the selected sheet, one array per data row with one slot per used sheet column.
        /// The whole list is replaced each time a sheet finishes loading, and CheckValues and
        /// btnSave_Click read it.
        /// </summary>
        List<object[]> dataSource = new List<object[]>();

        /// <summary>
        /// Workbook of the chosen file. It is null until a file is loaded, is replaced on each new
        /// selection, and is disposed when the window closes.
        /// </summary>
        ExcelPackage excelPackage;

        public winImportCustomer()
        {
            InitializeComponent();
            // Saving stays off until a sheet has been read, and the template button stays hidden
            // until a file has been opened.
            btnSave.IsEnabled = false;
            lblPleaseWait.Visibility = System.Windows.Visibility.Collapsed;
            btnSaveTemplate.Visibility = System.Windows.Visibility.Collapsed;
            // Releases the open workbook; the null-conditional covers closing the window before
            // any file was chosen.
            Closed += (s, e) => excelPackage?.Dispose();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only called for the left button because it needs the left mouse button
            // to be held down.
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Opens the chosen workbook and lists its sheets. The actual row reading is done by
        /// cbxSheet_SelectionChanged, which runs when the selection is set below.
        /// </summary>
        private async void btnSelectFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Filter = "Excel Files (*.xlsx, *.xls, *.csv)|*.xlsx;*.xls;*.csv",
                    Title = "لطفا فایل اکسل را انتخاب نمایید"
                };

                if (openFileDialog.ShowDialog() == true)
                {

                    // Inputs are locked while the workbook opens so another file or sheet cannot
                    // be picked mid-load. The finally block re-enables them, except Save, which
                    // only a successful sheet read turns back on.
                    btnSelectFile.IsEnabled = false;
                    btnSave.IsEnabled = false;
                    lblPleaseWait.Visibility = System.Windows.Visibility.Visible;
                    cbxSheet.IsEnabled = false;

                    var selectedFileName = openFileDialog.FileName;
                    await Task.Run(() =>
                    {
                        // The previous package is disposed before it is replaced so its file is
                        // released. Opening runs on a worker thread so the window stays
                        // responsive.
                        excelPackage?.Dispose();
                        excelPackage = new ExcelPackage(new FileInfo(selectedFileName));
                        // With 1-based worksheets, Worksheets[1] is the first sheet. This matches
                        // the loop below and the SelectedIndex + 1 used when a sheet is read.
                        excelPackage.Compatibility.IsWorksheets1Based = true;
                    });

                    int numberOfSheets = excelPackage.Workbook.Worksheets.Count;
                    // Clearing the items drops the selection to -1, which the sheet handler
                    // ignores. Setting index 0 after refilling then raises SelectionChanged and
                    // loads the first sheet.
                    cbxSheet.Items.Clear();
                    for (int i = 1; i <= numberOfSheets; i++)
                    {
                        cbxSheet.Items.Add(excelPackage.Workbook.Worksheets[i].Name);
                    }

                    cbxSheet.SelectedIndex = 0;
                    btnSaveTemplate.Visibility = System.Windows.Visibility.Visible;
                }

            }
            catch (IOException ioEx)
            {
                // IO failures are caught ahead of the general handler so the message can ask for
                // the file to be closed.
                winMessageDialog win = new winMessageDialog(false, "خطا", "خطای فایل اکسل" + Environment.NewLine + "!لطفا فایل اکسل بسته باشد" + Environment.NewLine + ioEx.Message, "error");
                win.ShowDialog();
            }
            catch (Exception ex)
            {
                winMessageDialog win = new winMessageDialog(false, "خطا", "خطای فایل اکسل" + Environment.NewLine + ex.Message, "error");
                win.ShowDialog();
            }
            finally
            {
                btnSelectFile.IsEnabled = true;
                cbxSheet.IsEnabled = true;
                lblPleaseWait.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Inserts one customer per row of dataSource. Nothing is written if CheckValues reports a
        /// problem.
        /// </summary>
        private async void btnSave_Click(object sender, RoutedEventArgs e)
        {

            if (!CheckValues()) return;

            try
            {
                // Palette from which each imported customer's background color is picked at
                // random.
                List<string> colorsList = new List<string>()
                {
                    "#F44336", // سرخ
                    "#E91E63", // صورتی
                    "#9C27B0", // بنفش
                    "#673AB7", // بنفش ارغوانی
                    "#3F51B5", // آبی نفتی
                    "#2196F3", // آبی
                    "#03A9F4", // آبی روشن
                    "#00BCD4", // فیروزه‌ای
                    "#009688", // فیروزه‌ای متمایل به سبز
                    "#4CAF50", // سبز
                    "#8BC34A", // سبز روشن
                    "#CDDC39", // زرد مایل به سبز
                    "#FFEB3B", // زرد
                    "#FFC107", // زرد طلایی
                    "#FF9800", // نارنجی
                    "#FF5722", // نارنجی سرخ
                    "#795548", // قهوه‌ای
                    "#9E9E9E", // خاکستری
                    "#607D8B", // آبی خاکستری
                    "#333333"  // خاکستری تیره
                };

                var rand = new Random();

                // Next code to hand out when codes are generated; it is only used while cbxCode is
                // on its default entry.
                long endFreeCode = 1;

                txtButtonSave.Text = "در حال ذخیره اطلاعات ...";
                btnSave.IsEnabled = false;
                lblPleaseWait.Visibility = System.Windows.Visibility.Visible;

                // With the code column on its default, codes start from the value GetMaxCode
                // returns and rise by one per row. For example, if it returns 40, three rows get
                // 40, 41 and 42.
                if (cbxCode.SelectedIndex == 0)
                {
                    using (UnitOfWork uowTemp = new UnitOfWork(AppSetting.DbName))
                    {
                        endFreeCode = uowTemp.CustomerRepository.GetMaxCode();
                    }
                }

                // Selections are copied into locals because the combo boxes belong to the UI
                // thread and the loop below runs on a worker thread. Each index k refers to row[k
                // - 1], and 0 means no column.
                int codeIndex = cbxCode.SelectedIndex, nameIndex = cbxName.SelectedIndex, kindIndex = cbxKind.SelectedIndex, nationalCodeIndex = cbxNationalCode.SelectedIndex, codeEghtesadiIndex = cbxCodeEghtesadi.SelectedIndex;
                int postalCodeIndex = cbxPostalCode.SelectedIndex, tellIndex = cbxTell.SelectedIndex, addressIndex = cbxAddress.SelectedIndex, codeShobeIndex = cbxCodeShobe.SelectedIndex, passportIdIndex = cbxPassportId.SelectedIndex;
                await Task.Run(() =>
                {
                    // A single unit of work holds every insert, and Save is called once after the
                    // loop, so an exception on any row leaves Save unreached.
                    using (UnitOfWork uow = new UnitOfWork(AppSetting.DbName))
                    {


                        foreach (var row in dataSource)
                        {

                            // ID and Code get the same value. Kind is 1 when no column is mapped
                            // or the cell is empty, otherwise the cell's number. Unmapped or blank
                            // text fields become an empty string, and CharName takes the name's
                            // first character.
                            var item = new CustomerModel
                            {
                                ID = codeIndex == 0 ? endFreeCode : (row[codeIndex - 1]?.ToString().ToLong()).GetValueOrDefault(),
                                Code = codeIndex == 0 ? endFreeCode : (row[codeIndex - 1]?.ToString().ToLong()).GetValueOrDefault(),
                                CharName = row[nameIndex - 1]?.ToString().SubstringSafe(0, 1),
                                BgColor = colorsList[rand.Next(colorsList.Count)],
                                CustomerName = row[nameIndex - 1]?.ToString(),
                                Kind = kindIndex == 0 ? 1 : (row[kindIndex - 1] == null ? null : Utilities.OneIfEmpty(row[kindIndex - 1].ToString()).ToInt()) ?? 1,
                                NationalCode = nationalCodeIndex == 0 ? "" : row[nationalCodeIndex - 1]?.ToString() ?? "",
                                CodeEghtesadi = codeEghtesadiIndex == 0 ? "" : row[codeEghtesadiIndex - 1]?.ToString() ?? "",
                                CodePosti = postalCodeIndex == 0 ? "" : row[postalCodeIndex - 1]?.ToString() ?? "",
                                Tell = tellIndex == 0 ? "" : row[tellIndex - 1]?.ToString() ?? "",
                                Address = addressIndex == 0 ? "" : row[addressIndex - 1]?.ToString() ?? "",
                                CodeShobe = codeShobeIndex == 0 ? "" : row[codeShobeIndex - 1]?.ToString() ?? "",
                                PassportId = passportIdIndex == 0 ? "" : row[passportIdIndex - 1]?.ToString() ?? "",
                                Status = 1

                            };
                            uow.CustomerRepository.Insert(item);

                            if (codeIndex == 0)
                                endFreeCode++;
                        }

                        uow.CustomerRepository.Save();
                    }
                });

                winMessageDialog win = new winMessageDialog(false, "عملیات موفق", "انتقال اطلاعات طرف حساب با موفقیت انجام پذیرفت", "success");
                win.ShowDialog();

                // After success, the main window's frame is emptied and a fresh customer page is
                // loaded so the list includes the imported rows. This dialog then closes.
                var mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
                mainWindow.frmMain.NavigationService.Navigate(null);
                mainWindow.frmMain.NavigationService.Navigate(new usercontrolCustomer());
                Close();
            }
            catch (Exception ex)
            {
                winMessageDialog win = new winMessageDialog(false, "خطا", "ذخیره اطلاعات با خطا مواجه شد" + Environment.NewLine + ex.Message, "error");
                win.ShowDialog();
            }
            finally
            {
                // Runs after both success and failure; on success the window has already been
                // asked to close.
                btnSave.IsEnabled = true;
                txtButtonSave.Text = "انتقال اطلاعات به طرف حساب";
                lblPleaseWait.Visibility = System.Windows.Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Validates the mapping against dataSource and the database, showing a dialog and
        /// returning false at the first problem. It checks in this order: a name column is chosen,
        /// a mapped code column is numeric and unique both against stored codes and within the
        /// file, names are non-empty, and a mapped kind column is numeric and known. Any exception
        /// is reported and also yields false.
        /// </summary>
        private bool CheckValues()
        {
            try
            {

                // Data row counter for messages. Row 1 is the first array in dataSource, which is
                // sheet row 2 because the first sheet row holds the headers.
                int row = 1;

                if (cbxName.SelectedIndex == 0)
                {
                    winMessageDialog win = new winMessageDialog(false, "انتخاب مقدار", "لطفا ستون حاوی نام طرف حساب را انتخاب نمایید", "info");
                    win.ShowDialog();
                    return false;
                }


                if (cbxCode.SelectedIndex != 0)
                {

                    var index = cbxCode.SelectedIndex - 1;
                    foreach (var item in dataSource)
                    {
                        if (!Utilities.IsNumeric(item[index]))
                        {
                            winMessageDialog win = new winMessageDialog(false, "خطا", "در ستون کد در سیستم حسابداری فایل اکسل مقدار غیر عددی وجود دارد" + Environment.NewLine + $"شماره ردیف : {row}" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error");
                            win.ShowDialog();
                            return false;
                        }
                        row++;
                    }

                    // The counter is reset after each numeric scan so every message counts from
                    // the first data row.
                    row = 1;

                    var customerField = new List<CustomerModel>();
                    using (var uow = new UnitOfWork(AppSetting.DbName))
                    {
                        customerField = uow.CustomerRepository.GetAll().ToList();
                    }

                    // Both sides are compared as text, so a stored code 12 matches a cell whose
                    // value prints as 12.
                    var existField = customerField.Select(x => x.Code.ToString());

                    var newField = dataSource.Select(d => d[cbxCode.SelectedIndex - 1].ToString());

                    // Find duplicates
                    var duplicates = existField.Intersect(newField);

                    // Display duplicates if any
                    if (duplicates.Any())
                    {
                        winMessageDialog win = new winMessageDialog(false, "خطا", "در ستون کد در سیستم حسابداری مقدار تکراری با اطلاعات نرم افزار وجود دارد" + Environment.NewLine + $"شماره های تکراری موجود در نرم افزار : {string.Join(", ", duplicates.Select(x => x.ToString()))}" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error");
                        win.ShowDialog();
                        return false;
                    }

                    // Groups by the raw cell objects. For example, codes 5, 7, 5 form one group of
                    // two 5s, and Distinct below lists 5 only once.
                    var fileExcelDuplicates = dataSource.GroupBy(x => x[cbxCode.SelectedIndex - 1]).Where(g => g.Count() > 1).SelectMany(g => g);
                    if (fileExcelDuplicates.Any())
                    {
                        winMessageDialog win = new winMessageDialog(false, "خطا", "در ستون کد در سیستم حسابداری فایل اکسل مقدار تکراری وجود دارد" + Environment.NewLine + "شماره تکراری فایل اکسل : " + string.Join(", ", fileExcelDuplicates.Select(x => x[cbxCode.SelectedIndex - 1]).Distinct()) + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error");
                        win.ShowDialog();
                        return false;
                    }

                }

                // Runs whether or not a code column is chosen. Blank cells were stored as null
                // when the sheet was read, so they fail here.
                if (dataSource.Select(d => d[cbxName.SelectedIndex - 1]).Any(v => string.IsNullOrEmpty(v?.ToString())))
                {
                    winMessageDialog win = new winMessageDialog(false, "خطا", "در ستون نام طرف حساب مقدار خالی وجود دارد" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error");
                    win.ShowDialog();
                    return false;
                }

                // The kind column is checked only when mapped; when unmapped, every row gets kind
                // 1 at save time.
                if (cbxKind.SelectedIndex != 0)
                {
                    var index = cbxKind.SelectedIndex - 1;
                    foreach (var item in dataSource)
                    {
                        if (!Utilities.IsNumeric(item[index]))
                        {
                            winMessageDialog win = new winMessageDialog(false, "خطا", "در ستون کد نوع فایل اکسل مقدار غیر عددی وجود دارد" + Environment.NewLine + $"شماره ردیف : {row}" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error");
                            win.ShowDialog();
                            return false;
                        }
                        row++;
                    }

                    row = 1;

                    var kindCustomer = new List<KindCustomerModel>();

                    using (var uow = new UnitOfWork(AppSetting.DbName))
                    {
                        kindCustomer = uow.KindCustomerRepository.GetAll().ToList();
                    }

                    // Kind values in the file must equal the text of an existing kind ID. For
                    // example, with kinds 1 and 2 stored, a cell holding 3 is rejected and the
                    // message lists 1, 2.
                    var kindCustomerField = kindCustomer.Select(x => x.ID.ToString());

                    var fileKindCustomer = dataSource.Select(d => d[cbxKind.SelectedIndex - 1].ToString());

                    if (!fileKindCustomer.All(x => kindCustomerField.Contains(x)))
                    {
                        winMessageDialog win = new winMessageDialog(false, "خطا", "در ستون کد نوع کدی یافت شد که در نرم افزار وجود ندارد" + Environment.NewLine + $"کدهای مجاز : {string.Join(", ", kindCustomerField.Select(x => x.ToString()))}" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error");
                        win.ShowDialog();
                        return false;
                    }

                }


                return true;
            }
            catch (Exception ex)
            {
                winMessageDialog win = new winMessageDialog(false, "خطا", "خطای بررسی مقادیر" + Environment.NewLine + ex.Message, "error");
                win.ShowDialog();
                return false;
            }
        }

        /// <summary>
        /// Reads the chosen sheet into temporary lists on a worker thread. It then rebuilds the
        /// grid columns and the ten mapping boxes from the header row before swapping dataSource
        /// in.
        /// </summary>
        private async void cbxSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // SelectedIndex is -1 while the sheet list is being cleared for a new file.
            if (cbxSheet.SelectedIndex < 0) return;

            lblPleaseWait.Visibility = System.Windows.Visibility.Visible;
            btnSave.IsEnabled = false;

            // ItemsSource is detached first because WPF does not allow Items.Clear while an
            // ItemsSource is set.
            datagridCustomer.ItemsSource = null;
            datagridCustomer.Items.Clear();

            // Captured before the await so the check after it can compare against the current
            // selection.
            int selectedSheetIndex = cbxSheet.SelectedIndex + 1;

            try
            {
                // Fresh lists keep dataSource and the grid untouched if reading fails or the
                // result is discarded.
                List<object[]> tempDataSource = new List<object[]>();
                List<string> tempHeaders = new List<string>();

                await Task.Run(() =>
                {
                    var worksheet = excelPackage.Workbook.Worksheets[selectedSheetIndex];

                    if (worksheet == null) throw new Exception("Sheet not found.");

                    // Starts at row 2 because row 1 is the header row. Every data row gets as many
                    // slots as the sheet's used width, so column positions line up across all
                    // rows.
                    for (int rowIndex = 2; rowIndex <= worksheet.Dimension.End.Row; rowIndex++)
                    {
                        var rowData = new List<object>();
                        for (int col = 1; col <= worksheet.Dimension.End.Column; col++)
                        {
                            var cell = worksheet.Cells[rowIndex, col];
                            // Cells whose displayed text is empty or whitespace are stored as
                            // null, so later checks treat them as missing. Other cells keep their
                            // typed Value rather than the formatted text.
                            rowData.Add(string.IsNullOrWhiteSpace(cell?.Text) ? null : cell.Value);
                        }
                        tempDataSource.Add(rowData.ToArray());
                    }

                    // Extract column headers
                    for (int col = 1; col <= worksheet.Dimension.End.Column; col++)
                    {
                        // A column with no header cell gets a generated name such as Column3.
                        tempHeaders.Add(worksheet.Cells[1, col]?.Text ?? $"Column{col}");
                    }
                });
                if (selectedSheetIndex != cbxSheet.SelectedIndex + 1) return; // a later sheet selection owns the grid

                // Clear existing columns and items
                datagridCustomer.Columns.Clear();
                cbxCode.Items.Clear();
                cbxCodeEghtesadi.Items.Clear();
                cbxName.Items.Clear();
                cbxKind.Items.Clear();
                cbxNationalCode.Items.Clear();
                cbxPostalCode.Items.Clear();
                cbxTell.Items.Clear();
                cbxAddress.Items.Clear();
                cbxCodeShobe.Items.Clear();
                cbxPassportId.Items.Clear();

                // Add default options to combo boxes
                cbxCode.Items.Add("مقدار پیشفرض");
                cbxCodeEghtesadi.Items.Add("مقدار پیشفرض");
                // cbxName starts with a prompt rather than a default because CheckValues rejects
                // index 0 for the name.
                cbxName.Items.Add("انتخاب کنید");
                cbxKind.Items.Add("مقدار پیشفرض");
                cbxNationalCode.Items.Add("مقدار پیشفرض");
                cbxPostalCode.Items.Add("مقدار پیشفرض");
                cbxTell.Items.Add("مقدار پیشفرض");
                cbxAddress.Items.Add("مقدار پیشفرض");
                cbxCodeShobe.Items.Add("مقدار پیشفرض");
                cbxPassportId.Items.Add("مقدار پیشفرض");

                // Add columns and items to combo boxes
                foreach (var header in tempHeaders)
                {
                    // Each grid column binds to an array slot by position, so header k reads row[k
                    // - 1] just as the combo boxes do.
                    var column = new DataGridTextColumn
                    {
                        Header = header,
                        Binding = new System.Windows.Data.Binding($"[{datagridCustomer.Columns.Count}]"), // columns added so far = this header's index, even when headers repeat
                        MinWidth = 100
                    };
                    datagridCustomer.Columns.Add(column);

                    cbxCode.Items.Add(header);
                    cbxCodeEghtesadi.Items.Add(header);
                    cbxName.Items.Add(header);
                    cbxKind.Items.Add(header);
                    cbxNationalCode.Items.Add(header);
                    cbxPostalCode.Items.Add(header);
                    cbxTell.Items.Add(header);
                    cbxAddress.Items.Add(header);
                    cbxCodeShobe.Items.Add(header);
                    cbxPassportId.Items.Add(header);
                }

                // Set default selected indices
                cbxCode.SelectedIndex = 0;
                cbxCodeEghtesadi.SelectedIndex = 0;
                cbxName.SelectedIndex = 0;
                cbxKind.SelectedIndex = 0;
                cbxNationalCode.SelectedIndex = 0;
                cbxPostalCode.SelectedIndex = 0;
                cbxTell.SelectedIndex = 0;
                cbxAddress.SelectedIndex = 0;
                cbxCodeShobe.SelectedIndex = 0;
                cbxPassportId.SelectedIndex = 0;

                // Update data source and DataGrid
                dataSource = tempDataSource;
                datagridCustomer.ItemsSource = dataSource;

                // Restores a saved mapping after the defaults are set. An exception here goes to
                // the catch below and leaves Save disabled, because the enable step comes after
                // this call.
                ReadTemplateExcel();
                btnSave.IsEnabled = true;
            }
            catch (Exception ex)
            {
                winMessageDialog win = new winMessageDialog(false, "خطا", "خواندن فایل با خطا مواجه شد" + Environment.NewLine + ex.Message, "error");
                win.ShowDialog();
            }
            finally
            {
                lblPleaseWait.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Saves the current mapping only if it passes the same validation an import uses.
        /// </summary>
        private void btnSaveTemplate_Click(object sender, RoutedEventArgs e)
        {
            if (CheckValues())
            {
                WriteTemplateExcel();
                winMessageDialog win = new winMessageDialog(false, "عملیات موفق", "فایل اکسل به عنوان قالب با موفقیت ذخیره شد", "success");
                win.ShowDialog();
            }
        }

        /// <summary>
        /// Stores each box's SelectedIndex under the ImportExcelCustomer section. The numbers are
        /// header positions, so they only fit other files whose columns come in the same order.
        /// </summary>
        private void WriteTemplateExcel()
        {
            var iniFile = new IniFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.ini"));
            iniFile.IniWriteValue("ImportExcelCustomer", "cbxCode", cbxCode.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelCustomer", "cbxCodeEghtesadi", cbxCodeEghtesadi.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelCustomer", "cbxName", cbxName.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelCustomer", "cbxKind", cbxKind.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelCustomer", "cbxNationalCode", cbxNationalCode.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelCustomer", "cbxPostalCode", cbxPostalCode.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelCustomer", "cbxTell", cbxTell.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelCustomer", "cbxAddress", cbxAddress.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelCustomer", "cbxCodeShobe", cbxCodeShobe.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelCustomer", "cbxPassportId", cbxPassportId.SelectedIndex.ToString());
        }

        /// <summary>
        /// Reads back what WriteTemplateExcel stored, defaulting each missing key to 0, the default
        /// entry. Nothing changes if Settings.ini does not exist, and a stored value that is not a
        /// number makes int.Parse throw.
        /// </summary>
        private void ReadTemplateExcel()
        {
            string setFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.ini");

            if (System.IO.File.Exists(setFilePath))
            {
                var iniFile = new IniFile(setFilePath);
                cbxCode.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelCustomer", "cbxCode", "0"));
                cbxCodeEghtesadi.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelCustomer", "cbxCodeEghtesadi", "0"));
                cbxName.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelCustomer", "cbxName", "0"));
                cbxKind.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelCustomer", "cbxKind", "0"));
                cbxNationalCode.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelCustomer", "cbxNationalCode", "0"));
                cbxPostalCode.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelCustomer", "cbxPostalCode", "0"));
                cbxTell.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelCustomer", "cbxTell", "0"));
                cbxAddress.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelCustomer", "cbxAddress", "0"));
                cbxCodeShobe.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelCustomer", "cbxCodeShobe", "0"));
                cbxPassportId.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelCustomer", "cbxPassportId", "0"));
            }
        }
    }
}
