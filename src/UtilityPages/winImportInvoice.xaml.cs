/*
 * Imports invoices from an Excel workbook into the invoice forms. Choosing a file opens it on a
 * background thread and lists its sheets. Choosing a sheet loads its rows into dataSource and
 * fills about two dozen mapping combo boxes with the sheet's headers. The user then maps each
 * invoice field to a column, and HidByOlgoo shows only the fields that the chosen cbxKindInvoice
 * and cbxOlgooInvoice need. CheckValues validates every visible mapping against the loaded rows.
 * SendValuesToInvoice then groups rows by invoice number and drives the AddInvoice,
 * AddInvoiceDetail and AddInvoicePay forms through their own handlers, either one invoice at a
 * time, for every invoice in turn, or as an automatic send of all of them.
 */
using SymeNia.Models;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Shapes;
using SymeNia.MainPages;

namespace SymeNia.UtilityPages
{
    public partial class winImportInvoice : Window
    {
        /// <summary>
        /// Workbook opened by the file-selection thread and read by the sheet-loading thread. It is
        /// replaced (old one disposed) on each new file and disposed when the window closes, so it
        /// stays open for the whole import session.
        /// </summary>
        ExcelPackage excelPackage;
        /// <summary>
        /// Passed to the AddInvoice form to choose between automatic save-and-send and a modal
        /// dialog. It is read at the top of SendValuesToInvoice and again at its end, so callers
        /// set it just before each call.
        /// </summary>
        bool SendAllAuto = false;
        /// <summary>
        /// One object[] per sheet row below the header, indexed by zero-based column. Every mapping
        /// combo box stores column k+1 as its SelectedIndex, so code reads a mapped value as
        /// row[combo.SelectedIndex - 1]. It is replaced as a whole on the UI thread when a sheet
        /// finishes loading.
        /// </summary>
        List<object[]> dataSource = new List<object[]>();
        public winImportInvoice()
        {
            InitializeComponent();
            // The package keeps the workbook file open, so it is released when the window closes.
            // It may be null if the user never picked a file.
            Closed += (s, e) => excelPackage?.Dispose();
        }

        /// <summary>
        /// Puts the window in its start state: the mapping grid shows, the invoice-button list is
        /// hidden, and Save stays disabled until a sheet is loaded. Kind and pattern lists are
        /// loaded before the selections are set.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            grdListFactors.Visibility = Visibility.Collapsed;
            grdComboboxes.Visibility = Visibility.Visible;
            btnSave.IsEnabled = false;
            lblPleaseWait.Visibility = Visibility.Collapsed;
            btnSaveTemplate.Visibility = Visibility.Collapsed;
            prgbarSendAuto.Visibility = Visibility.Collapsed;
            lblNumSend.Visibility = Visibility.Collapsed;

            // FillKind must run before the SelectedIndex assignment below. Setting that index
            // fires cbxKindInvoice_SelectionChanged, which reloads cbxOlgooInvoice for the
            // selected kind and calls HidByOlgoo.
            FillKind();
            FillOlgoo();

            cbxKindInvoice.SelectedIndex = 0;
            cbxOlgooInvoice.SelectedIndex = 0;
        }
        /// <summary>
        /// Loads the cbxOlgooInvoice list for kind 1 so the combo has items before any kind is
        /// selected. cbxKindInvoice_SelectionChanged later replaces this list with the one for the
        /// chosen kind. Items show OlgooName, and SelectedValue yields Code, which HidByOlgoo casts
        /// to int.
        /// </summary>
        void FillOlgoo()
        {
            using (UnitOfWork u = new UnitOfWork(AppSetting.DbName))
            {
                List<OlgooInvoiceModel> olgooList = u.OlgooInvoiceRepository.GetByKind(1).ToList();
                cbxOlgooInvoice.DisplayMemberPath = "OlgooName";
                cbxOlgooInvoice.SelectedValuePath = "Code";
                cbxOlgooInvoice.ItemsSource = olgooList;
            }
        }
        /// <summary>
        /// Fills cbxKindInvoice from every KindInvoiceModel row. SelectedValue yields the model's
        /// ID, which cbxKindInvoice_SelectionChanged parses and HidByOlgoo casts to int.
        /// </summary>
        void FillKind()
        {
            using (UnitOfWork u = new UnitOfWork(AppSetting.DbName))
            {
                List<KindInvoiceModel> kindList = u.KindInvoiceRepository.GetAll().ToList();
                cbxKindInvoice.ItemsSource = kindList;
                cbxKindInvoice.DisplayMemberPath = "KindName";
                cbxKindInvoice.SelectedValuePath = "ID";
            }
        }

        #region Drag Window
        /// <summary>
        /// The window has no standard title bar, so pressing the left button on the header border
        /// lets the user drag the window.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
        #endregion

        #region Header

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        /// <summary>
        /// Lets the user pick a workbook, then opens it on a background STA thread so the UI stays
        /// responsive. All control updates go back through the Dispatcher. While loading, the
        /// select button, Save and the sheet combo are disabled, and the wait label shows.
        /// </summary>
        private void btnSelectFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new Microsoft.Win32.OpenFileDialog()
                {
                    Filter = "Excel Files (*.xlsx, *.xls, *.csv)|*.xlsx;*.xls;*.csv",
                    Title = "لطفا فایل اکسل را انتخاب نمایید"
                };

