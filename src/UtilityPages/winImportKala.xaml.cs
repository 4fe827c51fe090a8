/*
 * Imports goods records from an Excel worksheet into the Kala table. Choosing a file opens it with
 * EPPlus on a worker thread and lists its sheets. Choosing a sheet reads every row below the
 * header into object arrays held in dataSource, shows them in the grid and fills ten
 * column-mapping combo boxes, whose saved selections are then restored from Settings.ini. Saving
 * first runs CheckValues against the mapped columns and the database, then builds one KalaModel
 * per row on a worker thread, inserts them all and calls Save once. Throughout, combo index k
 * points at array element k - 1, and index 0 means the column is not mapped.
 */
using SymeNia.Models;
using Microsoft.Win32;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using SymeNia.MainPages;

namespace SymeNia.UtilityPages
{
    /// <summary>
    /// Interaction logic for winImportKala.xaml
    /// </summary>
    public partial class winImportKala : Window
    {
        /// <summary>
        /// Workbook from the last file choice. It is replaced on each new choice, read again by the
        /// sheet handler and disposed when the window closes.
        /// </summary>
        private ExcelPackage excelPackage;
        /// <summary>
        /// One array per worksheet data row, header excluded, with one element per sheet column and
        /// blank cells stored as null. The whole list is replaced when a sheet finishes loading,
        /// and CheckValues and btnSave_Click read it.
        /// </summary>
        List<object[]> dataSource = new List<object[]>();

        public winImportKala()
        {
            InitializeComponent();
            // Saving stays off until a sheet has been read into dataSource, and the template
            // button appears only once a workbook is open.
            btnSave.IsEnabled = false;
            lblPleaseWait.Visibility = Visibility.Hidden;
            btnSaveTemplate.Visibility = Visibility.Hidden;
            // Releases the workbook, and the file it holds, when the window closes; the null check
            // covers closing before any file was chosen.
            Closed += (s, e) => excelPackage?.Dispose();
        }

        #region Page Control
        private void Border_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the borderless window be dragged by holding the left button on its border.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                DragMove();
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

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
                    // Blocks a second file choice, saving and sheet switching while the workbook
                    // opens. The finally block turns the file button and sheet list back on, but
                    // saving waits for the sheet handler to enable it.
                    btnSelectFile.IsEnabled = false;
                    btnSave.IsEnabled = false;
                    cbxSheet.IsEnabled = false;
                    lblPleaseWait.Visibility = Visibility.Visible;
                    string selectedFileName = openFileDialog.FileName;
                    try
                    {
                        // Opening the package runs off the UI thread so the window stays
                        // responsive, and the earlier workbook is disposed first so its file is
                        // released.
                        await Task.Run(() =>
                        {
                            excelPackage?.Dispose();
                            excelPackage = new ExcelPackage(new System.IO.FileInfo(selectedFileName));
                            // With 1-based worksheets, Worksheets[i] in the loop below and
                            // cbxSheet index i - 1 name the same sheet, which
                            // cbxSheet_SelectionChanged relies on when it adds 1.
                            excelPackage.Compatibility.IsWorksheets1Based = true;
                        });
                        // Clearing drops cbxSheet's selection to -1. The SelectedIndex = 0 below
                        // is therefore a real change, and it fires cbxSheet_SelectionChanged to
                        // read the first sheet.
                        cbxSheet.Items.Clear();
                        for (int i = 1; i <= excelPackage.Workbook.Worksheets.Count; i++)
                            cbxSheet.Items.Add(excelPackage.Workbook.Worksheets[i].Name);
                        cbxSheet.SelectedIndex = 0;
                        btnSaveTemplate.Visibility = Visibility.Visible;
                    }
                    catch (Exception ex)
                    {
                        // Failures while opening the file or listing its sheets land here and are
                        // shown together with the exception text.
                        new winMessageDialog(false, "خطا", "خطای فایل اکسل" + Environment.NewLine + "! لطفا فایل اکسل بسته باشد" + Environment.NewLine + ex.Message, "error").ShowDialog();
                    }
                    finally
                    {
                        btnSelectFile.IsEnabled = true;
                        cbxSheet.IsEnabled = true;
                        lblPleaseWait.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the load itself, such as those from the file dialog.
                new winMessageDialog(false, "خطا", "خطای فایل اکسل" + Environment.NewLine + ex.Message, "error").ShowDialog();
            }
        }