                if (dialog.ShowDialog() == true)
                {
                    // These are disabled before the thread starts. The finally block below
                    // re-enables the select button and sheet combo on success or failure. Save is
                    // re-enabled only when a sheet load completes.
                    btnSelectFile.IsEnabled = false;
                    btnSave.IsEnabled = false;
                    lblPleaseWait.Visibility = Visibility.Visible;
                    cbxSheet.IsEnabled = false;
                    // The file name is copied to a local so the thread lambda does not touch the
                    // dialog object from another thread.
                    var selectedFileName = dialog.FileName;
                    Thread thread = new Thread(() =>
                    {
                        try
                        {
                            // A previously opened workbook is released before a new one is
                            // assigned, so only one file handle is held at a time.
                            excelPackage?.Dispose();
                            excelPackage = new ExcelPackage(new System.IO.FileInfo(selectedFileName));
                            // Makes Worksheets[i] 1-based. The loop below runs 1..Count, and
                            // cbxSheet_SelectionChanged uses SelectedIndex + 1 to match it.
                            // Example: the third sheet is at combo index 2 and Worksheets[3].
                            excelPackage.Compatibility.IsWorksheets1Based = true;
                            var numberOfSheets = excelPackage.Workbook.Worksheets.Count;
                            this.Dispatcher.Invoke(() =>
                            {
                                // Clearing the items resets the selection to -1, which raises
                                // cbxSheet_SelectionChanged. That handler returns at once on a
                                // negative index, so nothing loads until SelectedIndex is set to 0
                                // below.
                                cbxSheet.Items.Clear();
                                for (int i = 1; i <= numberOfSheets; i++)
                                {
                                    cbxSheet.Items.Add(excelPackage.Workbook.Worksheets[i].Name);
                                }
                                // Selecting the first sheet raises cbxSheet_SelectionChanged,
                                // which loads that sheet's rows on its own thread. excelPackage is
                                // already assigned by this point.
                                cbxSheet.SelectedIndex = 0;
                                btnSaveTemplate.Visibility = Visibility.Visible;
                            });
                        }
                        catch (Exception excelException)
                        {
                            // Any failure to open or read the workbook lands here. The user sees
                            // the exception message, and the sheet list is emptied so no stale
                            // sheet can be chosen.
                            this.Dispatcher.Invoke(() =>
                            {
                                new winMessageDialog(false, "خطا", "خطای فایل اکسل" + Environment.NewLine + "!لطفا فایل اکسل بسته باشد" + Environment.NewLine + excelException.Message, "error").ShowDialog();
                                cbxSheet.Items.Clear();
                                cbxSheet.SelectedIndex = -1;
                            });
                        }
                        finally
                        {
                            // Runs after either branch, so the select button and sheet combo are
                            // never left disabled.
                            this.Dispatcher.Invoke(() =>
                            {
                                btnSelectFile.IsEnabled = true;
                                cbxSheet.IsEnabled = true;
                                lblPleaseWait.Visibility = Visibility.Collapsed;

                            });
                        }
                    });
                    thread.IsBackground = true;
                    // The worker is STA and background: it does not keep the process alive after
                    // the windows close.
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                // Catches only failures while building the dialog or starting the thread. Errors
                // inside the thread are handled by its own catch.
                new winMessageDialog(false, "خطا", "خطای فایل اکسل" + Environment.NewLine + ex.Message, "error").ShowDialog();
            }
        }

        /// <summary>
        /// Loads the selected sheet into dataSource and rebuilds the grid columns and every mapping
        /// combo from the header row. Rows are read on a background thread. The results are applied
        /// on the UI thread only if this sheet is still the selected one.
        /// </summary>
        private void cbxSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared sheet list reports index -1. It is ignored so no sheet is read from a
            // reset combo.
            if (cbxSheet.SelectedIndex < 0) return;
            lblPleaseWait.Visibility = Visibility.Visible;
            btnSave.IsEnabled = false;
            // The sheet number is taken on the UI thread before the worker starts. With 1-based
            // worksheets, combo index 0 is sheet 1.
            int selectedSheet = cbxSheet.SelectedIndex + 1;
            // ItemsSource has to be detached before Items.Clear. WPF throws on Items.Clear while
            // an ItemsSource is bound.
            datagridInvoice.ItemsSource = null;
            datagridInvoice.Items.Clear();

            Thread thread = new Thread(() =>
            {
                try
                {
                    // Rows collect in a local list, so dataSource is swapped only on the UI thread
                    // after the stale-selection check below. The checks and the grid never see a
                    // half-built list.
                    List<object[]> tempDataSource = new List<object[]>();
                    // An empty sheet has a null Dimension in EPPlus. The loop bound then throws,
                    // and the catch below shows the error.
                    var worksheet = excelPackage.Workbook.Worksheets[selectedSheet];
                    // Extract data
                    for (int row = 2; row <= worksheet.Dimension.End.Row; row++)
                    {
                        // Row 1 is the header, so data starts at row 2 and runs through the
                        // sheet's used range. Each row array has exactly one slot per used column.
                        var rowData = new List<object>();
                        for (int col = 1; col <= worksheet.Dimension.End.Column; col++)
                        {
                            var cell = worksheet.Cells[row, col];
                            // A cell whose displayed text is blank or whitespace is stored as
                            // null, so CheckIsEmpty and the null defaults in SendValuesToInvoice
                            // treat it as missing. Other cells keep the raw Value rather than the
                            // formatted text. Example: a numeric cell shown as "1,200" is stored
                            // as its number 1200.
                            rowData.Add(string.IsNullOrWhiteSpace(cell.Text) ? null : cell.Value);
                        }
                        tempDataSource.Add(rowData.ToArray());
                    }
                    // The header range covers row 1 from column 1 to the last used column. This
                    // makes the column count match the row arrays built above.
                    var headerRow = worksheet.Cells[1, 1, 1, worksheet.Dimension.End.Column];
                    this.Dispatcher.Invoke(() =>
                    {
                        if (selectedSheet != cbxSheet.SelectedIndex + 1) return; // a later sheet selection owns the grid
                        // Columns and combo items are rebuilt only after the stale check passes,
                        // so an older sheet load never overwrites a newer sheet's grid.
                        datagridInvoice.Columns.Clear();
                        ClearAndResetComboBoxes();
                        // Each header becomes a grid column and one item in every mapping combo.
                        // Because the combos start with a placeholder at index 0, header column c
                        // ends up at combo index c. Example: header in column C (Start.Column 3)
                        // binds "[2]" and sits at combo index 3, so SelectedIndex - 1 gives row
                        // index 2.
                        foreach (var headerCell in headerRow)
                        {
                            DataGridTextColumn column = new DataGridTextColumn
                            {
                                Header = headerCell.Text,
                                Binding = new Binding($"[{headerCell.Start.Column - 1}]"),
                                MinWidth = 100
                            };
                            datagridInvoice.Columns.Add(column);
                            AddHeaderToComboBoxes(headerCell.Text);
                        }
                        // All mappings start on the placeholder, so CheckValues rejects any
                        // visible field until the user or the saved template picks a column.
                        SetComboBoxesDefaultSelection();
                        dataSource = tempDataSource;
                        datagridInvoice.ItemsSource = dataSource;
                        lblPleaseWait.Visibility = Visibility.Collapsed;
                        // The saved template is applied after the defaults, so it overrides them.
                        // It also resets cbxKindInvoice and cbxOlgooInvoice, which reruns
                        // HidByOlgoo.
                        ReadTemplateExcel();
                        // Save is enabled only once a sheet has fully loaded and been mapped.
                        btnSave.IsEnabled = true;
                    });
                }
                catch (Exception ex)
                {
                    // Read failures, including an empty sheet, only hide the wait label and report
                    // the message. Save stays disabled.
                    this.Dispatcher.Invoke(() =>
                    {
                        lblPleaseWait.Visibility = Visibility.Collapsed;
                        new winMessageDialog(false, "خطا", "خطا در خواندن شیت اکسل" + Environment.NewLine + ex.Message, "error").ShowDialog();
                    });
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Empties every mapping combo and puts the placeholder back at index 0. The placeholder is
        /// what makes SelectedIndex - 1 the column index and SelectedIndex 0 mean "no column
        /// chosen". This array, AddHeaderToComboBoxes and SetComboBoxesDefaultSelection list the
        /// same 25 combos, so a new mapping field must be added to all three.
        /// </summary>
        private void ClearAndResetComboBoxes()
        {
            var comboBoxes = new[] { cbxCodeCustomerInvoice, cbxCodeInvoice, cbxDateInvoice,
                                     cbxCodeParvaneGomrokiInvoice, cbxKootazhIdInvoice, cbxKootazhDateInvoice,
                                     cbxTax17Invoice, cbxSabtGharardadId, cbxShomareGhabzInvoice,
                                     cbxKindParvazInvoice, cbxCodeKala, cbxTedad,
                                     cbxMablagh, cbxMabTakhfif, cbxVaznKhales, cbxNoeArz, cbxNerkhArzBaRial,
                                     cbxArzeshArzi, cbxHagholAmalId, cbxOjratSakht, cbxSoodForooshande, cbxHagholAmal,
                                     cbxKindPay, cbxSumPay, cbxDiffBuySellArz };
            foreach (var comboBox in comboBoxes)
            {
                comboBox.Items.Clear();
                comboBox.Items.Add("انتخاب کنید");
            }
        }

        /// <summary>
        /// Appends one header to every mapping combo. Called once per header in column order, which
        /// keeps combo index equal to column number in every combo.
        /// </summary>
        private void AddHeaderToComboBoxes(string header)
        {
            cbxCodeCustomerInvoice.Items.Add(header);
            cbxCodeInvoice.Items.Add(header);
            cbxDateInvoice.Items.Add(header);
            cbxCodeParvaneGomrokiInvoice.Items.Add(header);
            cbxKootazhIdInvoice.Items.Add(header);
            cbxKootazhDateInvoice.Items.Add(header);
            cbxTax17Invoice.Items.Add(header);
            cbxSabtGharardadId.Items.Add(header);
            cbxShomareGhabzInvoice.Items.Add(header);
            cbxKindParvazInvoice.Items.Add(header);
            cbxCodeKala.Items.Add(header);
            cbxTedad.Items.Add(header);
            cbxMablagh.Items.Add(header);
            cbxMabTakhfif.Items.Add(header);
            cbxVaznKhales.Items.Add(header);
            cbxNoeArz.Items.Add(header);
            cbxNerkhArzBaRial.Items.Add(header);
            cbxArzeshArzi.Items.Add(header);
            cbxHagholAmalId.Items.Add(header);
            cbxOjratSakht.Items.Add(header);
            cbxSoodForooshande.Items.Add(header);
            cbxHagholAmal.Items.Add(header);
            cbxKindPay.Items.Add(header);
            cbxSumPay.Items.Add(header);
            cbxDiffBuySellArz.Items.Add(header);
        }
        /// <summary>
        /// Puts every mapping combo on its placeholder. This must run after the items are added, or
        /// index 0 would not exist yet.
        /// </summary>
        private void SetComboBoxesDefaultSelection()
        {
            cbxCodeCustomerInvoice.SelectedIndex = 0;
            cbxCodeInvoice.SelectedIndex = 0;
            cbxDateInvoice.SelectedIndex = 0;
            cbxCodeParvaneGomrokiInvoice.SelectedIndex = 0;
            cbxKootazhIdInvoice.SelectedIndex = 0;
            cbxKootazhDateInvoice.SelectedIndex = 0;
            cbxTax17Invoice.SelectedIndex = 0;
            cbxSabtGharardadId.SelectedIndex = 0;
            cbxShomareGhabzInvoice.SelectedIndex = 0;
            cbxKindParvazInvoice.SelectedIndex = 0;
            cbxCodeKala.SelectedIndex = 0;
            cbxTedad.SelectedIndex = 0;
            cbxMablagh.SelectedIndex = 0;
            cbxMabTakhfif.SelectedIndex = 0;
            cbxVaznKhales.SelectedIndex = 0;
            cbxNoeArz.SelectedIndex = 0;
            cbxNerkhArzBaRial.SelectedIndex = 0;
            cbxArzeshArzi.SelectedIndex = 0;
            cbxHagholAmalId.SelectedIndex = 0;
            cbxOjratSakht.SelectedIndex = 0;
            cbxSoodForooshande.SelectedIndex = 0;
            cbxHagholAmal.SelectedIndex = 0;
            cbxKindPay.SelectedIndex = 0;
            cbxSumPay.SelectedIndex = 0;
            cbxDiffBuySellArz.SelectedIndex = 0;
        }

        /// <summary>
        /// Reloads the pattern list for the newly chosen kind and selects its first entry. That
        /// selection raises cbxOlgooInvoice_SelectionChanged, so HidByOlgoo may run twice for one
        /// kind change. The IsInitialized guard skips the call while the control is still being
        /// built.
        /// </summary>
        private void cbxKindInvoice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            using (UnitOfWork u = new UnitOfWork(AppSetting.DbName))
            {
                // SelectedValue is the kind's ID, passed through ToString and int.Parse to match
                // GetByKind's integer parameter. This runs on every selection change, including
                // the one in Window_Loaded.
                List<OlgooInvoiceModel> olgooList = u.OlgooInvoiceRepository.GetByKind(int.Parse(cbxKindInvoice.SelectedValue.ToString())).ToList();
                cbxOlgooInvoice.DisplayMemberPath = "OlgooName";
                cbxOlgooInvoice.SelectedValuePath = "Code";
                cbxOlgooInvoice.ItemsSource = olgooList;
            }
            // Replacing ItemsSource clears the pattern selection, so the first entry is selected
            // again. Otherwise SelectedValue would be null and HidByOlgoo would stop early.
            cbxOlgooInvoice.SelectedIndex = 0;
            if (cbxKindInvoice.IsInitialized)
            {
                HidByOlgoo();
            }
        }

        /// <summary>
        /// Each pattern change recomputes which mapping fields are visible. The guard skips calls
        /// raised while the control is being initialized.
        /// </summary>
        private void cbxOlgooInvoice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbxOlgooInvoice.IsInitialized)
            {
                HidByOlgoo();
            }
        }
        /// <summary>
        /// Decides which mapping combos apply to the current kind and pattern. Visibility is the
        /// switch the rest of the window relies on: each Check method validates a field only when
        /// its combo is Visible, and SendValuesToInvoice copies only visible fields. The method
        /// first makes the header fields visible and then hides some of them by rule. It does the
        /// same for the line fields. Hidden, not Collapsed, keeps the layout in place. cbxKindPay
        /// and cbxSumPay are not changed here.
        /// </summary>
        private void HidByOlgoo()
        {
            // Without a selected kind, the integer casts below would fail, so nothing is changed.
            if (cbxKindInvoice.SelectedValue == null)
            {
                return;
            }


            // Everything in the header group is reset to Visible first, so rules from a previous
            // kind or pattern do not stick. Only the conditions below hide fields again.
            cbxKindInvoice.Visibility = Visibility.Visible;
            cbxOlgooInvoice.Visibility = Visibility.Visible;
            cbxCodeCustomerInvoice.Visibility = Visibility.Visible;
            cbxCodeInvoice.Visibility = Visibility.Visible;
            cbxDateInvoice.Visibility = Visibility.Visible;
            cbxCodeParvaneGomrokiInvoice.Visibility = Visibility.Visible;
            cbxKootazhIdInvoice.Visibility = Visibility.Visible;
            cbxKootazhDateInvoice.Visibility = Visibility.Visible;
            cbxTax17Invoice.Visibility = Visibility.Visible;
            cbxSabtGharardadId.Visibility = Visibility.Visible;

            cbxShomareGhabzInvoice.Visibility = Visibility.Visible;
            cbxKindParvazInvoice.Visibility = Visibility.Visible;

            // Kind 3 skips every pattern-based header rule. It is handled by the block at the end
            // of the method, which hides nearly all fields.
            if ((int)cbxKindInvoice.SelectedValue != 3)
            {
                // A null pattern means the list has not been selected yet. Returning here leaves
                // the header fields visible and skips the line-field rules until the pattern
                // selection arrives and calls this again.
                if (cbxOlgooInvoice.SelectedValue == null)
                {
                    return;
                }
                // The casts assume the Code and ID properties are ints. For kind 1,
                // cbxKindParvazInvoice stays visible only with pattern 6. For kind 2, it is always
                // hidden.
                if (((int)cbxKindInvoice.SelectedValue == 1 && (int)cbxOlgooInvoice.SelectedValue != 6) ||
                    (int)cbxKindInvoice.SelectedValue == 2)
                    cbxKindParvazInvoice.Visibility = Visibility.Hidden;


                // The customs licence column is hidden for any kind 2, and for patterns 3, 4, 5
                // and 6 of other kinds.
                if (((int)cbxKindInvoice.SelectedValue == 2 ||
                    (int)cbxOlgooInvoice.SelectedValue == 3 ||
                    (int)cbxOlgooInvoice.SelectedValue == 4 ||
                    (int)cbxOlgooInvoice.SelectedValue == 5)
                    || (int)cbxOlgooInvoice.SelectedValue == 6)
                    cbxCodeParvaneGomrokiInvoice.Visibility = Visibility.Hidden;

                // Both cbxKootazh fields apply only to pattern 7.
                if ((int)cbxOlgooInvoice.SelectedValue != 7)
                {
                    cbxKootazhIdInvoice.Visibility = Visibility.Hidden;
                    cbxKootazhDateInvoice.Visibility = Visibility.Hidden;
                }

                // cbxShomareGhabzInvoice applies only to pattern 5.
                if ((int)cbxOlgooInvoice.SelectedValue != 5)
                {
                    cbxShomareGhabzInvoice.Visibility = Visibility.Hidden;
                }

                // Pattern 7 is the one pattern that hides cbxTax17Invoice.
                if ((int)cbxOlgooInvoice.SelectedValue == 7)
                {
                    cbxTax17Invoice.Visibility = Visibility.Hidden;
                }
                // Patterns numbered 5 and higher hide cbxSabtGharardadId. Example: pattern 4 keeps
                // it, and patterns 5, 6 and 7 hide it.
                if ((int)cbxOlgooInvoice.SelectedValue >= 5)
                {
                    cbxSabtGharardadId.Visibility = Visibility.Hidden;
                }
            }




            // The line-item fields are reset to Visible, like the header group, before the rules
            // below hide some of them.
            cbxCodeKala.Visibility = Visibility.Visible;
            cbxTedad.Visibility = Visibility.Visible;
            cbxMablagh.Visibility = Visibility.Visible;
            cbxMabTakhfif.Visibility = Visibility.Visible;
            cbxVaznKhales.Visibility = Visibility.Visible;
            cbxNoeArz.Visibility = Visibility.Visible;
            cbxNerkhArzBaRial.Visibility = Visibility.Visible;
            cbxArzeshArzi.Visibility = Visibility.Visible;
            cbxHagholAmalId.Visibility = Visibility.Visible;
            cbxOjratSakht.Visibility = Visibility.Visible;
            cbxSoodForooshande.Visibility = Visibility.Visible;
            cbxHagholAmal.Visibility = Visibility.Visible;
            cbxDiffBuySellArz.Visibility = Visibility.Visible;

            // Net weight and currency value show for kind 1 only with pattern 7. Kind 2 always
            // hides them. Other kinds keep them visible unless kind 3 hides them below.
            if ((int)cbxKindInvoice.SelectedValue == 1 && (int)cbxOlgooInvoice.SelectedValue != 7
                || (int)cbxKindInvoice.SelectedValue == 2)
            {
                cbxVaznKhales.Visibility = Visibility.Hidden;
                cbxArzeshArzi.Visibility = Visibility.Hidden;
            }

            // This rule overlaps the one at the next currency rule below: for kind 1, that rule
            // also hides these two fields for every pattern except 7 and 2.
            if ((int)cbxKindInvoice.SelectedValue == 1 && (int)cbxOlgooInvoice.SelectedValue == 5)
            {
                cbxNoeArz.Visibility = Visibility.Hidden;
                cbxNerkhArzBaRial.Visibility = Visibility.Hidden;
            }

            // cbxOjratSakht, cbxSoodForooshande and cbxHagholAmal show for kind 1 only with
            // pattern 3, and for kind 2 only with pattern 2.
            if (((int)cbxKindInvoice.SelectedValue == 1 && (int)cbxOlgooInvoice.SelectedValue != 3) ||
                ((int)cbxKindInvoice.SelectedValue == 2 && (int)cbxOlgooInvoice.SelectedValue != 2))
            {
                cbxOjratSakht.Visibility = Visibility.Hidden;
                cbxSoodForooshande.Visibility = Visibility.Hidden;
                cbxHagholAmal.Visibility = Visibility.Hidden;
            }
            // For kind 1, patterns 7 and 6 both hide the discount column. The next rule covers
            // pattern 6.
            if ((int)cbxKindInvoice.SelectedValue == 1 && (int)cbxOlgooInvoice.SelectedValue == 7)
            {
                cbxMabTakhfif.Visibility = Visibility.Hidden;
            }

            if ((int)cbxKindInvoice.SelectedValue == 1 && (int)cbxOlgooInvoice.SelectedValue == 6)
            {
                cbxMabTakhfif.Visibility = Visibility.Hidden;
            }

            // Currency type and rate show for kind 1 only with pattern 7 or 2. Kind 2 always hides
            // them. Worked example for kind 1 with pattern 7: cbxKindParvazInvoice,
            // cbxShomareGhabzInvoice, cbxTax17Invoice, cbxSabtGharardadId, cbxMabTakhfif,
            // cbxOjratSakht group and cbxDiffBuySellArz end up hidden. The cbxKootazh pair,
            // cbxVaznKhales, cbxArzeshArzi, cbxNoeArz and cbxNerkhArzBaRial stay visible.
            if (((int)cbxKindInvoice.SelectedValue == 1 &&
                (int)cbxOlgooInvoice.SelectedValue != 7 && (int)cbxOlgooInvoice.SelectedValue != 2) ||
                (int)cbxKindInvoice.SelectedValue == 2)
            {
                cbxNoeArz.Visibility = Visibility.Hidden;
                cbxNerkhArzBaRial.Visibility = Visibility.Hidden;
            }

            // cbxDiffBuySellArz shows only for kind 1 with pattern 2. For kinds other than 1 and
            // 2, it stays visible unless the kind 3 block applies.
            if ((int)cbxKindInvoice.SelectedValue == 2 ||
                ((int)cbxKindInvoice.SelectedValue == 1 && (int)cbxOlgooInvoice.SelectedValue != 2))
            {
                cbxDiffBuySellArz.Visibility = Visibility.Hidden;
            }
            // Kind 3 hides the pattern combo and almost every field. Among the mapping combos it
            // leaves only cbxCodeInvoice, cbxSabtGharardadId, cbxDiffBuySellArz, cbxKindPay and
            // cbxSumPay as they were set, so only those are validated and copied.
            if ((int)cbxKindInvoice.SelectedValue == 3)
            {
                cbxOlgooInvoice.Visibility = Visibility.Hidden;
                cbxCodeCustomerInvoice.Visibility = Visibility.Hidden;
                cbxDateInvoice.Visibility = Visibility.Hidden;
                cbxKindParvazInvoice.Visibility = Visibility.Hidden;
                cbxCodeParvaneGomrokiInvoice.Visibility = Visibility.Hidden;
                cbxKootazhIdInvoice.Visibility = Visibility.Hidden;
                cbxKootazhDateInvoice.Visibility = Visibility.Hidden;
                cbxTax17Invoice.Visibility = Visibility.Hidden;
                cbxShomareGhabzInvoice.Visibility = Visibility.Hidden;
                cbxCodeKala.Visibility = Visibility.Hidden;
                cbxTedad.Visibility = Visibility.Hidden;
                cbxMablagh.Visibility = Visibility.Hidden;
                cbxMabTakhfif.Visibility = Visibility.Hidden;
                cbxVaznKhales.Visibility = Visibility.Hidden;
                cbxNoeArz.Visibility = Visibility.Hidden;
                cbxNerkhArzBaRial.Visibility = Visibility.Hidden;
                cbxArzeshArzi.Visibility = Visibility.Hidden;
                cbxHagholAmalId.Visibility = Visibility.Hidden;
                cbxOjratSakht.Visibility = Visibility.Hidden;
                cbxSoodForooshande.Visibility = Visibility.Hidden;
                cbxHagholAmal.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// After CheckValues passes, this switches to the invoice list and builds one button per
        /// distinct invoice number. Save is disabled and the mapping grid hidden so the mappings
        /// cannot change while invoices are being built from them.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (CheckValues())
            {
                btnSave.IsEnabled = false;

                grdComboboxes.Visibility = Visibility.Collapsed;
                grdListFactors.Visibility = Visibility.Visible;
                datagridInvoice.Visibility = Visibility.Collapsed;
                stkSelectFileExcel.Visibility = Visibility.Collapsed;
                // Each row's invoice-number cell becomes a long. long.Parse throws on a null or
                // non-integer cell, so this relies on CheckCodeInvoice having rejected empty and
                // non-numeric values. Example: rows with 101, 101, 102 give [101, 101, 102], then
                // two distinct numbers after RemoveDuplicates.
                List<long> codesFactorInt = dataSource.Select(d => d[cbxCodeInvoice.SelectedIndex - 1].ToString()).ToList().Select(long.Parse).ToList();
                codesFactorInt = RemoveDuplicates(codesFactorInt);
                lblCountFactor.Text = codesFactorInt.Count.ToString();
                foreach (var item in codesFactorInt)
                {
                    Button btnItem = new Button();
                    btnItem.Content = "فاکتور " + item;
                    // The Tag holds the boxed long, which FactorButton_Click unboxes with a (long)
                    // cast. The Tag has to stay a long for that cast to work.
                    btnItem.Tag = item;
                    btnItem.Style = (Style)Application.Current.Resources["factorButtonFromExcel"];
                    btnItem.Click += FactorButton_Click;
                    stkBtnFactors.Children.Add(btnItem);
                }
            }
        }

        /// <summary>
        /// Opens one invoice built from the rows sharing the clicked button's invoice number. In
        /// demo mode, two limits are checked first: the stored invoice count must be under 5, and a
        /// per-user registry counter must be under 5. Errors are shown as a dialog rather than
        /// thrown.
        /// </summary>
        private void FactorButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AppSetting.Demo)
                {
                    int countInvoices = 0;
                    using (UnitOfWork u = new UnitOfWork(AppSetting.DbName))
                    {
                        // Counts every invoice in the database, not only imported ones. Example:
                        // with 5 stored invoices, the check below blocks any new one.
                        countInvoices = u.InvoiceRepository.GetCount();
                    }
                    if (countInvoices >= 5)
                    {
                        new winMessageDialog(false, "خطا", "در نسخه آزمایش نرم افزار شما مجاز به ایجاد 5 صورت حساب می باشید" + Environment.NewLine +
                            "لطفا نرم افزار را به صورت دائم فعال نمایید و از امکانات دائمی آن لذت ببرید", "error").ShowDialog();
                        return;
                    }
                    else
                    {
                        try
                        {
                            string faCount = "Software\\WinAppRegCount";
                            var valueKey = "Counter";
                            var defValue = 1;
                            // Registry.GetValue returns null when the key is missing, and the
                            // default 1 when the key exists without the Counter value. A missing
                            // key therefore goes to the else branch, which creates it with 1. A
                            // key without the value passes with 1.
                            var value = Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\" + faCount, valueKey, defValue);

                            if (value != null)
                            {
                                // The value is unboxed as int, so it must have been stored as a
                                // DWORD. This method only reads the counter or seeds it with 1. It
                                // never increments it.
                                if ((int)value >= 5)
                                {
                                    new winMessageDialog(false, "خطا", "در نسخه آزمایش نرم افزار شما مجاز به ایجاد 5 صورت حساب می باشید" + Environment.NewLine +
                                                "در این سیستم قبلا این 5 عدد ارسال شده است" + Environment.NewLine +
                                                "لطفا نرم افزار را به صورت دائم فعال نمایید و از امکانات دائمی آن لذت ببرید", "error").ShowDialog();
                                    return;
                                }
                            }
                            else
                            {
                                // Failing to create the key is ignored, as is any registry failure
                                // in the outer try. Demo mode then relies on the database count
                                // alone.
                                try
                                {
                                    Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\" + faCount, valueKey, defValue);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                var numInvoice = (long)(sender as Button).Tag;

                // Cleared before the call so the invoice opens as a modal dialog for the user to
                // review, even after an earlier automatic run.
                SendAllAuto = false;
                SendValuesToInvoice(numInvoice);

            }
            catch (Exception ex)
            {
                new winMessageDialog(false, "خطا", "خطا در باز کردن صورت حساب" + Environment.NewLine +
                                    ex.Message, "error").ShowDialog();
            }
        }


        /// <summary>
        /// Builds one invoice from every dataSource row whose invoice-number cell equals
        /// numInvoice. Header fields come from the first matching row. Each matching row becomes
        /// one detail line, saved by calling the detail form's save handler. If the first row has a
        /// payment kind, one payment is added too. The invoice form is then sent automatically or
        /// shown modally, depending on SendAllAuto. Only fields whose mapping combo is Visible are
        /// read, so HidByOlgoo decides what is copied.
        /// </summary>
        private void SendValuesToInvoice(long numInvoice)
        {
            // Hidden header fields yield null and are skipped later. A null customer code becomes
            // "0" below. The invoice date is run through Utilities.DateFormated before it fills
            // the form.
            object codeCustomerValue = cbxCodeCustomerInvoice.Visibility == Visibility.Visible ? GetValueByInvoice(cbxCodeCustomerInvoice.SelectedIndex - 1, numInvoice) : null;
            // The invoice number comes from the same column used to match rows. It is always
            // present here because a row with this number was found.
            string codeInvoice = GetValueByInvoice(cbxCodeInvoice.SelectedIndex - 1, numInvoice).ToString();
            string dateInvoice = cbxDateInvoice.Visibility == Visibility.Visible ? GetValueByInvoice(cbxDateInvoice.SelectedIndex - 1, numInvoice).ToString() : null;
            if (dateInvoice != null)
                dateInvoice = Utilities.DateFormated(dateInvoice);

            // The form is set up in code before it is shown or sent. OpenForm runs first with
            // IDInvoice 0 and fromExcel set. The kind, pattern and a fixed cbxMozoo value of 1 are
            // copied in after it.
            AddPages.AddInvoice formInvoice = new AddPages.AddInvoice();
            formInvoice.ShowInTaskbar = false;
            formInvoice.Owner = Application.Current.MainWindow;
            formInvoice.IDInvoice = 0;
            formInvoice.fromExcel = true;
            formInvoice.OpenForm();
            formInvoice.SendAllAuto = SendAllAuto;
            formInvoice.cbxKind.SelectedValue = cbxKindInvoice.SelectedValue;
            formInvoice.cbxOlgoo.SelectedValue = cbxOlgooInvoice.SelectedValue;
            formInvoice.cbxMozoo.SelectedValue = 1;
            var cuscode = codeCustomerValue != null ? codeCustomerValue.ToString() : "0";
            // A blank customer cell becomes code "0" before parsing. long.Parse throws on a
            // non-integer code, so this relies on CheckCodeCustomerIvoice having run.
            formInvoice.cbxCustomerChangeValu(long.Parse(cuscode));
            formInvoice.txtCode.Text = codeInvoice != null ? codeInvoice : "";
            formInvoice.txtDate.Text = dateInvoice != null ? dateInvoice : "";
            if (cbxCodeParvaneGomrokiInvoice.Visibility == Visibility.Visible)
            {
                var codeParvaneGomrokiValue = GetValueByInvoice(cbxCodeParvaneGomrokiInvoice.SelectedIndex - 1, numInvoice);
                formInvoice.txtCodeParvaneGomroki.Text = codeParvaneGomrokiValue != null ? codeParvaneGomrokiValue.ToString() : "";
            }
            if (cbxKootazhIdInvoice.Visibility == Visibility.Visible)
            {
                var kootazhIdValue = GetValueByInvoice(cbxKootazhIdInvoice.SelectedIndex - 1, numInvoice);
                formInvoice.txtKootazhId.Text = kootazhIdValue != null ? kootazhIdValue.ToString() : "";
            }
            if (cbxKootazhDateInvoice.Visibility == Visibility.Visible)
            {
                // The null-conditional keeps a blank date cell as null instead of throwing. Only
                // non-null dates are reformatted.
                string kootazhDateValue = GetValueByInvoice(cbxKootazhDateInvoice.SelectedIndex - 1, numInvoice)?.ToString();
                if (kootazhDateValue != null)
                    kootazhDateValue = Utilities.DateFormated(kootazhDateValue);
                formInvoice.txtKootazhDate.Text = kootazhDateValue != null ? kootazhDateValue.ToString() : "";
            }
            if (cbxTax17Invoice.Visibility == Visibility.Visible)
            {
                var tax17Value = GetValueByInvoice(cbxTax17Invoice.SelectedIndex - 1, numInvoice);
                formInvoice.txtTax17.Text = tax17Value != null ? tax17Value.ToString() : "";
            }
            if (cbxSabtGharardadId.Visibility == Visibility.Visible)
            {
                var SabtGharardadValue = GetValueByInvoice(cbxSabtGharardadId.SelectedIndex - 1, numInvoice);
                formInvoice.txtSabtGharardadId.Text = SabtGharardadValue != null ? SabtGharardadValue.ToString() : "";
            }
            if (cbxShomareGhabzInvoice.Visibility == Visibility.Visible)
            {
                var shomareGhabzValue = GetValueByInvoice(cbxShomareGhabzInvoice.SelectedIndex - 1, numInvoice);
                formInvoice.txtShomareGhabz.Text = shomareGhabzValue != null ? shomareGhabzValue.ToString() : "";
            }
            if (cbxKindParvazInvoice.Visibility == Visibility.Visible)
            {
                var kindParvazValue = GetValueByInvoice(cbxKindParvazInvoice.SelectedIndex - 1, numInvoice);
                // A blank flight-type cell falls back to 0. Otherwise the raw cell value is used,
                // so the combo's value type must match what the sheet yields.
                formInvoice.cbxKindParvaz.SelectedValue = kindParvazValue != null ? kindParvazValue : 0;
            }



            // Each matching row is one detail line. Example: rows with invoice numbers 101, 101
            // and 102 give invoice 101 two detail saves and 102 one. Rows whose number does not
            // parse are skipped, not thrown on.
            var rows = dataSource.Where(d => long.TryParse(d[cbxCodeInvoice.SelectedIndex - 1].ToString(), out long numFactor) && numFactor == numInvoice);
            foreach (var items in rows)
            {
                // A fresh detail form is created for each row and never shown. The same kind and
                // pattern as the invoice are set before OpenForm, and the mapped cells are written
                // straight into its controls.
                AddPages.AddInvoiceDetail formInvoiceDetail = new AddPages.AddInvoiceDetail();
                formInvoiceDetail.IDDetail = 0;
                formInvoiceDetail.KindInvoice = (int)cbxKindInvoice.SelectedValue;
                formInvoiceDetail.OlgooInvoice = (int)cbxOlgooInvoice.SelectedValue;
                formInvoiceDetail.fromExcel = true;
                formInvoiceDetail.OpenForm();
                if (cbxCodeKala.Visibility == Visibility.Visible)
                {
                    var kalaValue = items[cbxCodeKala.SelectedIndex - 1];
                    var kala = kalaValue != null ? kalaValue.ToString() : "0";
                    // A blank item code becomes "0". Otherwise the cell must parse as a long,
                    // which CheckCodeKala enforces through CheckIsNumeric and the lookup against
                    // KalaModel codes.
                    formInvoiceDetail.cbxKalaChangeValu(long.Parse(kala));
                }

                if (cbxTedad.Visibility == Visibility.Visible)
                {
                    var tedadValue = items[cbxTedad.SelectedIndex - 1];
                    // A blank quantity defaults to "1", as does a blank unit price below. The
                    // other optional fields default to an empty string.
                    formInvoiceDetail.txtTedad.Text = tedadValue != null ? tedadValue.ToString() : "1";
                }

                if (cbxMablagh.Visibility == Visibility.Visible)
                {
                    var mablaghValue = items[cbxMablagh.SelectedIndex - 1];
                    formInvoiceDetail.txtMablagh.Text = mablaghValue != null ? mablaghValue.ToString() : "1";
                }

                if (cbxMabTakhfif.Visibility == Visibility.Visible)
                {
                    var mabtakhfifValue = items[cbxMabTakhfif.SelectedIndex - 1];
                    formInvoiceDetail.txtMabTakhfif.Text = mabtakhfifValue != null ? mabtakhfifValue.ToString() : "";
                }

                if (cbxVaznKhales.Visibility == Visibility.Visible)
                {
                    var valueKhales = items[cbxVaznKhales.SelectedIndex - 1];
                    formInvoiceDetail.txtVaznKhales.Text = valueKhales != null ? valueKhales.ToString() : "";
                }

                if (cbxNoeArz.Visibility == Visibility.Visible)
                {
                    var noearzValue = items[cbxNoeArz.SelectedIndex - 1];
                    formInvoiceDetail.txtNoeArz.Text = noearzValue != null ? noearzValue.ToString() : "";
                }

                if (cbxNerkhArzBaRial.Visibility == Visibility.Visible)
                {
                    var nerkhArzValue = items[cbxNerkhArzBaRial.SelectedIndex - 1];
                    formInvoiceDetail.txtNerkhArzBaRial.Text = nerkhArzValue != null ? nerkhArzValue.ToString() : "";
                }

                if (cbxArzeshArzi.Visibility == Visibility.Visible)
                {
                    var arzeshArziValue = items[cbxArzeshArzi.SelectedIndex - 1];
                    formInvoiceDetail.txtArzeshArzi.Text = arzeshArziValue != null ? arzeshArziValue.ToString() : "";
                }

                if (cbxHagholAmalId.Visibility == Visibility.Visible)
                {
                    var hagholAmalIdValue = items[cbxHagholAmalId.SelectedIndex - 1];
                    formInvoiceDetail.txtHagholAmalId.Text = hagholAmalIdValue != null ? hagholAmalIdValue.ToString() : "";
                }

                if (cbxOjratSakht.Visibility == Visibility.Visible)
                {
                    var ojratSakhtValue = items[cbxOjratSakht.SelectedIndex - 1];
                    formInvoiceDetail.txtOjratSakht.Text = ojratSakhtValue != null ? ojratSakhtValue.ToString() : "";
                }

                if (cbxSoodForooshande.Visibility == Visibility.Visible)
                {
                    var soodForooshandeValue = items[cbxSoodForooshande.SelectedIndex - 1];
                    formInvoiceDetail.txtSoodForooshande.Text = soodForooshandeValue != null ? soodForooshandeValue.ToString() : "";
                }

                if (cbxHagholAmal.Visibility == Visibility.Visible)
                {
                    var hagholAmalValue = items[cbxHagholAmal.SelectedIndex - 1];
                    formInvoiceDetail.txtHagholAmal.Text = hagholAmalValue != null ? hagholAmalValue.ToString() : "";
                }

                if (cbxDiffBuySellArz.Visibility == Visibility.Visible)
                {
                    var diffBuySellArzValue = items[cbxDiffBuySellArz.SelectedIndex - 1];
                    formInvoiceDetail.txtDiffBuySellArz.Text = diffBuySellArzValue != null ? diffBuySellArzValue.ToString() : "";
                }

                // ChangeValues runs after every field is filled and before the save handler, so it
                // sees all the imported values for this row.
                formInvoiceDetail.ChangeValues();

                // The save handler is called directly with the form as sender, which saves the
                // line without user interaction.
                formInvoiceDetail.btnSave_Click(formInvoiceDetail, new RoutedEventArgs());
            }

            // Payment data is read only from the first row of the invoice. Payment cells on later
            // rows of the same invoice are ignored.
            var row = dataSource.Where(d => long.TryParse(d[cbxCodeInvoice.SelectedIndex - 1].ToString(), out long numFactor) && numFactor == numInvoice).FirstOrDefault();

            // This reads the mapped payment-kind column and needs cbxKindPay on a real column.
            // CheckKindPay enforces that while the combo is visible. A blank cell means this
            // invoice gets no payment record.
            if (row[cbxKindPay.SelectedIndex - 1] != null)
            {
                AddPages.AddInvoicePay formInvoicePay = new AddPages.AddInvoicePay();
                formInvoicePay.IDPay = 0;
                // The payment form's KindInvoice is fixed at 1, whatever kind is selected in this
                // window.
                formInvoicePay.KindInvoice = 1;
                formInvoicePay.fromExcel = true;
                formInvoicePay.OpenForm();
                var kind = row[cbxKindPay.SelectedIndex - 1];
                var kindValue = kind != null ? kind.ToString() : "0";
                formInvoicePay.cbxKindChangeValu(long.Parse(kindValue));
                var sumPayValue = row[cbxSumPay.SelectedIndex - 1];
                // The sum passes through double.Parse, so its text is normalized. Example: a text
                // cell "00150" becomes "150". A blank sum becomes "0".
                formInvoicePay.txtSumPay.Text = sumPayValue != null ? double.Parse(sumPayValue.ToString()).ToString() : "0";
                // The payment detail fields are blanked explicitly, since the sheet provides only
                // kind and sum.
                formInvoicePay.txtDatePay.Text = "";
                formInvoicePay.txtNumKart.Text = "";
                formInvoicePay.txtNumPeygiri.Text = "";
                formInvoicePay.txtNationalCode.Text = "";
                formInvoicePay.txtNumSwich.Text = "";
                formInvoicePay.txtNumPazirande.Text = "";
                formInvoicePay.txtNumPayane.Text = "";
                formInvoicePay.btnAddPay_Click(formInvoicePay, new RoutedEventArgs());
            }
            // In automatic mode, the invoice is marked for saving, sent through its own send
            // handler and closed without being shown. Otherwise the user reviews it in a modal
            // dialog.
            if (SendAllAuto)
            {
                formInvoice.SaveInvoice = true;
                formInvoice.btnSend_Click(formInvoice, new RoutedEventArgs());
                formInvoice.Close();
            }
            else
                formInvoice.ShowDialog();
        }

        /// <summary>
        /// After confirmation, opens every distinct invoice in turn as a modal dialog, each waiting
        /// for the user. This is not available in demo mode.
        /// </summary>
        private void btnSendAll_Click(object sender, RoutedEventArgs e)
        {
            winMessageDialog form = new winMessageDialog(true, "هشدار", "آیا از ارسال همه صورت حساب ها به سامانه مودیان اطمینان دارید؟", "warning");
            form.ShowDialog();
            if (form.DialogResult == true)
            {
                if (AppSetting.Demo)
                {
                    new winMessageDialog(false, "خطا", "در نسخه آزمایشی نرم افزار، شما مجاز به استفاده از این قسمت نمی باشید" + Environment.NewLine +
                        "لطفا نرم افزار را به صورت دائم فعال نمایید و از امکانات دائمی آن لذت ببرید", "error").ShowDialog();
                }
                else
                {
                    // The same grouping as btnSave_Click: parse each invoice-number cell to long,
                    // then drop duplicates. It throws if a cell is not an integer.
                    List<long> codesFactorInt = dataSource.Select(d => d[cbxCodeInvoice.SelectedIndex - 1].ToString()).ToList().Select(long.Parse).ToList();
                    codesFactorInt = RemoveDuplicates(codesFactorInt);
                    lblCountFactor.Text = codesFactorInt.Count.ToString();
                    foreach (var item in codesFactorInt)
                    {
                        // SendAllAuto is reset for each invoice so every one opens for review
                        // rather than being sent automatically.
                        SendAllAuto = false;
                        SendValuesToInvoice(item);
                    }
                }
            }
        }
        /// <summary>
        /// After confirmation, builds and sends every distinct invoice without showing the forms. A
        /// background thread steps through the numbers, but each invoice is built on the UI thread
        /// through Dispatcher.Invoke, since the forms are WPF windows. The progress bar and label
        /// update between invoices. When all are done, the main frame is reloaded and this window
        /// closes. Demo mode is refused.
        /// </summary>
        private void btnSendAllAuto_Click(object sender, RoutedEventArgs e)
        {
            winMessageDialog form = new winMessageDialog(true, "هشدار", "آیا از ارسال همه صورت حساب ها به سامانه مودیان اطمینان دارید؟", "warning");
            form.ShowDialog();
            if (form.DialogResult != true) return;
            if (AppSetting.Demo)
            {
                new winMessageDialog(false, "خطا", "در نسخه آزمایشی نرم افزار، شما مجاز به استفاده از این قسمت نمی باشید" + Environment.NewLine +
                    "لطفا نرم افزار را به صورت دائم فعال نمایید و از امکانات دائمی آن لذت ببرید", "error").ShowDialog();
                return;
            }

            try
            {
                // A blank invoice-number cell becomes "" here. long.Parse then throws on it, and
                // the outer catch reports the error before any thread starts.
                List<string> codesFactor = dataSource.Select(d => d[cbxCodeInvoice.SelectedIndex - 1]?.ToString() ?? "").ToList();
                // Distinct keeps first-seen order, so invoices are sent in the order their numbers
                // first appear in the sheet.
                List<long> codesFactorInt = codesFactor.Select(long.Parse).Distinct().ToList();
                lblCountFactor.Text = codesFactorInt.Count.ToString();

                // The send buttons and the invoice-button list are disabled so no second run or
                // manual open can overlap the background loop.
                btnSendAllAuto.IsEnabled = false;
                btnSendAll.IsEnabled = false;
                scrlFactors.IsEnabled = false;
                prgbarSendAuto.Visibility = Visibility.Visible;
                lblNumSend.Visibility = Visibility.Visible;
                // One progress step per distinct invoice. The value is advanced after each
                // SendValuesToInvoice call.
                prgbarSendAuto.Maximum = codesFactorInt.Count;
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        foreach (var item in codesFactorInt)
                        {
                            // Set on the worker thread before each Invoke. SendValuesToInvoice
                            // reads it on the UI thread inside the same Invoke.
                            SendAllAuto = true;
                            this.Dispatcher.Invoke(() =>
                            {
                                lblNumSend.Text = $"در حال ارسال فاکتور شماره {item}";
                                // Invoke blocks the worker until this invoice is fully built and
                                // sent, so invoices go one at a time and never overlap.
                                SendValuesToInvoice(item);
                                prgbarSendAuto.Value++;
                                winMessageDialog form = new winMessageDialog(false, "عملیات موفق", "ارسال شد", "success")
                                {
                                    ShowInTaskbar = false,
                                    Owner = Application.Current.MainWindow
                                };
                                // The success dialog is shown and closed immediately, so nothing
                                // waits for the user between invoices.
                                form.Show();
                                form.Close();
                            });
                        }
                        // Runs once after the last invoice: the controls are restored and a
                        // summary dialog is shown.
                        this.Dispatcher.Invoke(() =>
                        {
                            btnSendAllAuto.IsEnabled = true;
                            btnSendAll.IsEnabled = true;
                            scrlFactors.IsEnabled = true;
                            lblPleaseWait.Visibility = Visibility.Collapsed;
                            lblNumSend.Visibility = Visibility.Collapsed;
                            new winMessageDialog(false, "عملیات موفق", "صورت حساب ها با موفقیت به سامانه ارسال گردیدند" + Environment.NewLine +
                                "لطفا کارپوشه خود را بررسی و از صحت اطلاعات اطمینان حاصل نمایید"
                                , "success").ShowDialog();
                            MainWindow mw = (MainWindow)Application.Current.MainWindow;
                            // Navigating to null clears the main frame first. A new
                            // usercontrolInvoice instance is then loaded, so the invoice list is
                            // built fresh after the send.
                            mw.frmMain.NavigationService.Navigate(null);
                            mw.frmMain.NavigationService.Navigate(new MainPages.usercontrolInvoice());
                            Close();
                        });
                    }
                    catch (Exception ex)
                    {
                        // Any failure stops the loop at the current invoice. Invoices already sent
                        // stay sent. The error is reported and the window closes.
                        this.Dispatcher.Invoke(() =>
                        {
                            new winMessageDialog(false, "خطا", "خطا در ارسال اطلاعات" + Environment.NewLine + ex.Message
                            , "error").ShowDialog();
                            
                            Close();
                        });
                    }
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception ex)
            {
                // Only failures before the thread starts land here, such as a blank or non-integer
                // invoice number. The window stays open.
                new winMessageDialog(false, "خطا", "خطا در آماده سازی ارسال" + Environment.NewLine + ex.Message
                , "error").ShowDialog();
                
            }
        }

        #region Check Values
        /// <summary>
        /// Runs every field check in a fixed order, header fields first, then line fields, then
        /// payment. It stops at the first failure, and that check shows its own error dialog. Any
        /// exception thrown while checking, such as a ToString on a null cell, is reported as a
        /// workbook error and counts as failure.
        /// </summary>
        private bool CheckValues()
        {
            try
            {
                if (!CheckCodeCustomerIvoice()) return false;
                if (!CheckCodeInvoice()) return false;
                if (!CheckDateInvoice()) return false;
                if (!CheckCodeParvaneGomrokiInvoice()) return false;
                if (!CheckKootazhIdInvoice()) return false;
                if (!CheckKootazhDateInvoice()) return false;
                if (!CheckTax17Invoice()) return false;
                if (!CheckSabtGharardadId()) return false;
                if (!CheckShomareGhabzInvoice()) return false;
                if (!CheckKindParvazInvoice()) return false;
                if (!CheckCodeKala()) return false;
                if (!CheckTedad()) return false;
                if (!CheckMablagh()) return false;
                if (!CheckMabTakhfif()) return false;
                if (!CheckVaznKhales()) return false;
                if (!CheckNoeArz()) return false;
                if (!CheckNerkhArzBaRial()) return false;
                if (!CheckArzeshArzi()) return false;
                if (!CheckHagholAmalId()) return false;
                if (!CheckOjratSakht()) return false;
                if (!CheckSoodForooshande()) return false;
                if (!CheckHagholAmal()) return false;
                if (!CheckDiffBuySellArz()) return false;
                if (!CheckKindPay()) return false;
                if (!CheckSumPay()) return false;
                return true;
            }
            catch (Exception ex)
            {
                new winMessageDialog(false, "خطا", "خطا در فایل اکسل" + Environment.NewLine + ex.Message
                , "error").ShowDialog();
                return false;
            }

        }

        /// <summary>
        /// When visible, the sum-paid column must be chosen. Its cells may be blank but otherwise
        /// must be numeric. No check against the database is made.
        /// </summary>
        private bool CheckSumPay()
        {
            if (cbxSumPay.Visibility == Visibility.Visible)
            {
                if (cbxSumPay.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < مبلغ پرداختی > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                foreach (var value in dataSource.Select(d => d[cbxSumPay.SelectedIndex - 1]))
                {
                    if (value != null && value != "" && !Utilities.IsNumeric(value))
                    {
                        new winMessageDialog(false, "خطا", "در ستون مبلغ پرداختی مقدار غیر عددی وجود دارد" + Environment.NewLine +
                                            "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// When visible, the payment-kind column must be chosen. Every non-blank cell must be
        /// numeric and must match a KindPardakhtModel ID. Blank cells pass and simply mean no
        /// payment for that invoice.
        /// </summary>
        private bool CheckKindPay()
        {
            if (cbxKindPay.Visibility == Visibility.Visible)
            {
                if (cbxKindPay.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < کد روش پرداخت > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                foreach (var value in dataSource.Select(d => d[cbxKindPay.SelectedIndex - 1]))
                {
                    if (value != null && value != "" && !Utilities.IsNumeric(value))
                    {
                        new winMessageDialog(false, "خطا", "در ستون کد روش پرداخت مقدار غیر عددی وجود دارد" + Environment.NewLine +
                                            "1 : چک " + Environment.NewLine +
                                            "2 : تهاتر " + Environment.NewLine +
                                            "3 : وجه نقد " + Environment.NewLine +
                                            "4 : pos " + Environment.NewLine +
                                            "5 : درگاه پرداخت اینترنتی" + Environment.NewLine +
                                            "6 : کارت به کارت " + Environment.NewLine +
                                            "7 :  انتقال به حساب " + Environment.NewLine +
                                            "8 : سایر " + Environment.NewLine +
                                            "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                        return false;
                    }
                }

                // The payment kinds are loaded once, and the database connection is closed before
                // the rows are compared.
                List<KindPardakhtModel> lstKindPardakhtCode = new List<KindPardakhtModel>();
                using (UnitOfWork u = new UnitOfWork(AppSetting.DbName))
                {
                    lstKindPardakhtCode = u.KindPardakhtRepository.GetAll().ToList();
                }

                // Matching is by string. Example: if the table holds IDs 1 and 2, a cell whose
                // value is the number 2 gives "2" and passes, while 9 fails.
                var idPardakhtField = lstKindPardakhtCode.Select(x => x.ID.ToString());
                var fileKindPayCodes = dataSource.Select(d =>
                {
                    var value = d[cbxKindPay.SelectedIndex - 1];
                    return value?.ToString();
                })
                .Where(d => !string.IsNullOrEmpty(d));


                if (!fileKindPayCodes.All(x => idPardakhtField.Contains(x)))
                {
                    new winMessageDialog(false, "خطا", "در ستون کد روش پرداخت کدی یافت شد که در نرم افزار وجود ندارد" + Environment.NewLine +
                                            "1 : چک " + Environment.NewLine +
                                            "2 : تهاتر " + Environment.NewLine +
                                            "3 : وجه نقد " + Environment.NewLine +
                                            "4 : pos " + Environment.NewLine +
                                            "5 : درگاه پرداخت اینترنتی" + Environment.NewLine +
                                            "6 : کارت به کارت " + Environment.NewLine +
                                            "7 :  انتقال به حساب " + Environment.NewLine +
                                            "8 : سایر " +
                                            "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// When visible, the column must be chosen and every row must hold a non-empty numeric
        /// value. The next few line-item checks repeat this pattern for their own columns.
        /// </summary>
        private bool CheckHagholAmal()
        {
            if (cbxHagholAmal.Visibility == Visibility.Visible)
            {
                if (cbxHagholAmal.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < حق العمل > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxHagholAmal.SelectedIndex - 1, "حق العمل")) return false;
                if (!CheckIsNumeric(cbxHagholAmal.SelectedIndex - 1, "حق العمل")) return false;
            }

            return true;
        }
        private bool CheckSoodForooshande()
        {

            if (cbxSoodForooshande.Visibility == Visibility.Visible)
            {
                if (cbxSoodForooshande.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < سود فروشنده > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxSoodForooshande.SelectedIndex - 1, "سود فروشنده")) return false;
                if (!CheckIsNumeric(cbxSoodForooshande.SelectedIndex - 1, "سود فروشنده")) return false;
            }

            return true;
        }
        private bool CheckOjratSakht()
        {
            if (cbxOjratSakht.Visibility == Visibility.Visible)
            {
                if (cbxOjratSakht.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < اجرت ساخت > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxOjratSakht.SelectedIndex - 1, "اجرت ساخت")) return false;
                if (!CheckIsNumeric(cbxOjratSakht.SelectedIndex - 1, "اجرت ساخت")) return false;
            }

            return true;
        }

        /// <summary>
        /// When visible, this column only has to be chosen. Its cells are not checked for blanks or
        /// format.
        /// </summary>
        private bool CheckHagholAmalId()
        {
            if (cbxHagholAmalId.Visibility == Visibility.Visible)
            {
                if (cbxHagholAmalId.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < شناسه یکتای ثبت قرارداد حق العملکاری > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }

        private bool CheckArzeshArzi()
        {
            if (cbxArzeshArzi.Visibility == Visibility.Visible)
            {
                if (cbxArzeshArzi.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < ارزش ارزی > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxArzeshArzi.SelectedIndex - 1, "ارزش ارزی")) return false;
                if (!CheckIsNumeric(cbxArzeshArzi.SelectedIndex - 1, "ارزش ارزی")) return false;
            }

            return true;
        }

        private bool CheckNerkhArzBaRial()
        {
            if (cbxNerkhArzBaRial.Visibility == Visibility.Visible)
            {
                if (cbxNerkhArzBaRial.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < نرخ برابری ارز با ریال > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxNerkhArzBaRial.SelectedIndex - 1, "نرخ برابری ارز با ریال")) return false;
                if (!CheckIsNumeric(cbxNerkhArzBaRial.SelectedIndex - 1, "نرخ برابری ارز با ریال")) return false;
            }
            return true;
        }

        /// <summary>
        /// When visible, the currency-type column must be chosen. Its cells may hold any text,
        /// including blanks.
        /// </summary>
        private bool CheckNoeArz()
        {
            if (cbxNoeArz.Visibility == Visibility.Visible)
            {
                if (cbxNoeArz.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < نوع ارز > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }

        private bool CheckVaznKhales()
        {
            if (cbxVaznKhales.Visibility == Visibility.Visible)
            {
                if (cbxVaznKhales.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < وزن خالص > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxVaznKhales.SelectedIndex - 1, "وزن خالص")) return false;
                if (!CheckIsNumeric(cbxVaznKhales.SelectedIndex - 1, "وزن خالص")) return false;

            }

            return true;
        }

        private bool CheckMabTakhfif()
        {
            if (cbxMabTakhfif.Visibility == Visibility.Visible)
            {
                if (cbxMabTakhfif.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < مبلغ تخفیف > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxMabTakhfif.SelectedIndex - 1, "مبلغ تخفیف")) return false;
                if (!CheckIsNumeric(cbxMabTakhfif.SelectedIndex - 1, "مبلغ تخفیف")) return false;
            }

            return true;
        }

        private bool CheckMablagh()
        {
            if (cbxMablagh.Visibility == Visibility.Visible)
            {
                if (cbxMablagh.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < مبلغ واحد > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxMablagh.SelectedIndex - 1, "مبلغ واحد")) return false;
                if (!CheckIsNumeric(cbxMablagh.SelectedIndex - 1, "مبلغ واحد")) return false;
            }

            return true;
        }

        private bool CheckTedad()
        {
            if (cbxTedad.Visibility == Visibility.Visible)
            {
                if (cbxTedad.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < تعداد/مقدار > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxTedad.SelectedIndex - 1, "تعداد/مقدار")) return false;
                if (!CheckIsNumeric(cbxTedad.SelectedIndex - 1, "تعداد/مقدار")) return false;
            }

            return true;
        }

        /// <summary>
        /// When visible, the item-code column must be chosen, and every row must be non-empty,
        /// numeric and match an existing KalaModel Code. The error lists each unknown code once.
        /// </summary>
        private bool CheckCodeKala()
        {
            if (cbxCodeKala.Visibility == Visibility.Visible)
            {
                if (cbxCodeKala.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < کد حسابداری کالا/خدمت > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxCodeKala.SelectedIndex - 1, "کد حسابداری کالا/خدمت")) return false;
                if (!CheckIsNumeric(cbxCodeKala.SelectedIndex - 1, "کد حسابداری کالا/خدمت")) return false;

                List<KalaModel> kala = new List<KalaModel>();
                using (UnitOfWork u = new UnitOfWork(AppSetting.DbName))
                {
                    kala = u.KalaRepository.GetAll().ToList();
                }
                // Codes are compared as strings. A numeric cell must therefore print exactly as
                // the stored code does, so a code kept as 12 matches a cell value 12 but not text
                // "012".
                var kalaCodeField = kala.Select(x => x.Code.ToString()); // KalaCodeField
                // The emptiness check has already run, so every cell is non-null here and ToString
                // cannot fail. The query is lazy and runs both in Any and in the error text.
                var notFoundData = dataSource.Select(d => d[cbxCodeKala.SelectedIndex - 1].ToString())// Codekala
                                 .Where(x => !kalaCodeField.Contains(x));
                if (notFoundData.Any())
                {
                    new winMessageDialog(false, "خطا", "در ستون کد حسابداری کالا/خدمت کدی یافت شد که در نرم افزار وجود ندارد" + Environment.NewLine +
                                            "کدهای اشتباه : " + string.Join(", ", notFoundData.Select(x => x.ToString()).Distinct()) + Environment.NewLine +
                                            "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }

        private bool CheckDiffBuySellArz()
        {
            if (cbxDiffBuySellArz.Visibility == Visibility.Visible)
            {
                if (cbxDiffBuySellArz.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < تفاوت نرخ خرید و فروش یا کارمزد ارز > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxDiffBuySellArz.SelectedIndex - 1, "تفاوت نرخ خرید و فروش یا کارمزد ارز")) return false;
                if (!CheckIsNumeric(cbxDiffBuySellArz.SelectedIndex - 1, "تفاوت نرخ خرید و فروش یا کارمزد ارز")) return false;
            }

            return true;
        }

        /// <summary>
        /// When visible, the flight-type column must be chosen, and every row must be non-empty,
        /// numeric and equal to a KindParvazInvoiceModel ID, compared as strings.
        /// </summary>
        private bool CheckKindParvazInvoice()
        {
            if (cbxKindParvazInvoice.Visibility == Visibility.Visible)
            {
                if (cbxKindParvazInvoice.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < کد نوع پرواز > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxKindParvazInvoice.SelectedIndex - 1, "کد نوع پرواز")) return false;
                if (!CheckIsNumeric(cbxKindParvazInvoice.SelectedIndex - 1, "کد نوع پرواز")) return false;

                List<KindParvazInvoiceModel> kind = new List<KindParvazInvoiceModel>();
                using (UnitOfWork u = new UnitOfWork(AppSetting.DbName))
                {
                    kind = u.KindParvazInvoiceRepository.GetAll().ToList();
                }
                var kindParvazIdField = kind.Select(x => x.ID.ToString());
                if (!dataSource.Select(d => d[cbxKindParvazInvoice.SelectedIndex - 1].ToString()).All(x => kindParvazIdField.Contains(x)))
                {
                    new winMessageDialog(false, "خطا", "در ستون کد نوع پرواز کدی یافت شد که در نرم افزار وجود ندارد" + Environment.NewLine +
                        "کد 1 : پرواز داخلی" + Environment.NewLine +
                        "کد 2 : پرواز خارجی" + Environment.NewLine +
                        "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The next several checks, through CheckCodeParvaneGomrokiInvoice, only require a column
        /// to be chosen while their field is visible. Their cell contents are copied as they are.
        /// </summary>
        private bool CheckShomareGhabzInvoice()
        {
            if (cbxShomareGhabzInvoice.Visibility == Visibility.Visible)
            {
                if (cbxShomareGhabzInvoice.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < کد اشتراک قبض بهره بردار > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }
        private bool CheckTax17Invoice()
        {
            if (cbxTax17Invoice.Visibility == Visibility.Visible)
            {
                if (cbxTax17Invoice.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < مالیات موضوع ماده 17 > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }
        private bool CheckSabtGharardadId()
        {
            if (cbxSabtGharardadId.Visibility == Visibility.Visible)
            {
                if (cbxSabtGharardadId.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < شناسه ثبت قرارداد فروشنده > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }

        private bool CheckKootazhDateInvoice()
        {
            if (cbxKootazhDateInvoice.Visibility == Visibility.Visible)
            {
                if (cbxKootazhDateInvoice.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < تاریخ کوتاژ اظهارنامه گمرکی > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }
        private bool CheckKootazhIdInvoice()
        {
            if (cbxKootazhIdInvoice.Visibility == Visibility.Visible)
            {
                if (cbxKootazhIdInvoice.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < شماره کوتاژ اظهارنامه گمرکی > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }

            }

            return true;
        }

        private bool CheckCodeParvaneGomrokiInvoice()
        {
            if (cbxCodeParvaneGomrokiInvoice.Visibility == Visibility.Visible)
            {
                if (cbxCodeParvaneGomrokiInvoice.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < شماره پروانه گمرکی > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// When visible, the date column must be chosen, and every row must be non-empty and
        /// accepted by Utilities.IsDatePersia. SendValuesToInvoice later passes these values
        /// through Utilities.DateFormated.
        /// </summary>
        private bool CheckDateInvoice()
        {
            if (cbxDateInvoice.Visibility == Visibility.Visible)
            {
                if (cbxDateInvoice.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < تاریخ فاکتور > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxDateInvoice.SelectedIndex - 1, "تاریخ فاکتور")) return false;
                if (!CheckIsDate(cbxDateInvoice.SelectedIndex - 1, "تاریخ فاکتور")) return false;
            }

            return true;
        }

        /// <summary>
        /// The invoice number groups rows into invoices, so every row must have one and it must be
        /// numeric. long.Parse in btnSave_Click and the send handlers relies on this check.
        /// </summary>
        private bool CheckCodeInvoice()
        {
            if (cbxCodeInvoice.Visibility == Visibility.Visible)
            {
                if (cbxCodeInvoice.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < شماره فاکتور حسابداری > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxCodeInvoice.SelectedIndex - 1, "شماره فاکتور حسابداری")) return false;
                if (!CheckIsNumeric(cbxCodeInvoice.SelectedIndex - 1, "شماره فاکتور حسابداری")) return false;
            }

            return true;
        }

        /// <summary>
        /// When visible, every row's customer code must be non-empty, numeric and equal to an
        /// existing CustomerModel Code, compared as strings. Unknown codes are listed once each in
        /// the error.
        /// </summary>
        private bool CheckCodeCustomerIvoice()
        {
            if (cbxCodeCustomerInvoice.Visibility == Visibility.Visible)
            {
                if (cbxCodeCustomerInvoice.SelectedIndex == 0)
                {
                    new winMessageDialog(false, "خطا", "لطفا ستون حاوی < کد حسابداری طرف حساب > را انتخاب کنید", "error").ShowDialog();
                    return false;
                }
                if (!CheckIsEmpty(cbxCodeCustomerInvoice.SelectedIndex - 1, "کد حسابداری طرف حساب")) return false;
                if (!CheckIsNumeric(cbxCodeCustomerInvoice.SelectedIndex - 1, "کد حسابداری طرف حساب")) return false;

                List<CustomerModel> customer = new List<CustomerModel>();
                using (UnitOfWork u = new UnitOfWork(AppSetting.DbName))
                {
                    customer = u.CustomerRepository.GetAll().ToList();
                }
                var customerCodeField = customer.Select(x => x.Code.ToString());
                var notFoundData = dataSource.Select(d => d[cbxCodeCustomerInvoice.SelectedIndex - 1].ToString())
                                 .Where(x => !customerCodeField.Contains(x));
                if (notFoundData.Any())
                {
                    new winMessageDialog(false, "خطا", "در ستون کد حسابداری طرف حساب کدی یافت شد که در نرم افزار وجود ندارد" + Environment.NewLine +
                                            "کدهای اشتباه : " + string.Join(", ", notFoundData.Select(x => x.ToString()).Distinct()) + Environment.NewLine +
                                            "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs over every row in order and stops at the first value that Utilities.IsNumeric
        /// rejects. What counts as numeric, including for a null cell, is decided by that helper.
        /// The Check methods call CheckIsEmpty first.
        /// </summary>
        private bool CheckIsNumeric(int columnIndex, string colName)
        {
            foreach (var row in dataSource)
            {
                if (!Utilities.IsNumeric(row[columnIndex]))
                {
                    new winMessageDialog(false, "خطا", "در ستون < " + colName + " > فایل اکسل مقدار غیر عددی وجود دارد" + Environment.NewLine +
                        "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Like CheckIsNumeric, but it uses Utilities.IsDatePersia for each row's value.
        /// </summary>
        private bool CheckIsDate(int columnIndex, string colName)
        {
            foreach (var row in dataSource)
            {
                if (!Utilities.IsDatePersia(row[columnIndex]))
                {
                    new winMessageDialog(false, "خطا", "در ستون < " + colName + " > فایل اکسل مقدار غیر تاریخ وجود دارد" + Environment.NewLine +
                        "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// A cell counts as empty when it is null or its ToString is empty. Whitespace-only cells
        /// were already stored as null when the sheet loaded, so they fail here too.
        /// </summary>
        private bool CheckIsEmpty(int columnIndex, string colName)
        {
            if (dataSource.Select(d => d[columnIndex]).Any(v => string.IsNullOrEmpty(v?.ToString())))
            {
                new winMessageDialog(false, "خطا", "در ستون < " + colName + " > مقدار خالی وجود دارد" + Environment.NewLine +
                    "لطفا خطا را از فایل اکسل برطرف نمایید و مجددا آن را انتخاب نمایید", "error").ShowDialog();
                return false;
            }
            return true;
        }

        #endregion


        /// <summary>
        /// Returns each invoice number once. The order of the result follows HashSet enumeration,
        /// so button order is not tied to sheet order.
        /// </summary>
        private static List<Int64> RemoveDuplicates(List<Int64> list)
        {
            return new HashSet<Int64>(list).ToList();
        }

        /// <summary>
        /// Returns the value in columnIndex of the first row whose invoice-number cell parses to
        /// numInvoice, or null if there is none. Example: with rows (101, A) and (101, B), the
        /// header value for 101 is A. Any exception is shown in a dialog and turned into null. A
        /// null invoice-number cell would make ToString throw, and CheckIsEmpty keeps such rows
        /// out.
        /// </summary>
        private object GetValueByInvoice(int columnIndex, Int64 numInvoice)
        {
            try
            {
                var value = dataSource.Where(d => Int64.TryParse(d[cbxCodeInvoice.SelectedIndex - 1].ToString(), out Int64 numFactor) && numFactor == numInvoice)
                              .Select(d => d[columnIndex])
                              .FirstOrDefault();
                if (value != null)
                {
                    return value;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(false, "خطا", "خطای دریافت اطلاعات فایل اکسل" + Environment.NewLine +
                    ex.Message, "error").ShowDialog();
                return null;
            }
        }
        /// <summary>
        /// Saves the current mapping as a template, but only if it passes the same validation as an
        /// import. An invalid mapping is never written.
        /// </summary>
        private void btnSaveTemplate_Click(object sender, RoutedEventArgs e)
        {
            if (CheckValues())
            {
                WriteTemplateExcel();
                new winMessageDialog(false, "عملیات موفق", "فایل اکسل به عنوان قالب با موفقیت ذخیره شد", "success").ShowDialog();
            }
        }
        /// <summary>
        /// Stores the SelectedIndex of the kind and pattern combos and of every mapping combo in
        /// Settings.ini next to the executable, under section ImportExcelInvoice. Positions are
        /// saved, not header names, so the template lines up only with sheets whose columns are in
        /// the same order. Example: a value of 4 maps that field to the fourth column in any later
        /// sheet.
        /// </summary>
        void WriteTemplateExcel()
        {
            IniFile iniFile = new IniFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.ini"));

            iniFile.IniWriteValue("ImportExcelInvoice", "KindInvoice", cbxKindInvoice.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "OlgooInvoice", cbxOlgooInvoice.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "CodeCustomerInvoice", cbxCodeCustomerInvoice.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "CodeInvoice", cbxCodeInvoice.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "DateInvoice", cbxDateInvoice.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "CodeParvaneGomrokiInvoice", cbxCodeParvaneGomrokiInvoice.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "KootazhIdInvoice", cbxKootazhIdInvoice.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "KootazhDateInvoice", cbxKootazhDateInvoice.SelectedIndex.ToString());

            iniFile.IniWriteValue("ImportExcelInvoice", "Tax17Invoice", cbxTax17Invoice.SelectedIndex.ToString());

            iniFile.IniWriteValue("ImportExcelInvoice", "SabtGharardadId", cbxSabtGharardadId.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "ShomareGhabzInvoice", cbxShomareGhabzInvoice.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "KindParvazInvoice", cbxKindParvazInvoice.SelectedIndex.ToString());

            iniFile.IniWriteValue("ImportExcelInvoice", "CodeKala", cbxCodeKala.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "Tedad", cbxTedad.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "Mablagh", cbxMablagh.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "MabTakhfif", cbxMabTakhfif.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "VaznKhales", cbxVaznKhales.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "NoeArz", cbxNoeArz.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "NerkhArzBaRial", cbxNerkhArzBaRial.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "ArzeshArzi", cbxArzeshArzi.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "HagholAmalId", cbxHagholAmalId.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "OjratSakht", cbxOjratSakht.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "SoodForooshande", cbxSoodForooshande.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "HagholAmal", cbxHagholAmal.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "KindPay", cbxKindPay.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "SumPay", cbxSumPay.SelectedIndex.ToString());
            iniFile.IniWriteValue("ImportExcelInvoice", "DiffBuySellArz", cbxDiffBuySellArz.SelectedIndex.ToString());
        }
        /// <summary>
        /// Restores the saved indexes after a sheet loads. Missing keys fall back to "0", which is
        /// the placeholder for mapping combos and the first entry for kind and pattern. int.Parse
        /// throws on a non-integer value. If the file does not exist, the defaults set by
        /// SetComboBoxesDefaultSelection stay.
        /// </summary>
        void ReadTemplateExcel()
        {
            string iniFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.ini");
            if (System.IO.File.Exists(iniFilePath))
            {

                IniFile iniFile = new IniFile(iniFilePath);

                // Kind is restored before pattern. Setting the kind reloads the pattern list and
                // resets it to index 0, so the saved pattern index is applied to the list of the
                // restored kind.
                cbxKindInvoice.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "KindInvoice", "0"));
                cbxKindInvoice.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "KindInvoice", "0"));
                cbxOlgooInvoice.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "OlgooInvoice", "0"));
                // Each restore uses the index saved by WriteTemplateExcel. Because HidByOlgoo
                // already ran for the restored kind and pattern, CheckValues later validates only
                // the fields visible for them.
                cbxCodeCustomerInvoice.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "CodeCustomerInvoice", "0"));
                cbxCodeInvoice.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "CodeInvoice", "0"));
                cbxDateInvoice.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "DateInvoice", "0"));
                cbxCodeParvaneGomrokiInvoice.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "CodeParvaneGomrokiInvoice", "0"));
                cbxKootazhIdInvoice.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "KootazhIdInvoice", "0"));
                cbxKootazhDateInvoice.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "KootazhDateInvoice", "0"));
                cbxTax17Invoice.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "Tax17Invoice", "0"));
                cbxSabtGharardadId.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "SabtGharardadId", "0"));
                cbxShomareGhabzInvoice.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "ShomareGhabzInvoice", "0"));
                cbxKindParvazInvoice.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "KindParvazInvoice", "0"));
                cbxCodeKala.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "CodeKala", "0"));
                cbxTedad.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "Tedad", "0"));
                cbxMablagh.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "Mablagh", "0"));
                cbxMabTakhfif.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "MabTakhfif", "0"));
                cbxVaznKhales.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "VaznKhales", "0"));
                cbxNoeArz.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "NoeArz", "0"));
                cbxNerkhArzBaRial.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "NerkhArzBaRial", "0"));
                cbxArzeshArzi.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "ArzeshArzi", "0"));
                cbxHagholAmalId.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "HagholAmalId", "0"));
                cbxOjratSakht.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "OjratSakht", "0"));
                cbxSoodForooshande.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "SoodForooshande", "0"));
                cbxHagholAmal.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "HagholAmal", "0"));
                cbxKindPay.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "KindPay", "0"));
                cbxSumPay.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "SumPay", "0"));
                cbxDiffBuySellArz.SelectedIndex = int.Parse(iniFile.IniReadValue("ImportExcelInvoice", "DiffBuySellArz", "0"));


            }
        }
    }
}