        private async void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written unless every mapped column passes CheckValues, whose own dialogs
            // already explain any rejection.
            if (!CheckValues()) return;
            try
            {
                long endFreeCode = 0;
                // Each imported item gets a background colour picked at random from these twenty
                // hex strings, so two items may share a colour.
                List<string> colorsList = new List<string> { "#F44336", "#E91E63", "#9C27B0", "#673AB7", "#3F51B5", "#2196F3", "#03A9F4", "#00BCD4", "#009688", "#4CAF50", "#8BC34A", "#CDDC39", "#FFEB3B", "#FFC107", "#FF9800", "#FF5722", "#795548", "#9E9E9E", "#607D8B", "#333333" };
                Random rand = new Random();
                using (UnitOfWork unitOfWork = new(AppSetting.DbName))
                {
                    // With no code column mapped (index 0), numbering starts at the value
                    // GetMaxCode returns and rises by one per row. If it returns 120 and three
                    // rows are imported, they get 120, 121 and 122 as both ID and Code. With a
                    // code column mapped, ID and Code come from the sheet and this counter is not
                    // read.
                    endFreeCode = cbxCode.SelectedIndex == 0 ? unitOfWork.KalaRepository.GetMaxCode() : 1;
                }
                txtButtonSave.Text = "در حال ذخیره اطلاعات ...";
                btnSave.IsEnabled = false;
                lblPleaseWait.Visibility = Visibility.Visible;
                // The selected indexes are copied into locals on the UI thread because WPF
                // controls cannot be read from the Task.Run worker below.
                int codeIndex = cbxCode.SelectedIndex, nameIndex = cbxName.SelectedIndex, idTaxIndex = cbxIdTax.SelectedIndex, kindIndex = cbxKind.SelectedIndex, vahedIndex = cbxVahed.SelectedIndex;
                int taxIndex = cbxTax.SelectedIndex, nerkhVojoohIndex = cbxNerkhSaierVojooh.SelectedIndex, vojoohIndex = cbxSaierVojooh.SelectedIndex, nerkhMaliatIndex = cbxNerkhSaierMaliat.SelectedIndex, maliatIndex = cbxSaierMaliat.SelectedIndex;
                // One unit of work spans the whole import. It stays open until the worker
                // finishes, because the using statement covers the awaited task.
                using (UnitOfWork unitOfWork = new(AppSetting.DbName))
                await Task.Run(() =>
                {
                    // Row values are read at combo index minus one, because index 0 of each
                    // mapping box is the placeholder entry.
                    foreach (var d in dataSource)
                    {
                        int randomIndex = rand.Next(colorsList.Count);
                        string randomColor = colorsList[randomIndex];
                        // Unmapped optional fields get fixed values: Kind 1, Vahed 1627, rates 0
                        // and empty subject texts. CharName is the first character of the name,
                        // which CheckValues has already made non-empty. A null cell in a mapped
                        // numeric column reaches int.Parse or double.Parse as null, which throws
                        // and sends control to the catch.
                        KalaModel kala = new()
                        {
                            ID = codeIndex != 0 ? long.Parse(d[codeIndex - 1]?.ToString() ?? "0") : endFreeCode,
                            Code = codeIndex != 0 ? long.Parse(d[codeIndex - 1]?.ToString() ?? "0") : endFreeCode,
                            CharName = d[nameIndex - 1]?.ToString()?.Substring(0, 1) ?? "",
                            BgColor = randomColor,
                            TaxId = d[idTaxIndex - 1]?.ToString() ?? "",
                            KalaName = d[nameIndex - 1]?.ToString() ?? "",
                            Kind = kindIndex == 0 ? 1 : int.Parse(d[kindIndex - 1] == null ? null : Utilities.OneIfEmpty(d[kindIndex - 1].ToString())),
                            Vahed = vahedIndex == 0 ? 1627 : int.Parse(d[vahedIndex - 1] == null ? null : Utilities.VahedCodeIfEmpty(d[vahedIndex - 1].ToString())),
                            NerkhArzesh = taxIndex == 0 ? 0 : double.Parse(d[taxIndex - 1] == null ? null : Utilities.ZeroIfEmpty(d[taxIndex - 1].ToString())),
                            NerkhVojooh = nerkhVojoohIndex == 0 ? 0 : double.Parse(d[nerkhVojoohIndex - 1] == null ? null : Utilities.ZeroIfEmpty(d[nerkhVojoohIndex - 1].ToString())),
                            MozooVojooh = vojoohIndex != 0 ? d[vojoohIndex - 1]?.ToString() ?? "" : "",
                            NerkhSaierMaliat = nerkhMaliatIndex == 0 ? 0 : double.Parse(d[nerkhMaliatIndex - 1] == null ? null : Utilities.ZeroIfEmpty(d[nerkhMaliatIndex - 1].ToString())),
                            MozooSaierMaliat = maliatIndex != 0 ? d[maliatIndex - 1]?.ToString() ?? "" : "",
                            Status = 1,
                        };
                        // Each row is passed to Insert on the shared unit of work and Save is
                        // called once after the loop, so an exception in any row means Save is
                        // never called.
                        unitOfWork.KalaRepository.Insert(kala);
                        endFreeCode++;
                    }
                    unitOfWork.KalaRepository.Save();
                });
                // Execution is back on the UI thread after the await, so the button and labels can
                // be restored before the success dialog is shown.
                btnSave.IsEnabled = true;
                txtButtonSave.Text = "انتقال اطلاعات به کالا";
                lblPleaseWait.Visibility = Visibility.Hidden;
                new winMessageDialog(false, "عملیات موفق", "انتقال اطلاعات کالا با موفقیت انجام پذیرفت", "success").ShowDialog();
                var window = System.Windows.Application.Current.MainWindow;
                if (window is MainWindow mainWindow)
                {
                    // Navigating to null and then to a new usercontrolKala makes the main frame
                    // show a freshly created Kala page in place of the one open before the import.
                    mainWindow.frmMain.NavigationService.Navigate(null);
                    mainWindow.frmMain.NavigationService.Navigate(new MainPages.usercontrolKala());
                }
                Close();
            }
            catch (Exception ex)
            {
                // On failure the window stays open with its mappings, so they can be changed and
                // saving tried again.
                btnSave.IsEnabled = true;
                txtButtonSave.Text = "انتقال اطلاعات به کالا";
                lblPleaseWait.Visibility = Visibility.Hidden;
                new winMessageDialog(false, "خطا", "ذخیره اطلاعات با خطا مواجه شد" + Environment.NewLine + ex.Message, "error").ShowDialog();
            }
        }

        private bool CheckValues()
        {
            try
            {
                // row numbers data rows from 1, which is worksheet row 2, for the error messages.
                // Each numeric loop resets it to 1 afterwards so the next check counts from the
                // start.
                int row = 1;
                // Name, tax id and tax rate are the required mappings; index 0 is the placeholder,
                // so each must point at a real column.
                if (cbxName.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "انتخاب مقدار", "لطفا ستون حاوی نام کالا/خدمت را انتخاب نمایید", "info").ShowDialog();
                    return false;
                }
                if (cbxIdTax.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "انتخاب مقدار", "لطفا ستون حاوی شناسه یکتا کالا/خدمت را انتخاب نمایید", "info").ShowDialog();
                    return false;
                }
                if (cbxTax.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "انتخاب مقدار", "لطفا ستون حاوی نرخ ارزش افزوده را انتخاب نمایید", "info").ShowDialog();
                    return false;
                }
                // A mapped code column must hold only numeric values, none of them already used as
                // a Code in the database and none repeated within the file.
                if (cbxCode.SelectedIndex != 0)
                {
                    int columnIndex = cbxCode.SelectedIndex - 1;
                    foreach (var dataRow in dataSource)
                    {
                        if (Utilities.IsNumeric(dataRow[columnIndex]) == false)
                        {
                            new winMessageDialog(false, "خطا", "در ستون کد در سیستم حسابداری فایل اکسل مقدار غیر عددی وجود دارد" + Environment.NewLine + $"شماره ردیف : {row}" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                            return false;
                        }
                        row++;
                    }
                    row = 1;
                    List<KalaModel> codeList = new List<KalaModel>();
                    using (var context = new UnitOfWork(AppSetting.DbName))
                    {
                        // Every existing item is loaded so that its code can be compared with the
                        // sheet.
                        codeList = context.KalaRepository.GetAll().ToList();
                    }
                    // Codes are compared as text: an existing Code 12 and a sheet cell whose value
                    // prints as 12 match, and the message lists every such code.
                    IEnumerable<string> existingCodes = codeList.Select(x => x.Code.ToString());
                    IEnumerable<string> newCodes = dataSource.Select(d => d[cbxCode.SelectedIndex - 1].ToString());
                    IEnumerable<string> duplicateCodes = existingCodes.Intersect(newCodes);
                    if (duplicateCodes.Any())
                    {
                        new winMessageDialog(false, "خطا", "در ستون کد در سیستم حسابداری مقدار تکراری با اطلاعات نرم افزار وجود دارد" + Environment.NewLine + "شماره های تکراری موجود در نرم افزار : " + string.Join(", ", duplicateCodes.Select(x => x.ToString())) + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                        return false;
                    }
                    // Grouping uses the raw cell objects, so cells holding equal values of the
                    // same type fall into one group. With codes 5, 7 and 5, the group for 5 has
                    // two rows, and Distinct makes the message list 5 once.
                    var duplicateValues = dataSource
                               .GroupBy(x => x[cbxCode.SelectedIndex - 1])
                               .Where(g => g.Count() > 1)
                               .SelectMany(g => g);
                    if (duplicateValues.Any())
                    {
                        new winMessageDialog(false, "خطا", "در ستون کد در سیستم حسابداری فایل اکسل مقدار تکراری وجود دارد" + Environment.NewLine + "شماره تکراری فایل اکسل : " + string.Join(", ", duplicateValues.Select(row => row[cbxCode.SelectedIndex - 1]).Distinct()) + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                        return false;
                    }
                }
                // A null or empty cell in the name or tax id column rejects the whole sheet; blank
                // cells were already stored as null when the sheet was read.
                if (dataSource.Select(d => d[cbxName.SelectedIndex - 1]).Any(v => string.IsNullOrEmpty(v?.ToString())))
                {
                    new winMessageDialog(false, "خطا", "در ستون نام کالا / خدمت مقدار خالی وجود دارد" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                    return false;
                }
                if (dataSource.Select(d => d[cbxIdTax.SelectedIndex - 1]).Any(v => string.IsNullOrEmpty(v?.ToString())))
                {
                    new winMessageDialog(false, "خطا", "در ستون شناسه یکتا کالا / خدمت مقدار خالی وجود دارد" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                    return false;
                }
                // نوع کالا
                if (cbxKind.SelectedIndex != 0)
                {
                    // Kind codes must be numeric and must match the text of an ID in the KindKala
                    // table. The message lists the distinct wrong codes and every allowed one.
                    int columnIndex = cbxKind.SelectedIndex - 1;
                    foreach (var dataRow in dataSource)
                    {
                        if (Utilities.IsNumeric(dataRow[columnIndex]) == false)
                        {
                            new winMessageDialog(false, "خطا", "در ستون کد نوع فایل اکسل مقدار غیر عددی وجود دارد" + Environment.NewLine + $"شماره ردیف : {row}" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                            return false;
                        }
                        row++;
                    }
                    row = 1;
                    // بررسی کدهای نوع کالا
                    List<KindKalaModel> kindKalaData = new List<KindKalaModel>();
                    using (var context = new UnitOfWork(AppSetting.DbName))
                    {
                        kindKalaData = context.KindKalaRepository.GetAll().ToList();
                    }
                    IEnumerable<string> kindKalaField = kindKalaData.Select(x => x.ID.ToString());
                    // The match uses the cell's ToString, so a cell must print exactly as an ID
                    // prints to be accepted.
                    IEnumerable<string> wrongKindCodes = dataSource.Select(d => d[cbxKind.SelectedIndex - 1].ToString()).Where(x => !kindKalaField.Contains(x));
                    if (wrongKindCodes.Any())
                    {
                        new winMessageDialog(false, "خطا", "در ستون کد نوع کدی یافت شد که در نرم افزار وجود ندارد" + Environment.NewLine + "کدهای اشتباه : " + string.Join(", ", wrongKindCodes.Select(x => x.ToString()).Distinct()) + Environment.NewLine + "کدهای مجاز : " + string.Join(", ", kindKalaField.Select(x => x.ToString())) + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                        return false;
                    }
                }
                // واحد اندازه گیری
                if (cbxVahed.SelectedIndex != 0)
                {
                    // Unit codes go through the same two checks, this time against the Vahed
                    // table.
                    int columnIndex = cbxVahed.SelectedIndex - 1;
                    foreach (var dataRow in dataSource)
                    {
                        if (Utilities.IsNumeric(dataRow[columnIndex]) == false)
                        {
                            new winMessageDialog(false, "خطا", "در ستون کد واحد اندازه گیری فایل اکسل مقدار غیر عددی وجود دارد" + Environment.NewLine + $"شماره ردیف : {row}" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                            return false;
                        }
                        row++;
                    }
                    row = 1;
                    // بررسی کدهای واحد اندازه گیری
                    List<VahedModel> vahedData = new List<VahedModel>();
                    using (var context = new UnitOfWork(AppSetting.DbName))
                    {
                        vahedData = context.VahedRepository.GetAll().ToList();
                    }
                    IEnumerable<string> vahedCodeField = vahedData.Select(x => x.ID.ToString());
                    IEnumerable<string> wrongVahedCodes = dataSource.Select(d => d[cbxVahed.SelectedIndex - 1].ToString()).Where(x => !vahedCodeField.Contains(x));
                    if (wrongVahedCodes.Any())
                    {
                        new winMessageDialog(false, "خطا", "در ستون کد واحد اندازه گیری کدی یافت شد که در نرم افزار وجود ندارد" + Environment.NewLine + "کدهای اشتباه : " + string.Join(", ", wrongVahedCodes.Select(x => x.ToString()).Distinct()) + Environment.NewLine + "کدهای مجاز : " + string.Join(", ", vahedCodeField.Select(x => x.ToString())) + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                        return false;
                    }

                }
                // نرخ ارزش افزوده
                if (cbxTax.SelectedIndex != 0)
                {
                    // This block runs whenever validation gets this far, because a missing tax
                    // column has already returned. Each cell must first be non-empty and then
                    // numeric.
                    if (dataSource.Select(d => d[cbxTax.SelectedIndex - 1]).Any(v => string.IsNullOrEmpty(v?.ToString())))
                    {
                        new winMessageDialog(false, "خطا", "در ستون نرخ ارزش افزوده مقدار خالی وجود دارد" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                        return false;
                    }
                    int columnIndex = cbxTax.SelectedIndex - 1;
                    foreach (var dataRow in dataSource)
                    {
                        if (Utilities.IsNumeric(dataRow[columnIndex]) == false)
                        {
                            new winMessageDialog(false, "خطا", "در ستون نرخ ارزش افزوده فایل اکسل مقدار غیر عددی وجود دارد" + Environment.NewLine + $"شماره ردیف : {row}" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                            return false;
                        }
                        row++;
                    }
                    row = 1;
                }
                // نرخ سایر مالیات
                if (cbxNerkhSaierMaliat.SelectedIndex != 0)
                {
                    // Rates in this column are only checked for being numeric, and the message
                    // gives no row number.
                    int columnIndex = cbxNerkhSaierMaliat.SelectedIndex - 1;
                    foreach (var dataRow in dataSource)
                    {
                        if (Utilities.IsNumeric(dataRow[columnIndex]) == false)
                        {
                            new winMessageDialog(false, "خطا", "در ستون نرخ سایر مالیات فایل اکسل مقدار غیر عددی وجود دارد" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                            return false;
                        }
                    }
                }
                // نرخ سایر وجوه قانونی
                if (cbxNerkhSaierVojooh.SelectedIndex != 0)
                {
                    // Rates for the other-duties column must also be numeric. The subject columns
                    // cbxSaierVojooh and cbxSaierMaliat are copied as text and not checked.
                    int columnIndex = cbxNerkhSaierVojooh.SelectedIndex - 1;
                    foreach (var dataRow in dataSource)
                    {
                        if (Utilities.IsNumeric(dataRow[columnIndex]) == false)
                        {
                            new winMessageDialog(false, "خطا", "در ستون نرخ سایر وجوه قانونی فایل اکسل مقدار غیر عددی وجود دارد" + Environment.NewLine + $"شماره ردیف : {row}" + Environment.NewLine + "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                            return false;
                        }
                        row++;
                    }
                    row = 1;
                }
                // Reaching here means every mapped column passed its checks.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception during checking, including one from database access, counts as a
                // failed check.
                new winMessageDialog(false, "خطا", "خطای بررسی مقادیر" + Environment.NewLine + ex.Message, "error").ShowDialog();
                return false;
            }
        }

        private async void cbxSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 occurs while cbxSheet is being cleared for a new workbook, and there is nothing
            // to read then.
            if (cbxSheet.SelectedIndex < 0) return;
            lblPleaseWait.Visibility = Visibility.Visible;
            // Saving stays off until this sheet has been read, so a save cannot combine the
            // previous sheet's rows with new mappings.
            btnSave.IsEnabled = false;
            // پاک کردن دیتاگرید
            datagridKala.ItemsSource = null;
            datagridKala.Items.Clear();
            // Combo indexes are 0-based and worksheets 1-based, so index 0 is worksheet 1. The
            // value is kept for the check after the await.
            int selectedSheet = cbxSheet.SelectedIndex + 1;
            try
            {
                // Rows are collected into a local list and published to dataSource only once the
                // read is complete and still current.
                List<object[]> tempDataSource = new List<object[]>();
                await Task.Run(() =>
                {
                    var worksheet = excelPackage.Workbook.Worksheets[selectedSheet];

                    // Row 1 is the header, so data starts at row 2. Each row array gets one slot
                    // per column up to the sheet's used width, empty cells included, so any
                    // header's column index is valid in every row.
                    for (int i = 2; i <= worksheet.Dimension.End.Row; i++)
                    {
                        List<object> rowData = new List<object>();
                        for (int j = 1; j <= worksheet.Dimension.End.Column; j++)
                        {
                            var cell = worksheet.Cells[i, j];
                            // A cell whose displayed text is blank becomes null; otherwise its
                            // typed Value is kept, and that is what IsNumeric and the parsing in
                            // btnSave_Click receive.
                            rowData.Add(string.IsNullOrWhiteSpace(cell?.Text) ? null : cell.Value);
                        }
                        tempDataSource.Add(rowData.ToArray());
                    }
                });
                if (selectedSheet != cbxSheet.SelectedIndex + 1) return; // a later sheet selection owns the grid
                // The header row supplies both the grid columns and the mapping choices.
                var headerRow = excelPackage.Workbook.Worksheets[selectedSheet].Cells[1, 1, 1, excelPackage.Workbook.Worksheets[selectedSheet].Dimension.End.Column];

                datagridKala.Columns.Clear();
                // The ten mapping boxes are rebuilt to hold a placeholder at index 0 followed by
                // the headers in order, so box index k means array element k - 1.
                ComboBox[] comboBoxes = { cbxCode, cbxName, cbxIdTax, cbxKind, cbxVahed, cbxTax, cbxSaierVojooh, cbxNerkhSaierVojooh, cbxSaierMaliat, cbxNerkhSaierMaliat };
                // پاک کردن همه
                foreach (var comboBox in comboBoxes)
                {
                    comboBox.Items.Clear();
                }
                // Each box starts with a placeholder entry. CheckValues rejects index 0 only for
                // the name, tax id and tax rate boxes; for the rest, 0 selects the default value
                // used in btnSave_Click.
                cbxCode.Items.Add("مقدار پیشفرض");
                cbxName.Items.Add("انتخاب کنید");
                cbxIdTax.Items.Add("انتخاب کنید");
                cbxKind.Items.Add("مقدار پیشفرض");
                cbxVahed.Items.Add("مقدار پیشفرض");
                cbxTax.Items.Add("انتخاب کنید");
                cbxSaierVojooh.Items.Add("مقدار پیشفرض");
                cbxNerkhSaierVojooh.Items.Add("مقدار پیشفرض");
                cbxSaierMaliat.Items.Add("مقدار پیشفرض");
                cbxNerkhSaierMaliat.Items.Add("مقدار پیشفرض");
                foreach (var cell in headerRow)
                {
                    // Each grid column binds by indexer to its array slot; for example, the header
                    // in column C binds to [2].
                    var column = new DataGridTextColumn
                    {
                        Header = cell.Text,
                        Binding = new System.Windows.Data.Binding($"[{cell.Start.Column - 1}]"),
                        MinWidth = 100
                    };
                    datagridKala.Columns.Add(column);
                    var headerText = cell.Text;
                    cbxCode.Items.Add(headerText);
                    cbxName.Items.Add(headerText);
                    cbxIdTax.Items.Add(headerText);
                    cbxKind.Items.Add(headerText);
                    cbxVahed.Items.Add(headerText);
                    cbxTax.Items.Add(headerText);
                    cbxSaierVojooh.Items.Add(headerText);
                    cbxNerkhSaierVojooh.Items.Add(headerText);
                    cbxSaierMaliat.Items.Add(headerText);
                    cbxNerkhSaierMaliat.Items.Add(headerText);
                }
                // Every box is reset to 0 before the template is applied, so any mapping the
                // template does not set stays on its placeholder.
                foreach (var comboBox in comboBoxes)
                {
                    comboBox.SelectedIndex = 0;
                }
                // dataSource is swapped only after the boxes are rebuilt, and the grid binds
                // directly to the row arrays.
                dataSource = tempDataSource;
                datagridKala.ItemsSource = dataSource;
                // Saved indexes are applied after the boxes are filled. A non-numeric value in
                // Settings.ini makes int.Parse throw into the catch below, which leaves saving
                // disabled.
                ReadTemplateExcel();
                btnSave.IsEnabled = true;
            }
            catch (Exception ex)
            {
                new winMessageDialog(false, "خطا", "خطا در خواندن شیت اکسل" + Environment.NewLine + ex.Message, "error").ShowDialog();
            }
            finally
            {
                // The wait label is hidden on every outcome, including the early return for a
                // stale read.
                lblPleaseWait.Visibility = Visibility.Hidden;
            }
        }
        private void btnSaveTemplate_Click(object sender, RoutedEventArgs e)
        {
            // A mapping is stored only if it passes the same checks that saving uses.
            if (CheckValues())
            {
                WriteTemplateExcel();
                new winMessageDialog(false, "عملیات موفق", "فایل اکسل به عنوان قالب با موفقیت ذخیره شد", "success").ShowDialog();
            }
        }
        /// <summary>
        /// Writes the ten SelectedIndex values under the ImportExcelKala section of Settings.ini
        /// beside the executable. Because the indexes are column positions, a stored template fits
        /// any sheet whose columns come in the same order.
        /// </summary>
        private void WriteTemplateExcel()
        {
            IniFile ini = new IniFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.ini"));
            ini.IniWriteValue("ImportExcelKala", "cbxCode", cbxCode.SelectedIndex.ToString());
            ini.IniWriteValue("ImportExcelKala", "cbxName", cbxName.SelectedIndex.ToString());
            ini.IniWriteValue("ImportExcelKala", "cbxIdTax", cbxIdTax.SelectedIndex.ToString());
            ini.IniWriteValue("ImportExcelKala", "cbxKind", cbxKind.SelectedIndex.ToString());
            ini.IniWriteValue("ImportExcelKala", "cbxVahed", cbxVahed.SelectedIndex.ToString());
            ini.IniWriteValue("ImportExcelKala", "cbxTax", cbxTax.SelectedIndex.ToString());
            ini.IniWriteValue("ImportExcelKala", "cbxSaierVojooh", cbxSaierVojooh.SelectedIndex.ToString());
            ini.IniWriteValue("ImportExcelKala", "cbxNerkhSaierVojooh", cbxNerkhSaierVojooh.SelectedIndex.ToString());
            ini.IniWriteValue("ImportExcelKala", "cbxSaierMaliat", cbxSaierMaliat.SelectedIndex.ToString());
            ini.IniWriteValue("ImportExcelKala", "cbxNerkhSaierMaliat", cbxNerkhSaierMaliat.SelectedIndex.ToString());
        }
        /// <summary>
        /// Reads back the indexes that WriteTemplateExcel stored, passing "0", the placeholder
        /// index, as the fallback for each key. If the file does not exist, every box keeps the 0
        /// set just before this call.
        /// </summary>
        private void ReadTemplateExcel()
        {
            string file = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.ini");
            if (System.IO.File.Exists(file))
            {
                IniFile ini = new IniFile(file);
                cbxCode.SelectedIndex = int.Parse(ini.IniReadValue("ImportExcelKala", "cbxCode", "0"));
                cbxName.SelectedIndex = int.Parse(ini.IniReadValue("ImportExcelKala", "cbxName", "0"));
                cbxIdTax.SelectedIndex = int.Parse(ini.IniReadValue("ImportExcelKala", "cbxIdTax", "0"));
                cbxKind.SelectedIndex = int.Parse(ini.IniReadValue("ImportExcelKala", "cbxKind", "0"));
                cbxVahed.SelectedIndex = int.Parse(ini.IniReadValue("ImportExcelKala", "cbxVahed", "0"));
                cbxTax.SelectedIndex = int.Parse(ini.IniReadValue("ImportExcelKala", "cbxTax", "0"));
                cbxSaierVojooh.SelectedIndex = int.Parse(ini.IniReadValue("ImportExcelKala", "cbxSaierVojooh", "0"));
                cbxNerkhSaierVojooh.SelectedIndex = int.Parse(ini.IniReadValue("ImportExcelKala", "cbxNerkhSaierVojooh", "0"));
                cbxSaierMaliat.SelectedIndex = int.Parse(ini.IniReadValue("ImportExcelKala", "cbxSaierMaliat", "0"));
                cbxNerkhSaierMaliat.SelectedIndex = int.Parse(ini.IniReadValue("ImportExcelKala", "cbxNerkhSaierMaliat", "0"));
            }
        }
    }
}
