/*
 * Builds one invoice in a WPF window from combo boxes, text boxes and two grids, checks it, turns
 * it into TaxCollectData DTOs, and then either sends it through TaxApiService or only stores it
 * through UnitOfWork repositories. Rows live in InvoiceBody and InvoicePay, whose change handlers
 * renumber Radif and write totals into InvoiceHeader, the state every later step reads. OpenForm
 * must run first: it fills the lookups, clears the form and, for a nonzero IDInvoice, loads a
 * stored invoice. Send and Save run CheckInputs, then SendInvoice, which picks one Send method by
 * Kind and Olgoo; each ends in SaveToDatabaseInvoice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SymeNia.MainPages;
using System.Collections.ObjectModel;
using TaxCollectData.Library.Business;
using TaxCollectData.Library.Dto.Content;
using TaxCollectData.Library.Dto.Transfer;
using System.Windows.Documents;
using System.Windows.Navigation;
using SymeNia.Models;
using Telerik.Windows.Controls.GridView;
using SymeNia.ViewModels;
using System.Windows.Threading;
using static SymeNia.ViewModels.InvoiceViewModel;
using static SymeNia.ViewModels.CustomerViewModel;

namespace SymeNia.AddPages
{
    /// <summary>
    /// Interaction logic for AddInvoice.xaml
    /// </summary>
    public partial class AddInvoice : Window
    {
        //------------------------------------------------------
        public int IDInvoice = 0;
        /// <summary>
        /// LockItem is read once, in OpenForm, after a stored invoice has loaded; when true,
        /// LockItems disables the Send and Save buttons. It must be set before OpenForm is called,
        /// and it has no effect on a new invoice, because the IDInvoice 0 branch sets it back to
        /// false.
        /// </summary>
        public bool LockItem = false;
        /// <summary>
        /// fromExcel is read only in the new-invoice branch of OpenForm, where it collapses
        /// btnMinimize again; OpenForm has already collapsed that button before the branch, so the
        /// flag changes no visible state on its own.
        /// </summary>
        public bool fromExcel = false;
        /// <summary>
        /// Counter behind the Radif of InvoiceBody rows. Each added row takes ++_radif, and a
        /// removal renumbers the remaining rows from 1; for example, rows 1, 2, 3 with row 2
        /// removed become 1, 2, and the counter ends at 2. Clear raises Reset, which the handler
        /// does not renumber, so ClearForm sets this to 0 before clearing.
        /// </summary>
        int _radif = 0;
        /// <summary>
        /// Same counter for InvoicePay rows, kept separate so payment numbering starts at 1 no
        /// matter how many detail rows exist.
        /// </summary>
        int _radifpay = 0;
        /// <summary>
        /// Customer record loaded by cbxCustomerSelectionChange and set to null on each selection
        /// change. Its fields are copied into InvoiceHeader straight away, and the rest of the
        /// window reads InvoiceHeader rather than this field.
        /// </summary>
        CustomerModel _customer;
        /// <summary>
        /// True while btnMinimize_Click has shrunk the window to a 250 by 50 strip; each click
        /// reads it to choose a branch and then flips it.
        /// </summary>
        bool minimized = false;
        /// <summary>
        /// True on the Save path and false on the Send path; it is set at the top of btnSave_Click
        /// and btnSend_Click. When true, every Send method skips the tax API call, CheckInputs
        /// ignores a failed token request, and SaveToDatabaseInvoice stores status 3 instead of 0.
        /// </summary>
        public bool SaveInvoice = false;
        /// <summary>
        /// Turns off the confirmation dialog in btnSend_Click and btnSave_Click and every success
        /// dialog in the Send methods, so the public click handlers can run without prompts. Error
        /// and validation dialogs are still shown.
        /// </summary>
        public bool SendAllAuto = false;
        /// <summary>
        /// Cleared at the start of SendInvoice and set only as the last step of
        /// SaveToDatabaseInvoice. btnSend_Click and btnSave_Click read it to decide whether to
        /// reload the invoice page and close. Any validation failure, caught exception or unmatched
        /// Kind and Olgoo pair leaves it false and the window open.
        /// </summary>
        bool invoiceSaved = false;
        /// <summary>
        /// Detail rows shown in datagridInvoiceDetail once OpenForm binds it. Every Add, Remove or
        /// Clear recomputes the header totals through InvoiceBody_CollectionChanged, so rows have
        /// to go through this instance; assigning a new collection would leave the handler attached
        /// to the old one.
        /// </summary>
        public ObservableCollection<InvoiceDetailViewModel> InvoiceBody = new ObservableCollection<InvoiceDetailViewModel>();
        /// <summary>
        /// Payment rows shown in datagridInvoicePay. Their total is written only to lblSumPay, and
        /// that label text is what CheckInputs and the Send methods parse as the amount paid.
        /// </summary>
        public ObservableCollection<InvoicePayViewModel> InvoicePay = new ObservableCollection<InvoicePayViewModel>();
        /// <summary>
        /// Header state shared by every step. ClearForm writes the company codes and keys, customer
        /// selection writes the buyer fields, the body handler writes totals, and the Send methods
        /// write dates, settlement, TaxId and API references. SaveToDatabaseInvoice then copies it
        /// into the stored InvoiceModel.
        /// </summary>
        public InvoiceViewModel.ForInvoice InvoiceHeader = new InvoiceViewModel.ForInvoice();
        /// <summary>
        /// Rebuilt by whichever Send method runs, and passed as the Header of the single
        /// InvoiceDto.
        /// </summary>
        InvoiceHeaderDto headerDto = new InvoiceHeaderDto();
        /// <summary>
        /// The Send methods append to bodyDto and paymentDto with Add and pass both lists, as they
        /// stand, in the InvoiceDto they build.
        /// </summary>
        List<InvoiceBodyDto> bodyDto = new List<InvoiceBodyDto>();
        /// <summary>
        /// SendSaderat has no payment loop and SendKind3 has no body loop, so each passes the other
        /// list on without adding to it.
        /// </summary>
        List<PaymentDto> paymentDto = new List<PaymentDto>();
        /// <summary>
        /// Customer list filled by FillKharidarComboBox. It is handed to dsCustomer; it is not set
        /// here as the ItemsSource of cbxCustomerSelect.
        /// </summary>
        private ObservableCollection<CustomerViewModel.ForList> itemcbxCustomer = new ObservableCollection<CustomerViewModel.ForList>();
        /// <summary>
        /// Candidates for cbxMarja. cbxMarja_PreviewKeyUp replaces them with a fresh collection
        /// from the database on every key release.
        /// </summary>
        private ObservableCollection<InvoiceModel> itemcbxMarja = new ObservableCollection<InvoiceModel>();
        /// <summary>
        /// Raised by OpenForm only around the line that selects the stored Marja. This makes
        /// cbxMarja_SelectionChanged record the Marja without copying the referenced invoice's data
        /// and a new date over the invoice being opened.
        /// </summary>
        bool _firstOpenForMarja = false;
        //------------------------------------------------------
        public AddInvoice()
        {
            InitializeComponent();
            // txtDate_GotFocus and txtKootazhDate_GotFocus pass this Name to winDatePicker,
            // together with the name of the target control.
            Name = "winAddInvoice";
            // The handlers are attached before OpenForm binds and fills the collections, so every
            // row added by FillInvoiceAllInfo or by a dialog is numbered and counted in the
            // totals.
            InvoiceBody.CollectionChanged += InvoiceBody_CollectionChanged;
            InvoicePay.CollectionChanged += InvoicePay_CollectionChanged; ;
        }
        /// <summary>
        /// Keeps payment Radif values consecutive and refreshes lblSumPay after every change. Only
        /// Add and Remove affect numbering; Reset, raised by Clear, leaves _radifpay as it was,
        /// which is why ClearForm sets it to 0 first.
        /// </summary>
        private void InvoicePay_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            double sumMablagh;
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Only the newly added items are numbered, continuing from the counter. For
                // example, with two rows present a third gets Radif 3, and the existing rows keep
                // theirs.
                foreach (var item in e.NewItems)
                {
                    if (item is InvoicePayViewModel pay)
                        pay.Radif = ++_radifpay;
                }
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                // After a removal the whole list is renumbered from 1, because the removed row may
                // have been in the middle.
                _radifpay = 0;
                foreach (var item in InvoicePay)
                    item.Radif = ++_radifpay;
            }
            // The total is rebuilt from all rows each time, so an empty list gives 0. For example,
            // payments of 1200.5 and 300 give 1500.5.
            sumMablagh = 0;
            foreach (var item in InvoicePay)
            {
                sumMablagh += item.SumPay;
            }
            // The "#,##0.##" section groups thousands and keeps at most two decimals, while the
            // negative section "-#,##0" rounds to a whole number, so -12.7 shows as "-13".
            // double.Parse in CheckInputs and the Send methods reads this text back, so they work
            // with the rounded figure; 1000.456 becomes 1000.46.
            lblSumPay.Text = sumMablagh.ToString("#,##0.##;-#,##0");
        }

        /// <summary>
        /// Keeps detail Radif values consecutive in the same way as the payment handler. It then
        /// sums nine per-row amounts into InvoiceHeader and shows three of them in labels.
        /// </summary>
        private void InvoiceBody_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            double sumSumMabGhablTakhfif;
            double sumSumMabTakhfif;
            double sumSumMabBaadTakhfif;
            double sumMablagh;
            double sumMaliat;
            double sumSaierMaliat;
            double sumVaznKhales;
            double sumArzeshRiali;
            double sumArzeshArzi;

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Only the newly added items are numbered. Rows loaded by FillInvoiceAllInfo
                // therefore get fresh Radif values from the counter, and whatever Radif they
                // carried is replaced.
                foreach (var item in e.NewItems)
                {
                    if (item is InvoiceDetailViewModel detail)
                        detail.Radif = ++_radif;
                }
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                // After a removal the rows are renumbered from 1; removing the first of three rows
                // gives the remaining two Radif 1 and 2.
                _radif = 0;
                foreach (var item in InvoiceBody)
                    item.Radif = ++_radif;
            }
            sumSumMabGhablTakhfif = 0; ;
            sumSumMabTakhfif = 0;
            sumSumMabBaadTakhfif = 0;
            sumMablagh = 0;
            sumMaliat = 0;
            sumSaierMaliat = 0;
            sumVaznKhales = 0;
            sumArzeshRiali = 0;
            sumArzeshArzi = 0;
            // Every sum starts from 0 and is rebuilt from all rows, so a Remove or Clear leaves no
            // stale amount. With no rows, all nine header totals become 0.
            foreach (var item in InvoiceBody)
            {
                sumSumMabGhablTakhfif += item.MabGhablTakhfif;
                sumSumMabTakhfif += item.MabTakhfif;
                sumSumMabBaadTakhfif += item.MabBaadTakhfif;
                sumMaliat += item.MabMaliat;
                // SumSaierMaliat collects both MabSaierMaliat and MabSaierVojooh, so a row with 30
                // and 20 adds 50. The Send methods send this combined figure as Todam.
                sumSaierMaliat += item.MabSaierMaliat + item.MabSaierVojooh;
                sumMablagh += item.SumMablagh;
                sumVaznKhales += item.VaznKhales;
                sumArzeshRiali += item.ArzeshRiali;
                sumArzeshArzi += item.ArzeshArzi;
            }
            // Once a stored invoice's rows are added, these totals overwrite the Sum values
            // FillInvoiceAllInfo copied from it. They also feed the DTO totals and the settlement
            // figures in the Send methods.
            InvoiceHeader.SumMabGhablTakhfif = sumSumMabGhablTakhfif;
            InvoiceHeader.SumTakhfif = sumSumMabTakhfif;
            InvoiceHeader.SumMabBaadTakhfif = sumSumMabBaadTakhfif;
            InvoiceHeader.SumMaliat = sumMaliat;
            InvoiceHeader.SumSaierMaliat = sumSaierMaliat;
            InvoiceHeader.SumInvoice = sumMablagh;
            InvoiceHeader.SumVaznKhales = sumVaznKhales;
            InvoiceHeader.SumArzeshRiali = sumArzeshRiali;
            InvoiceHeader.SumArzeshArzi = sumArzeshArzi;
            // Only the discount, tax and invoice totals are displayed; the other six sums exist
            // only in InvoiceHeader.
            lblSumMabTakhfif.Text = sumSumMabTakhfif.ToString("#,##0.##;-#,##0");
            lblSumMabMaliat.Text = sumMaliat.ToString("#,##0.##;-#,##0");
            lblSumInvoice.Text = sumMablagh.ToString("#,##0.##;-#,##0");
        }
        //------------------------------------------------------
        public void OpenForm()
        {
            // The lookups are filled before ClearForm, which selects index 0 in cbxKindParvaz.
            // They are also filled before any SelectedValue or SelectedIndex below, which would
            // otherwise find no items.
            FillKharidarComboBox();

            FillMarja();
            FillKind();
            FillOlgoo();
            FillMozoo();
            FillParvaz();

            // Binding happens after the handlers are attached, so the grids show rows whose Radif
            // has already been assigned.
            datagridInvoiceDetail.ItemsSource = InvoiceBody;
            datagridInvoicePay.ItemsSource = InvoicePay;

            btnMinimize.Visibility = Visibility.Collapsed;
            // ClearForm also reloads the company codes and keys into InvoiceHeader. When no
            // company matches AppSetting.DbName it shows a notice and closes the window, and the
            // rest of OpenForm still runs, because Close does not stop execution.
            ClearForm();

            // IDInvoice 0 opens an empty invoice; any other value is treated as the ID of a stored
            // invoice.
            switch (IDInvoice)
            {
                case 0:
                    // Setting these indexes fires the SelectionChanged handlers when the selection
                    // changes. cbxKind reloads cbxOlgoo for the chosen kind, cbxOlgoo runs
                    // HidByOlgoo and ClearForm, and cbxMozoo enables the entry controls; in this
                    // window they are enabled only from cbxMozoo_SelectionChanged.
                    cbxKind.SelectedIndex = 0;
                    cbxOlgoo.SelectedIndex = 0;
                    cbxMozoo.SelectedIndex = 0;
                    LockItem = false;
                    if (fromExcel)
                    {
                        btnMinimize.Visibility = Visibility.Collapsed;
                    }
                    break;
                default:
                    btnMinimize.Visibility = Visibility.Collapsed;
                    InvoiceModel item = new InvoiceModel();
                    // The stored invoice is read in its own UnitOfWork, which is disposed before
                    // any control is touched.
                    using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                    {
                        item = db.InvoiceRepository.GetById(IDInvoice);
                    }
                    if (item != null)
                    {
                        // The stored Radif is kept in the header so the Send methods and
                        // SaveToDatabaseInvoice reuse it for the TaxId and the saved row instead
                        // of calling GetMaxRadif.
                        InvoiceHeader.Radif = item.Radif;
                        // Mozoo is selected first because its handler clears Marja and the whole
                        // form. Marja is then selected with _firstOpenForMarja raised, so its
                        // handler only clears the form and records the Marja. FillInvoiceAllInfo
                        // runs last, so none of these clears can undo what it loads.
                        cbxMozoo.SelectedValue = item.Mozoo;
                        _firstOpenForMarja = true;
                        cbxMarja.SelectedValue = item.Marja;
                        _firstOpenForMarja = false;

                        FillInvoiceAllInfo(item);
                        // Locking happens after loading, so the stored data is shown and only the
                        // Send and Save buttons are disabled.
                        if (LockItem == true)
                        {
                            LockItems();
                        }
                    }
                    else
                    {
                        // A missing invoice closes the window after the error dialog; by this
                        // point the lookups and ClearForm have already run.
                        new winMessageDialog(isConfirm: false, title: "خطا", message: "اطلاعات ورودی نامعتبر است", iconPath: "error").ShowDialog();
                        Close();
                    }
                    break;
            }
        }
        //------------------------------------------------------
        void LockItems()
        {
            //---------------------------------
            btnSend.IsEnabled = false;
            btnSave.IsEnabled = false;
            //---------------------------------
        }
        //------------------------------------------------------
        void HidByOlgoo()
        {
            // Without a Kind nothing can be decided, so the visibility of every field is left as
            // it is.
            if (cbxKind.SelectedValue == null)
                return;
            //-------------------------------------------------
            cbxKindParvaz.Visibility = Visibility.Visible;
            txtCodeParvaneGomroki.Visibility = Visibility.Visible;
            txtKootazhId.Visibility = Visibility.Visible;
            txtKootazhDate.Visibility = Visibility.Visible;
            txtTax17.Visibility = Visibility.Visible;
            txtShomareGhabz.Visibility = Visibility.Visible;
            btnAddPay.Visibility = Visibility.Visible;
            btnAddDetail.Visibility = Visibility.Visible;
            cbxOlgoo.Visibility = Visibility.Visible;
            cbxMozoo.Visibility = Visibility.Visible;
            cbxMarja.Visibility = Visibility.Visible;
            cbxCustomerSelect.Visibility = Visibility.Visible;
            txtDate.Visibility = Visibility.Visible;
            txtSabtGharardadId.Visibility = Visibility.Visible;
            //-------------------------------------------------
            if ((int)cbxKind.SelectedValue != 3)
            {
                // With no Olgoo selected the method returns right after the reset, leaving all
                // fields visible.
                if (cbxOlgoo.SelectedValue == null)
                    return;

                // cbxKindParvaz stays visible only for Kind 1 with Olgoo 6. Kind 1 with any other
                // Olgoo, and Kind 2 with any Olgoo, hide it.
                if (((int)cbxKind.SelectedValue == 1 && (int)cbxOlgoo.SelectedValue != 6) || (int)cbxKind.SelectedValue == 2)
                    cbxKindParvaz.Visibility = Visibility.Hidden;

                // Worked cases: for Kind 1 with Olgoo 1, 2 or 7, the inner test is true and its
                // negation false, and Olgoo is not 6, so the field stays visible. Kind 1 with
                // Olgoo 3, 4, 5 or 6, and Kind 2 with any Olgoo, hide it.
                if (!((int)cbxKind.SelectedValue != 2 && (int)cbxOlgoo.SelectedValue != 3 && (int)cbxOlgoo.SelectedValue != 4 && (int)cbxOlgoo.SelectedValue != 5)
                    || (int)cbxOlgoo.SelectedValue == 6)
                    txtCodeParvaneGomroki.Visibility = Visibility.Hidden;

                // The Kootazh fields show only for Olgoo 7.
                if ((int)cbxOlgoo.SelectedValue != 7)
                {
                    txtKootazhId.Visibility = Visibility.Hidden;
                    txtKootazhDate.Visibility = Visibility.Hidden;
                }

                // txtShomareGhabz shows only for Olgoo 5, the same value for which CheckKhadamati
                // requires it under Kind 1.
                if ((int)cbxOlgoo.SelectedValue != 5)
                {
                    txtShomareGhabz.Visibility = Visibility.Hidden;
                }

                // Olgoo 7 hides Tax17 and the add-payment button. SendSaderat, the Send method for
                // Kind 1 with Olgoo 7, converts no payment rows.
                if ((int)cbxOlgoo.SelectedValue == 7)
                {
                    txtTax17.Visibility = Visibility.Hidden;
                    btnAddPay.Visibility = Visibility.Hidden;
                }

                // Olgoo 5, 6 and 7 hide txtSabtGharardadId. It stays for Olgoo 1 to 4, and
                // CheckPeymankari requires it for Olgoo 4 under Kind 1.
                if ((int)cbxOlgoo.SelectedValue >= 5)
                {
                    txtSabtGharardadId.Visibility = Visibility.Hidden;
                }

                // Mozoo 1 hides the Marja combo. This matches cbxMozoo_SelectionChanged and the
                // CheckInputs rule that asks for a Marja only when Mozoo is not 1.
                if (cbxMozoo.SelectedValue != null && (int)cbxMozoo.SelectedValue == 1)
                {
                    cbxMarja.Visibility = Visibility.Hidden;
                }

            }
            else
            {
                // For Kind 3 this branch hides the detail button and the Olgoo, Mozoo, Marja,
                // customer and date fields. btnAddPay keeps the visibility set above and the grids
                // are not touched; CheckInputs requires at least one payment row for Kind 3
                // instead of detail rows.
                btnAddDetail.Visibility = Visibility.Hidden;
                cbxOlgoo.Visibility = Visibility.Hidden;
                cbxMozoo.Visibility = Visibility.Hidden;
                cbxMarja.Visibility = Visibility.Hidden;
                cbxCustomerSelect.Visibility = Visibility.Hidden;
                txtDate.Visibility = Visibility.Hidden;

                cbxKindParvaz.Visibility = Visibility.Hidden;

                txtCodeParvaneGomroki.Visibility = Visibility.Hidden;

                txtKootazhId.Visibility = Visibility.Hidden;
                txtKootazhDate.Visibility = Visibility.Hidden;

                txtTax17.Visibility = Visibility.Hidden;

                txtShomareGhabz.Visibility = Visibility.Hidden;
                txtSabtGharardadId.Visibility = Visibility.Hidden;

            }
        }
        //------------------------------------------------------
        void ClearForm()
        {
            // The counters are set to 0 before the collections are cleared, because Clear raises
            // Reset, which the change handlers do not renumber. Without this, the next added row
            // would continue the old numbering.
            _radif = 0;
            _radifpay = 0;
            cbxKindParvaz.SelectedIndex = 0;
            // Clearing the customer runs cbxCustomerSelectionChange, which only sets _customer to
            // null when nothing is selected. IDCustomer is therefore reset separately further
            // down.
            cbxCustomerSelect.SelectedValue = null;
            txtCode.Text = "";
            txtDate.Text = "";
            txtTax17.Text = "";
            txtCodeParvaneGomroki.Text = "";
            txtKootazhId.Text = "";
            txtKootazhDate.Text = "";
            txtShomareGhabz.Text = "";
            txtSabtGharardadId.Text = "";
            // Clearing both collections makes the change handlers recompute every total to 0 and
            // show 0 in the labels.
            InvoiceBody.Clear();
            InvoicePay.Clear();
            InvoiceHeader.IDCustomer = 0;
            // The company row comes from the "Maindb" database, looked up by AppSetting.DbName,
            // while the other lookups open AppSetting.DbName itself. Its codes and keys are copied
            // on every clear, so the header holds the company values whenever the form has been
            // cleared.
            using (UnitOfWork db = new UnitOfWork("Maindb"))
            {
                CompanyModel company = db.CompanyRepository.GetByDbName(AppSetting.DbName);
                if (company != null)
                {
                    InvoiceHeader.CodeEghtesadiCompany = company.CodeEghtesadi;
                    InvoiceHeader.CodeShobeCompany = company.CodeShobe;
                    InvoiceHeader.CodeGomrokEzharCompany = company.CodeGomrokEzhar;
                    InvoiceHeader.IdTaxCompany = company.IdTax;
                    InvoiceHeader.PvKeyCompany = company.PvKey;
                    InvoiceHeader.PubKeyCompany = company.PubKey;
                }
                else
                {
                    // Without a company the window closes after the notice. The caller's code
                    // after ClearForm still runs, because Close does not stop execution.
                    new winMessageDialog(isConfirm: false, title: "اطلاعیه", message: "لطفا شرکت را انتخاب نمایید", iconPath: "info").ShowDialog();
                    this.Close();
                }
            }
        }
        //--------------------------------------------------
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is held down, so dragging by the border
            // starts only on left-button presses.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();

            }
        }
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void cbxKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Olgoo list depends on the chosen Kind, so it is reloaded on each change.
            // SelectedValue is turned into text and parsed, which needs a selection.
            using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
            {
                var olgoo = db.OlgooInvoiceRepository.GetByKind(int.Parse(cbxKind.SelectedValue.ToString())).ToList();
                cbxOlgoo.DisplayMemberPath = "OlgooName";
                cbxOlgoo.SelectedValuePath = "Code";
                cbxOlgoo.ItemsSource = olgoo;
                // Selecting index 0 fires cbxOlgoo_SelectionChanged, which runs ClearForm, so
                // changing Kind discards entered rows and fields.
                cbxOlgoo.SelectedIndex = 0;
            }
            // HidByOlgoo runs only once the combo is initialised, so selection changes raised
            // while the XAML is still loading leave the other controls alone.
            if (cbxKind.IsInitialized == true)
            {
                HidByOlgoo();
            }
        }
        private void FillMozoo()
        {
            using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
            {
                // The handlers unbox SelectedValue with (int), so the ID column used as
                // SelectedValuePath must hold an int; a boxed long or short would throw
                // InvalidCastException.
                var mozoo = db.MozooInvoiceRepository.GetAll().ToList();
                cbxMozoo.DisplayMemberPath = "MozooName";
                cbxMozoo.SelectedValuePath = "ID";
                cbxMozoo.ItemsSource = mozoo;
            }
        }
        private void FillOlgoo()
        {
            using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
            {
                // The first Olgoo list is the one for Kind 1. cbxKind_SelectionChanged replaces it
                // as soon as a Kind is selected.
                var olgoo = db.OlgooInvoiceRepository.GetByKind(1).ToList();
                cbxOlgoo.DisplayMemberPath = "OlgooName";
                cbxOlgoo.SelectedValuePath = "Code";
                cbxOlgoo.ItemsSource = olgoo;
            }
        }
        private void FillParvaz()
        {
            using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
            {
                // Every Send method reads the Parvaz value with (int), which is why ClearForm
                // selects index 0 in this list before any send.
                var parvaz = db.KindParvazInvoiceRepository.GetAll().ToList();
                cbxKindParvaz.DisplayMemberPath = "ParvazName";
                cbxKindParvaz.SelectedValuePath = "ID";
                cbxKindParvaz.ItemsSource = parvaz;
            }
        }

        private void FillKind()
        {
            using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
            {
                var kind = db.KindInvoiceRepository.GetAll().ToList();
                // Kind items are loaded without selecting one. OpenForm selects index 0 for a new
                // invoice, and FillInvoiceAllInfo selects the stored Kind.
                cbxKind.ItemsSource = kind;
                cbxKind.DisplayMemberPath = "KindName";
                cbxKind.SelectedValuePath = "ID";
            }
        }
        private void FillKharidarComboBox()
        {
            using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
            {
                // The whole customer list is read in one call with the arguments shown and wrapped
                // in an ObservableCollection. The combo uses the Code column as its value, which
                // cbxCustomerSelectionChange parses as a long.
                IEnumerable<CustomerViewModel.ForList> item = db.CustomerRepository.GetAllForList(0, 1000000, 1);
                itemcbxCustomer = new ObservableCollection<CustomerViewModel.ForList>(item);
                cbxCustomerSelect.DisplayMemberPath = "CustomerName";
                cbxCustomerSelect.SelectedValuePath = "Code";
                dsCustomer.ItemsSource = itemcbxCustomer;
            }
        }
        private void FillMarja()
        {
            using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
            {
                // Every stored invoice is offered. TaxId is both shown and used as the value, so
                // selecting one gives the TaxId string that GetByTaxId looks up and that becomes
                // InvoiceHeader.Marja.
                IEnumerable<InvoiceModel> item = db.InvoiceRepository.GetAll();
                itemcbxMarja = new ObservableCollection<InvoiceModel>(item);
                cbxMarja.DisplayMemberPath = "TaxId";
                cbxMarja.SelectedValuePath = "TaxId";
                cbxMarja.ItemsSource = itemcbxMarja;
            }
        }
        //--------------------------------------------------
        private void btnAddDetail_Click(object sender, RoutedEventArgs e)
        {
            // Opens the detail dialog as a modal child for a new row (IDDetail 0), passing the
            // current Kind and Olgoo. Unboxing throws if either combo has no selection. This
            // method itself never adds to InvoiceBody.
            AddInvoiceDetail addDetail = new AddInvoiceDetail();
            addDetail.ShowInTaskbar = false;
            addDetail.Owner = this;
            addDetail.IDDetail = 0;
            addDetail.KindInvoice = (int)cbxKind.SelectedValue;
            addDetail.OlgooInvoice = (int)cbxOlgoo.SelectedValue;
            addDetail.OpenForm();
            addDetail.ShowDialog();
        }
        private void btnDeleteRow_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when no row is selected, and the cast lets null through, so the
            // null test below is what skips the dialog.
            var item = (InvoiceDetailViewModel)datagridInvoiceDetail.SelectedItem;
            if (item != null)
            {
                winMessageDialog wmd = new winMessageDialog(isConfirm: true, title: "هشدار",
                                              message: $"آیا از حذف  {item.KalaName}  اطمینان دارید ؟",
                                              iconPath: "warning");
                wmd.ShowDialog();
                if (wmd.DialogResult == true)
                {
                    // Removing runs InvoiceBody_CollectionChanged, which renumbers Radif and
                    // recomputes the totals. Refresh then redraws the rows whose Radif changed in
                    // place.
                    InvoiceBody.Remove(item);
                    datagridInvoiceDetail.Items.Refresh();
                }
            }
        }
        private void btnEditRow_Click(object sender, RoutedEventArgs e)
        {
            var item = (InvoiceDetailViewModel)datagridInvoiceDetail.SelectedItem;
            // IndexOf runs before the null test. For a null item it returns -1, which is never
            // used, because the branch is skipped.
            int selectIndex = InvoiceBody.IndexOf(item);
            if (item != null)
            {
                AddInvoiceDetail addDetail = new AddInvoiceDetail();
                addDetail.ShowInTaskbar = false;
                addDetail.Owner = this;
                // Here IDDetail carries the row's Radif (a new row uses 0), together with the
                // row's index and the row object itself.
                addDetail.IDDetail = item.Radif;
                addDetail.KindInvoice = (int)cbxKind.SelectedValue;
                addDetail.OlgooInvoice = (int)cbxOlgoo.SelectedValue;
                addDetail.IndexDetailForUpdate = selectIndex;
                addDetail.detailForUpdate = item;
                addDetail.OpenForm();
                addDetail.ShowDialog();
                // The refresh runs after the modal dialog closes, so values changed on the
                // existing row object are redrawn. The header totals are recomputed only on Add,
                // Remove or Clear, not when an existing row object changes.
                datagridInvoiceDetail.Items.Refresh();
            }
        }
        private void cbxOlgoo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing Olgoo, including the change cbxKind_SelectionChanged makes, reapplies the
            // visibility rules and then clears the form, discarding rows and typed fields.
            if (cbxOlgoo.IsInitialized == true)
            {
                HidByOlgoo();
                ClearForm();
            }
        }
        private void cbxMozoo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard skips changes made during initialisation and a null selection. The first
            // real Mozoo selection is what enables the entry controls.
            if (cbxMozoo.IsInitialized == true && cbxMozoo.SelectedValue != null)
            {
                cbxKind.IsEnabled = true;
                cbxOlgoo.IsEnabled = true;
                cbxCustomerSelect.IsEnabled = true;
                btnAddDetail.IsEnabled = true;
                btnAddPay.IsEnabled = true;
                datagridInvoiceDetail.IsEnabled = true;
                datagridInvoicePay.IsEnabled = true;
                // With AppSetting.IsStore the Olgoo combo stays disabled, keeping whatever Olgoo
                // cbxKind_SelectionChanged picked, which is index 0 of the list.
                if (AppSetting.IsStore)
                {
                    cbxOlgoo.IsEnabled = false;
                }
                lblAlertBeckSell.Visibility = Visibility.Hidden;
                // Changing Mozoo drops any reference invoice: the combo selection, its typed text
                // and the header Marja are all reset, and the Marja handler ignores the null
                // selection.
                cbxMarja.SelectedValue = null;
                cbxMarja.Text = null;
                InvoiceHeader.Marja = null;


                // Mozoo 1 hides the Marja combo. Any other Mozoo shows it, and CheckInputs then
                // requires a Marja.
                if ((int)cbxMozoo.SelectedValue == 1)//عادی
                {
                    cbxMarja.Visibility = Visibility.Hidden;
                    cbxMarja.Text = null;
                }
                else
                {
                    cbxMarja.Visibility = Visibility.Visible;
                }


                // Mozoo 4 also shows lblAlertBeckSell; it was hidden at the top of this branch for
                // every other value.
                if ((int)cbxMozoo.SelectedValue == 4)
                {
                    lblAlertBeckSell.Visibility = Visibility.Visible;
                }
                // The form is cleared last, so every Mozoo change also discards rows and typed
                // fields.
                ClearForm();
            }
        }
        private void btnAddPay_Click(object sender, RoutedEventArgs e)
        {
            AddInvoicePay addPay = new AddInvoicePay();
            addPay.ShowInTaskbar = false;
            addPay.Owner = this;
            addPay.IDPay = 0;
            // The payment dialog receives only the Kind; Olgoo is not passed to it.
            addPay.KindInvoice = (int)cbxKind.SelectedValue;
            addPay.OpenForm();
            addPay.ShowDialog();

        }
        private void btnEditPayRow_Click(object sender, RoutedEventArgs e)
        {
            var item = (InvoicePayViewModel)datagridInvoicePay.SelectedItem;
            int selectIndex = InvoicePay.IndexOf(item);
            if (item != null)
            {
                AddInvoicePay addPay = new AddInvoicePay();
                addPay.ShowInTaskbar = false;
                addPay.Owner = this;
                // IDPay carries the row's Radif (a new payment uses 0), together with the row's
                // index and the row object.
                addPay.IDPay = item.Radif;
                addPay.KindInvoice = (int)cbxKind.SelectedValue;
                addPay.IndexPayForUpdate = selectIndex;
                addPay.payForUpdate = item;
                addPay.OpenForm();
                addPay.ShowDialog();
                // lblSumPay is recomputed only on Add, Remove or Clear of InvoicePay, so a change
                // made to an existing payment row object does not update the paid total shown.
                datagridInvoiceDetail.Items.Refresh();
            }
        }
        private void btnDeletePayRow_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as btnDeleteRow_Click: a null selection skips the dialog, and Remove
            // renumbers the payments and refreshes lblSumPay through InvoicePay_CollectionChanged.
            var item = (InvoicePayViewModel)datagridInvoicePay.SelectedItem;
            if (item != null)
            {
                winMessageDialog wmd = new winMessageDialog(isConfirm: true, title: "هشدار",
                                              message: $"آیا از حذف  {item.KindPardakhtName}  اطمینان دارید ؟",
                                              iconPath: "warning");
                wmd.ShowDialog();
                if (wmd.DialogResult == true)
                {
                    InvoicePay.Remove(item);
                    datagridInvoicePay.Items.Refresh();
                }
            }
        }
        private void cbxCustomerSelect_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            // The Telerik event is forwarded to the public method, so the header update is the
            // same whether the method is called from here or directly.
            cbxCustomerSelectionChange();
        }
        public void cbxCustomerSelectionChange()
        {
            // _customer is cleared first, so a null selection leaves no earlier customer record
            // behind. The buyer fields in InvoiceHeader keep their old values until another
            // customer is chosen, which is why ClearForm sets IDCustomer to 0 itself.
            _customer = null;
            if (cbxCustomerSelect.SelectedValue != null)
            {
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    // The selected Code is read as text and parsed as a long. The full record is
                    // then read by that code, and its buyer fields are copied into InvoiceHeader
                    // for validation and for the header DTOs.
                    var code = long.Parse(cbxCustomerSelect.SelectedValue.ToString());
                    _customer = db.CustomerRepository.GetByCode(code);
                    InvoiceHeader.IDCustomer = _customer.Code;
                    InvoiceHeader.KindCustomer = _customer.Kind;
                    InvoiceHeader.NationalCodeCustomer = _customer.NationalCode;
                    InvoiceHeader.CodeEghtesadiCustomer = _customer.CodeEghtesadi;
                    InvoiceHeader.CodePostiCustomer = _customer.CodePosti;
                    InvoiceHeader.CodeShobeCustomer = _customer.CodeShobe;
                    InvoiceHeader.PassportIdCustomer = _customer.PassportId;
                }
            }
        }
        public void cbxCustomerChangeValu(long code)
        {
            // A code of 0 clears the selection. Any other code is boxed as a long and set as the
            // value, which runs the selection handler when it changes the selection and fills the
            // buyer fields.
            cbxCustomerSelect.SelectedValue = code == 0 ? null : (object)code;
        }
        private void txtDate_GotFocus(object sender, RoutedEventArgs e)
        {
            // The box text is parsed back to a DateTime, so the picker opens on the current value.
            // The window Name and the target control name are passed along with it.
            var date = Utilities.ConvertToMiladiWithTimeText(txtDate.Text);
            var itemDate = new winDatePicker(Name, "txtDate", date);
            itemDate.Owner = this;
            itemDate.ShowDialog();
        }
        private void txtDate_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking a box that already has focus raises no GotFocus, so the mouse handler also
            // opens the picker on every click.
            txtDate_GotFocus(sender, e);
        }
        private void txtKootazhDate_GotFocus(object sender, RoutedEventArgs e)
        {
            // Same as the issue-date picker, but for txtKootazhDate, which SendSaderat turns into
            // the Cdcd day count.
            var date = Utilities.ConvertToMiladiWithTimeText(txtKootazhDate.Text);
            var itemDate = new winDatePicker(Name, "txtKootazhDate", date);
            itemDate.Owner = this;
            itemDate.ShowDialog();
        }
        private void txtKootazhDate_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            txtKootazhDate_GotFocus(sender, e);
        }
        private void cbxMarja_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The drop-down opens on every key release. Nonempty text is used as a filter and
            // empty text reloads the full list, so each key press costs one database query.
            cbxMarja.IsDropDownOpen = true;
            if (cbxMarja.Text != "")
            {
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    var _item = db.InvoiceRepository.GetByFilterForMarja(cbxMarja.Text);
                    itemcbxMarja = new ObservableCollection<InvoiceModel>(_item);
                    cbxMarja.ItemsSource = itemcbxMarja;
                }
            }
            else
            {
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    var _item = db.InvoiceRepository.GetAll();
                    itemcbxMarja = new ObservableCollection<InvoiceModel>(_item);
                    cbxMarja.ItemsSource = itemcbxMarja;
                }
            }
        }

        private void cbxMarja_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, such as the one cbxMozoo_SelectionChanged sets, does nothing here.
            if (cbxMarja.SelectedValue != null)
            {
                InvoiceModel item = new InvoiceModel();
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    // The referenced invoice is read by the selected TaxId. The form is then
                    // cleared so its rows are not appended to rows already entered, and only then
                    // is the TaxId recorded as InvoiceHeader.Marja, which ClearForm does not
                    // touch.
                    item = db.InvoiceRepository.GetByTaxId(cbxMarja.SelectedValue.ToString());

                    ClearForm();
                    InvoiceHeader.Marja = cbxMarja.SelectedValue.ToString();
                }
                // While OpenForm is selecting the stored Marja, the flag skips this copy. Only a
                // user selection copies the referenced invoice's Kind, Olgoo, customer, fields and
                // rows.
                if (item != null && _firstOpenForMarja == false)
                {
                    FillInvoiceAllInfo(item);
                    // The issue date is replaced by the current moment in the Persian calendar,
                    // written as a four-digit year followed by a two-digit month and day and a
                    // 24-hour time. For example, month 7, day 5 at 9:03:07 ends in "/07/05
                    // 09:03:07".
                    DateTime dt = DateTime.Now;
                    PersianCalendar pc = new PersianCalendar();
                    int YY = pc.GetYear(dt);
                    int MM = pc.GetMonth(dt);
                    int DD = pc.GetDayOfMonth(dt);
                    txtDate.Text = YY.ToString("0000") + "/" + MM.ToString("00") + "/" + DD.ToString("00") + " " + dt.Hour.ToString("00") + ":" + dt.Minute.ToString("00") + ":" + dt.Second.ToString("00");
                }

            }
        }

        //--------------------------------------------------

        private void FillInvoiceAllInfo(InvoiceModel invoiceInfo)
        {
            // Kind and Olgoo are set first because their selection handlers can run ClearForm,
            // which empties the customer, the text boxes and the rows. Everything else is filled
            // after them so it survives.
            cbxKind.SelectedValue = invoiceInfo.Kind;
            cbxOlgoo.SelectedValue = invoiceInfo.Olgoo;
            // Setting the customer runs cbxCustomerSelectionChange, which fills the buyer fields
            // of InvoiceHeader from the customer table.
            cbxCustomerSelect.SelectedValue = invoiceInfo.CustomerCode;
            txtCode.Text = invoiceInfo.Code.ToString();
            txtDate.Text = invoiceInfo.DateSodoorInvoice;
            txtSabtGharardadId.Text = invoiceInfo.SabtGharardadId;

            txtTax17.Text = invoiceInfo.Tax17.ToString();
            txtCodeParvaneGomroki.Text = invoiceInfo.CodeParvaneGomroki;
            txtKootazhId.Text = invoiceInfo.KootazhId;
            txtKootazhDate.Text = invoiceInfo.KootazhDate;
            txtShomareGhabz.Text = invoiceInfo.ShomareGhabz;
            cbxKindParvaz.SelectedValue = invoiceInfo.KindParvaz;


            //header
            InvoiceHeader.IDCustomer = invoiceInfo.CustomerCode;

            InvoiceHeader.Code = invoiceInfo.Code;
            InvoiceHeader.DateSodoorInvoice = invoiceInfo.DateSodoorInvoice;
            InvoiceHeader.DateSodoorInvoiceMiladi = invoiceInfo.DateSodoorInvoiceMiladi;
            InvoiceHeader.DateIjadInvoice = invoiceInfo.DateIjadInvoice;
            InvoiceHeader.DateIjadInvoiceMiladi = invoiceInfo.DateIjadInvoiceMiladi;
            InvoiceHeader.Kind = invoiceInfo.Kind;
            InvoiceHeader.Olgoo = invoiceInfo.Olgoo;
            InvoiceHeader.Tasvie = invoiceInfo.Tasvie;
            InvoiceHeader.KindParvaz = invoiceInfo.KindParvaz;
            InvoiceHeader.Tax17 = invoiceInfo.Tax17;
            InvoiceHeader.CodeParvaneGomroki = invoiceInfo.CodeParvaneGomroki;
            InvoiceHeader.ShomareGhabz = invoiceInfo.ShomareGhabz;
            // The Sum values copied here are replaced by the body handler's totals as soon as the
            // rows below are added. SumNaghd, SumNesie and SumMaliatAzPardakht are not recomputed
            // by that handler and keep the stored values.
            InvoiceHeader.SumMabGhablTakhfif = invoiceInfo.SumMabGhablTakhfif;
            InvoiceHeader.SumTakhfif = invoiceInfo.SumTakhfif;
            InvoiceHeader.SumMabBaadTakhfif = invoiceInfo.SumMabBaadTakhfif;
            InvoiceHeader.SumMaliat = invoiceInfo.SumMaliat;
            InvoiceHeader.SumSaierMaliat = invoiceInfo.SumSaierMaliat;
            InvoiceHeader.SumInvoice = invoiceInfo.SumInvoice;
            InvoiceHeader.SumNaghd = invoiceInfo.SumNaghd;
            InvoiceHeader.SumNesie = invoiceInfo.SumNesie;
            InvoiceHeader.SumMaliatAzPardakht = invoiceInfo.SumMaliatAzPardakht;
            InvoiceHeader.KootazhId = invoiceInfo.KootazhId;
            InvoiceHeader.KootazhDate = invoiceInfo.KootazhDate;
            InvoiceHeader.SumVaznKhales = invoiceInfo.SumVaznKhales;
            InvoiceHeader.SumArzeshArzi = invoiceInfo.SumArzeshArzi;
            InvoiceHeader.SumArzeshRiali = invoiceInfo.SumArzeshRiali;
            // Status copied here is not read by SaveToDatabaseInvoice, which sets the stored
            // status from SaveInvoice.
            InvoiceHeader.Status = invoiceInfo.Status;
            InvoiceHeader.TaxId = invoiceInfo.TaxId;
            InvoiceHeader.RefrenceId = invoiceInfo.RefrenceId;
            InvoiceHeader.UId = invoiceInfo.UId;

            using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
            {
                // Rows are added one by one through the bound collections, so the change handlers
                // assign new Radif values and recompute the totals and lblSumPay.
                foreach (var item in db.InvoiceDetailRepository.GetByIDInvoice(invoiceInfo.ID))
                {
                    InvoiceBody.Add(item);
                }
                foreach (var _item in db.InvoicePayRepository.GetByIDInvoice(invoiceInfo.ID))
                {
                    InvoicePay.Add(_item);
                }
            }
        }
        //--------------------------------------------------
        public void btnSend_Click(object sender, RoutedEventArgs e)
        {
            // SaveInvoice is set before anything else because CheckInputs, the Send methods and
            // SaveToDatabaseInvoice all read it.
            SaveInvoice = false;
            var confirmed = true;
            // With SendAllAuto the confirmation is skipped and treated as accepted.
            if (!SendAllAuto)
            {
                winMessageDialog wmd = new winMessageDialog(isConfirm: true, title: "هشدار",
                                        message: $"آیا از ارسال صورت حساب به سامانه مودیان اطمینان دارید؟",
                                        iconPath: "warning");
                wmd.ShowDialog();
                // A dialog closed without a choice leaves DialogResult null, which this comparison
                // treats as a refusal.
                confirmed = wmd.DialogResult == true;
            }
            if (confirmed == false)
                return;
            // Validation runs before the connection setting is checked, so a send while
            // disconnected still shows validation messages first.
            if (!CheckInputs())
                return;
            if (AppSetting.ConnectToTax)
            {
                // SendInvoice reports its own errors; the outcome is read afterwards from
                // invoiceSaved.
                SendInvoice();
                // In Demo mode, each send of a new invoice (IDInvoice 0) raises a counter in the
                // current user's registry, whether or not the send succeeded.
                if (AppSetting.Demo)
                {
                    if (IDInvoice == 0)
                    {
                        try
                        {
                            string path = @"Software\WinAppRegCount";
                            string valueName = "Counter";

                            int valueDefult = 1;

                            // Registry.GetValue returns the default 1 when the key exists but the
                            // value does not, and null when the key itself is missing, in which
                            // case nothing is written. A stored 4 becomes 5. A failing read, cast
                            // or write is swallowed by the empty catch.
                            object x = Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\" + path, valueName, valueDefult);

                            if (x != null)
                            {
                                var intX = (int)x + 1;
                                Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\" + path, valueName, intX);
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                // Only a completed database save reloads the page and closes the window; after any
                // error the window stays open with its data.
                if (!invoiceSaved)
                    return;
                // Navigating to null and then to a new usercontrolInvoice makes the main frame
                // show a newly built invoice list rather than the old instance.
                MainWindow mainwindow = (MainWindow)System.Windows.Application.Current.MainWindow;
                mainwindow.frmMain.NavigationService.Navigate(null);
                mainwindow.frmMain.NavigationService.Navigate(new SymeNia.MainPages.usercontrolInvoice());
                Close();
            }
            else
                new winMessageDialog(isConfirm: false, title: "خطا", message: "اتصال به سامانه برقرار نمی باشد." + Environment.NewLine + "لطفا اتصال را بررسی نمایید", iconPath: "error").ShowDialog();
        }
        public void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Save sets SaveInvoice to true, so the same Send methods skip the tax API and
            // SaveToDatabaseInvoice marks the row with status 3.
            SaveInvoice = true;
            var confirmed = true;
            if (!SendAllAuto)
            {
                winMessageDialog wmd = new winMessageDialog(isConfirm: true, title: "هشدار",
                                        message: $"آیا از ذخیره صورت حساب در نرم افزار اطمینان دارید؟",
                                        iconPath: "warning");
                wmd.ShowDialog();
                confirmed = (bool)wmd.DialogResult;
            }
            if (confirmed == false)
                return;
            if (!CheckInputs())
                return;
            // Unlike btnSend_Click there is no AppSetting.ConnectToTax test, so a local save goes
            // ahead while disconnected, although CheckInputs still requests a token.
            SendInvoice();
            // The Demo counter is raised on a local save of a new invoice in the same way as on a
            // send.
            if (AppSetting.Demo)
            {
                if (IDInvoice == 0)
                {
                    try
                    {
                        string path = @"Software\WinAppRegCount";
                        string valueName = "Counter";

                        int valueDefult = 1;

                        object x = Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\" + path, valueName, valueDefult);

                        if (x != null)
                        {
                            var intX = (int)x + 1;
                            Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\" + path, valueName, intX);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
            // As in btnSend_Click, only a completed save reloads the page and closes the window.
            if (!invoiceSaved)
                return;
            MainWindow mainwindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            mainwindow.frmMain.NavigationService.Navigate(null);
            mainwindow.frmMain.NavigationService.Navigate(new SymeNia.MainPages.usercontrolInvoice());
            Close();
        }
        //-----------------------------------
        public bool CheckInputs()
        {
            // All checks run inside one try, so an exception, such as unboxing a null
            // SelectedValue from an empty combo, becomes an error dialog and a false result.
            // Checks run in order and stop at the first failure.
            try
            {
                // CodeEghtesadiCompany comes from the company row that ClearForm copied; both null
                // and empty fail.
                if (InvoiceHeader.CodeEghtesadiCompany == "" || InvoiceHeader.CodeEghtesadiCompany == null)
                {
                    new winMessageDialog(isConfirm: false, title: "اطلاعات", message: "لطفا شماره اقتصادی فروشنده را از قسمت تعریف شرکت وارد نمایید", iconPath: "info").ShowDialog();
                    return false;
                }
                // Both the header customer code and the combo selection are required, because the
                // header keeps its old buyer values when the combo is cleared.
                if (InvoiceHeader.IDCustomer < 1 || cbxCustomerSelect.SelectedValue == null)
                {
                    new winMessageDialog(isConfirm: false, title: "اطلاعات", message: "لطفا طرف حساب را انتخاب وارد نمایید", iconPath: "info").ShowDialog();
                    return false;
                }

                // Kind 3 skips the date, Marja, detail-row and payment-total checks; it is checked
                // for payment rows further down instead.
                if ((int)cbxKind.SelectedValue != 3)
                {
                    if (txtDate.Text == "" && (int)cbxKind.SelectedValue != 3)
                    {
                        new winMessageDialog(isConfirm: false, title: "اطلاعات", message: "لطفا مقدار تاریخ صدور صورتحساب را وارد نمایید", iconPath: "info").ShowDialog();
                        return false;
                    }
                    // A Marja is needed whenever Mozoo is not 1. It can be selected from the list
                    // or typed, and the typed text is what the Send methods fall back to.
                    if ((int)cbxMozoo.SelectedValue != 1 && cbxMarja.SelectedValue == null && string.IsNullOrEmpty(cbxMarja.Text))
                    {
                        new winMessageDialog(isConfirm: false, title: "اطلاعات", message: "لطفا صورت حساب مرجع را انتخاب نمایید", iconPath: "info").ShowDialog();
                        return false;
                    }
                    // Kinds other than 3 need at least one detail row.
                    if (InvoiceBody.Count == 0)
                    {
                        new winMessageDialog(isConfirm: false, title: "اخطار", message: "لطفا حداقل یک ردیف کالا/خدمت وارد نمایید", iconPath: "warning").ShowDialog();
                        return false;
                    }
                    // The paid total is parsed from lblSumPay, so it is the rounded label value.
                    // For example, payments of 1200 against an invoice total of 1100 fail here,
                    // while 1100 passes and later counts as fully settled.
                    if (double.Parse(lblSumPay.Text) > InvoiceHeader.SumInvoice)
                    {
                        new winMessageDialog(isConfirm: false, title: "اخطار", message: "مبلغ دریافتی نباید بیشتر از مبلغ فاکتور باشد", iconPath: "warning").ShowDialog();
                        return false;
                    }
                }
                // Kind 3 needs at least one payment row instead.
                if ((int)cbxKind.SelectedValue == 3 && InvoicePay.Count == 0)
                {
                    new winMessageDialog(isConfirm: false, title: "اخطار", message: "لطفا حداقل بک ردیف پرداخت را وارد نمایید", iconPath: "warning").ShowDialog();
                    return false;
                }

                // RequestTheToken is the left operand, so it runs on every check, local saves
                // included. Only a failure while sending stops validation.
                if (!AppSetting.RequestTheToken() && !SaveInvoice)
                {
                    new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در دریافت توکن از سامانه" + Environment.NewLine + "لطفا بعدا تلاش نمایید", iconPath: "error").ShowDialog();
                    return false;
                }
                // The Olgoo-specific checks mirror the dispatch in SendInvoice. A Kind and Olgoo
                // pair with no case here, such as any Kind 3 invoice, passes with no extra check.
                switch ((int)cbxKind.SelectedValue)
                {
                    case 1://فروش
                        switch ((int)cbxOlgoo.SelectedValue)
                        {
                            case 1://فروش

                                if (!CheckForush())
                                    return false;
                                break;
                            case 2://فروش ارزی
                                if (!CheckForushArzi())
                                    return false;
                                break;
                            case 3://تالار
                                if (!CheckTala())
                                    return false;
                                break;
                            case 4://پیمانکاری
                                if (!CheckPeymankari())
                                    return false;
                                break;
                            case 5://خدماتی
                                if (!CheckKhadamati())
                                    return false;
                                break;
                            case 6://هواپیمایی
                                if (!CheckHavapeyma())
                                    return false;
                                break;
                            case 7://صادرات
                                if (!CheckSaderat())
                                    return false;
                                break;
                        }
                        break;
                    case 2://خرید
                        switch ((int)cbxOlgoo.SelectedValue)
                        {
                            case 1://خرید

                                if (!CheckForushKind2())
                                    return false;
                                break;
                            case 3://تالار
                                if (!CheckTala2())
                                    return false;
                                break;
                        }
                        break;
                }

                return true;
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطای  بررسی اطلاعات ورودی" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return false;
            }
        }
        private bool CheckForush()
        {
            // Accepts every invoice; it is the Olgoo 1 target of the Kind 1 dispatch.
            return true;
        }
        private bool CheckForushArzi()
        {
            // Olgoo 2 under Kind 1 needs NationalCodeCustomer, copied from the customer record, to
            // be neither null nor empty.
            if (InvoiceHeader.NationalCodeCustomer == "" || InvoiceHeader.NationalCodeCustomer == null)
            {
                new winMessageDialog(isConfirm: false, title: "اطلاعات", message: "لطفا شناسه ملی/شماره ملی/شناسه مشارکت مدنی/کد فراگیر اتباع غیر ابرانی از قسمت تعریف طرف حساب وارد نمایید", iconPath: "info").ShowDialog();
                return false;
            }
            return true;
        }
        private bool CheckTala()
        {
            // Accepts every invoice; it is the Olgoo 3 target under Kind 1.
            return true;
        }
        private bool CheckPeymankari()
        {
            // Olgoo 4 under Kind 1 needs txtSabtGharardadId filled in; HidByOlgoo keeps that field
            // visible for Olgoo 4.
            if (txtSabtGharardadId.Text == "")
            {
                new winMessageDialog(isConfirm: false, title: "اطلاعات", message: "لطفا شناسه یکتا ثبت قرارداد فروشنده را وارد نمایید", iconPath: "info").ShowDialog();
                return false;
            }
            return true;
        }
        private bool CheckKhadamati()
        {
            // Olgoo 5 under Kind 1 needs txtShomareGhabz filled in, and Olgoo 5 is the only value
            // for which HidByOlgoo shows it.
            if (txtShomareGhabz.Text == "")
            {
                new winMessageDialog(isConfirm: false, title: "اطلاعات", message: "لطفا کد اشتراک قبض بهره بردار را وارد نمایید", iconPath: "info").ShowDialog();
                return false;
            }
            return true;
        }
        private bool CheckHavapeyma()
        {
            // Olgoo 6 under Kind 1 applies the same NationalCodeCustomer rule as CheckForushArzi.
            if (InvoiceHeader.NationalCodeCustomer == "" || InvoiceHeader.NationalCodeCustomer == null)
            {
                new winMessageDialog(isConfirm: false, title: "اطلاعات", message: "لطفا شناسه ملی/شماره ملی/شناسه مشارکت مدنی/کد فراگیر اتباع غیر ابرانی از قسمت تعریف طرف حساب وارد نمایید", iconPath: "info").ShowDialog();
                return false;
            }
            return true;
        }
        private bool CheckSaderat()
        {

            // Accepts every invoice; it is the Olgoo 7 target under Kind 1.
            return true;
        }
        private bool CheckTala2()
        {

            // Accepts every invoice; it is the Olgoo 3 target under Kind 2.
            return true;
        }
        private bool CheckForushKind2()
        {

            // Accepts every invoice; it is the Olgoo 1 target under Kind 2.
            return true;
        }

        //------------------------------------------------------
        //--------------------------------------
        public void SendInvoice()
        {
            // invoiceSaved is cleared first so btnSend_Click and btnSave_Click see only the result
            // of this run.
            invoiceSaved = false;
            // Each Kind and Olgoo pair maps to one Send method. A pair with no case, such as Kind
            // 2 with Olgoo 2, runs nothing and leaves invoiceSaved false, so the window stays open
            // without a message.
            switch ((int)cbxKind.SelectedValue)
            {
                case 1://فروش
                    switch ((int)cbxOlgoo.SelectedValue)
                    {
                        case 1://فروش

                            SendForush();
                            break;
                        case 2://فروش ارزی
                            SendForushArzi();
                            break;
                        case 3://تالار
                            SendTala();
                            break;
                        case 4://پیمانکاری
                            SendPeymankari();
                            break;
                        case 5://خدماتی
                            SendKhadamati();
                            break;
                        case 6://هواپیمایی
                            SendHavapeyma();
                            break;
                        case 7://صادرات
                            SendSaderat();
                            break;
                    }
                    break;
                case 2://خرید
                    switch ((int)cbxOlgoo.SelectedValue)
                    {
                        case 1://خرید

                            SendForushKind2();
                            break;
                        case 3://تالار
                            SendTala2();
                            break;
                    }
                    break;
                case 3://تسویه
                    SendKind3();
                    break;
            }
        }
        //----------------------
        private void SendForush()
        {
            //----------------
            try
            {
                // A new invoice takes its sequence value from GetMaxRadif, and an opened one
                // reuses the stored Radif, so sending again passes the same value to
                // GenerateTaxId. SaveToDatabaseInvoice makes the same choice for the stored row.
                long maxRadifInvoice = 0;
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    if (IDInvoice == 0)
                        maxRadifInvoice = db.InvoiceRepository.GetMaxRadif();
                    else
                        maxRadifInvoice = InvoiceHeader.Radif;
                }
                // Header fields are read again from the controls at send time. Each (int) unboxing
                // needs a selection; cbxKindParvaz has one because ClearForm selects index 0.
                InvoiceHeader.Code = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text));
                InvoiceHeader.Kind = (int)cbxKind.SelectedValue;
                InvoiceHeader.Olgoo = (int)cbxOlgoo.SelectedValue;
                InvoiceHeader.Mozoo = (int)cbxMozoo.SelectedValue;
                InvoiceHeader.KindParvaz = (int)cbxKindParvaz.SelectedValue;
                InvoiceHeader.Tax17 = double.Parse(Utilities.ZeroIfEmpty(txtTax17.Text));
                InvoiceHeader.SabtGharardadId = txtSabtGharardadId.Text;
                // When Mozoo is above 1 and nothing is selected in the Marja combo, the typed text
                // becomes the Marja. A selected Marja was already stored by
                // cbxMarja_SelectionChanged.
                if ((int)cbxMozoo.SelectedValue > 1 && cbxMarja.SelectedValue == null && cbxMarja.Text != null)
                    InvoiceHeader.Marja = cbxMarja.Text;

                // The issue-date text is converted to a DateTime and then to Unix milliseconds.
                // The original text and a formatted copy are stored, and the creation date is
                // taken from the current clock.
                DateTime dt = Utilities.ConvertToMiladiWithTimeText(txtDate.Text);
                var unixTimestampMilisec = new DateTimeOffset(dt).ToUnixTimeMilliseconds();
                InvoiceHeader.DateSodoorInvoice = txtDate.Text;
                InvoiceHeader.DateSodoorInvoiceMiladi = dt.ToString("yyyy/MM/dd HH:mm:ss");
                InvoiceHeader.DateIjadInvoice = Utilities.ConvertToShamsiText(DateTime.Now);
                InvoiceHeader.DateIjadInvoiceMiladi = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                // The current moment in Unix milliseconds is sent as Indati2m.
                var unixTimestampMilisec2 = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();

                // Converting the milliseconds back with LocalDateTime gives the same local time as
                // dt, as a value whose year can be tested.
                var dateTime = DateTimeOffset.FromUnixTimeMilliseconds(unixTimestampMilisec).LocalDateTime;
                string iYear;
                // A year whose text starts with 1, that is 1000 to 1999, is passed through
                // ConvertToMiladi, and the stored Miladi text is rebuilt from dt the same way. A
                // year starting with 2 passes unchanged.
                iYear = dateTime.Year.ToString().Substring(0, 1);
                if (iYear == "1")
                {
                    dateTime = Utilities.ConvertToMiladi(dateTime);
                    InvoiceHeader.DateSodoorInvoiceMiladi = Utilities.ConvertToMiladi(dt).ToString("yyyy/MM/dd HH:mm:ss");
                }
                // Indatim is computed from the corrected value, so the header date and the TaxId
                // use the same moment.
                var unixTimestampMilisec3 = new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
                // The TaxId is built from the company IdTax, the sequence value chosen above and
                // the corrected date.
                var taxId = TaxApiService.Instance.TaxIdGenerator.GenerateTaxId(InvoiceHeader.IdTaxCompany, maxRadifInvoice, dateTime);

                // Settlement is chosen by comparing the paid label total with SumInvoice. Fully
                // paid gives Tasvie 1: for a total of 1100 with 100 tax and no other tax, SumNaghd
                // is 1000 and SumNesie is 0.
                if (double.Parse(lblSumPay.Text) == InvoiceHeader.SumInvoice)
                {
                    InvoiceHeader.Tasvie = 1;
                    InvoiceHeader.SumNesie = 0;
                    InvoiceHeader.SumNaghd = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat;
                }
                else if (double.Parse(lblSumPay.Text) == 0)
                {
                    // Nothing paid gives Tasvie 2, with the whole net amount in SumNesie; the same
                    // 1100 total with 100 tax gives SumNesie 1000.
                    InvoiceHeader.Tasvie = 2;
                    InvoiceHeader.SumNaghd = 0;
                    InvoiceHeader.SumNesie = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat;
                }
                else
                {
                    // A partial payment gives Tasvie 3. With a total of 1100, 100 tax and 400
                    // paid, SumNesie is 1100 − 0 − 100 − 400 = 600.
                    InvoiceHeader.Tasvie = 3;
                    InvoiceHeader.SumNesie = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat - double.Parse(lblSumPay.Text);
                    // A payment at or above the net amount makes SumNesie zero or negative, so the
                    // taxes are added back. With 1050 paid, −50 becomes −50 + 100 = 50 and
                    // SumNaghd becomes 1000 − 50 = 950.
                    InvoiceHeader.SumNesie = InvoiceHeader.SumNesie <= 0 ? InvoiceHeader.SumNesie + InvoiceHeader.SumSaierMaliat + InvoiceHeader.SumMaliat : InvoiceHeader.SumNesie;
                    InvoiceHeader.SumNaghd = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat - InvoiceHeader.SumNesie;
                    // SumNaghd is floored at 0, so it never goes below zero.
                    InvoiceHeader.SumNaghd = InvoiceHeader.SumNaghd <= 0 ? 0 : InvoiceHeader.SumNaghd;
                }
                // The TaxId is stored on the header so SaveToDatabaseInvoice persists the same
                // value the DTO sends as Taxid.
                InvoiceHeader.TaxId = taxId;
                double sumMaliatAzPardakht = 0;
                // Each row gets its share of the cash part in proportion to SumMabBaadTakhfif,
                // rounded down. For example, with SumNaghd 400 and SumMabBaadTakhfif 1000, a row
                // with SumMablagh 550 and MabMaliat 50 gets Naghd 220 and SumMaliatAzPardakht 20.
                // These values are also stored with the rows.
                foreach (var item in InvoiceBody)
                {
                    item.Naghd = Math.Floor(item.SumMablagh * InvoiceHeader.SumNaghd / InvoiceHeader.SumMabBaadTakhfif);
                    item.SumMaliatAzPardakht = Math.Floor(item.MabMaliat * InvoiceHeader.SumNaghd / InvoiceHeader.SumMabBaadTakhfif);
                    sumMaliatAzPardakht += item.SumMaliatAzPardakht;
                }
                // Because each row share is rounded down first, the header total can be slightly
                // below the unrounded proportion.
                InvoiceHeader.SumMaliatAzPardakht = Math.Floor(sumMaliatAzPardakht);
                string Header_inno;
                // The invoice code is padded to ten digits, so 42 becomes "0000000042".
                Header_inno = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text)).ToString("D10");
                // Optional text fields are sent as null rather than empty strings. Tax17 reaches
                // decimal by formatting the double as text and parsing it back in the current
                // culture.
                headerDto = new InvoiceHeaderDto
                {
                    Taxid = taxId,
                    Indatim = unixTimestampMilisec3,
                    Indati2m = unixTimestampMilisec2,
                    Inty = InvoiceHeader.Kind,
                    Inno = Header_inno,
                    Irtaxid = InvoiceHeader.Marja,
                    Inp = InvoiceHeader.Olgoo,
                    Ins = InvoiceHeader.Mozoo,
                    Tins = InvoiceHeader.CodeEghtesadiCompany,
                    Tob = InvoiceHeader.KindCustomer,
                    Bid = InvoiceHeader.NationalCodeCustomer == "" ? null : InvoiceHeader.NationalCodeCustomer,
                    Tinb = InvoiceHeader.CodeEghtesadiCustomer == "" ? null : InvoiceHeader.CodeEghtesadiCustomer,
                    Sbc = InvoiceHeader.CodeShobeCompany == "" ? null : InvoiceHeader.CodeShobeCompany,
                    Bpc = InvoiceHeader.CodePostiCustomer == "" ? null : InvoiceHeader.CodePostiCustomer,
                    Bbc = InvoiceHeader.CodeShobeCustomer == "" ? null : InvoiceHeader.CodeShobeCustomer,
                    Scln = txtCodeParvaneGomroki.Text == "" ? null : txtCodeParvaneGomroki.Text,
                    Scc = InvoiceHeader.CodeGomrokEzharCompany == "" ? null : InvoiceHeader.CodeGomrokEzharCompany,
                    Crn = InvoiceHeader.SabtGharardadId == "" ? null : InvoiceHeader.SabtGharardadId,
                    Tprdis = (decimal)InvoiceHeader.SumMabGhablTakhfif,
                    Tdis = (decimal)InvoiceHeader.SumTakhfif,
                    Tadis = (decimal)InvoiceHeader.SumMabBaadTakhfif,
                    Tvam = (decimal)InvoiceHeader.SumMaliat,
                    Todam = (decimal)InvoiceHeader.SumSaierMaliat,
                    Tbill = (decimal)InvoiceHeader.SumInvoice,
                    Setm = InvoiceHeader.Tasvie,
                    Cap = (decimal)InvoiceHeader.SumNaghd,
                    Insp = (decimal)InvoiceHeader.SumNesie,
                    Tvop = (decimal)InvoiceHeader.SumMaliatAzPardakht,
                    Tax17 = decimal.Parse(InvoiceHeader.Tax17.ToString())
                };
            }
            catch (Exception ex)
            {
                // Returning here skips the API call and SaveToDatabaseInvoice, so invoiceSaved
                // stays false and the window stays open.
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات سرآمد صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-----------------
            try
            {
                // One body DTO is built per InvoiceBody row, in collection order. A double that
                // cannot become a decimal, such as NaN or infinity, throws here and is reported by
                // the catch below.
                foreach (var item in InvoiceBody)
                {
                    InvoiceBodyDto bodyRowDto = new InvoiceBodyDto
                    {
                        Sstid = item.KalaIdTax,
                        Sstt = item.KalaName,
                        Am = (decimal)item.Tedad,
                        Mu = item.VahedId.ToString(),
                        Fee = (decimal)item.Mablagh,
                        Prdis = (decimal)item.MabGhablTakhfif,
                        Dis = (decimal)item.MabTakhfif,
                        Adis = (decimal)item.MabBaadTakhfif,
                        Vra = (decimal)item.NerkhMaliat,
                        Vam = (decimal)item.MabMaliat,
                        Odt = item.MozooSaierMaliat,
                        Odr = (decimal)item.NerkhSaierMaliat,
                        Odam = (decimal)item.MabSaierMaliat,
                        Olt = item.MozooSaierVojooh,
                        Olr = (decimal)item.NerkhSaierVojooh,
                        Olam = (decimal)item.MabSaierVojooh,
                        Cop = (decimal)item.Naghd,
                        Vop = (decimal)item.SumMaliatAzPardakht,
                        Bsrn = item.HagholAmalId,
                        Tsstam = (decimal)item.SumMablagh
                    };
                    bodyDto.Add(bodyRowDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات بدنه صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-------------
            try
            {
                // Each payment row becomes one PaymentDto. Pv keeps only the whole part of SumPay,
                // so 1500.75 is sent as 1500.
                foreach (var item in InvoicePay)
                {
                    PaymentDto payDto = new PaymentDto
                    {
                        Iinn = item.NumSwich == "" ? null : item.NumSwich,
                        Acn = item.NumPazirande == "" ? null : item.NumPazirande,
                        Trmn = item.NumPayane == "" ? null : item.NumPayane,
                        Pmt = item.KindPardakht,
                        Trn = item.NumPeygiri == "" ? null : item.NumPeygiri,
                        Pcn = item.NumKart == "" ? null : item.NumKart,
                        Pid = item.NationalCode == "" ? null : item.NationalCode,
                        Pv = (long)item.SumPay
                    };
                    paymentDto.Add(payDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات پرداخت صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

            // The API takes a list, and this window always sends a list with exactly one invoice.
            var dto = new List<InvoiceDto>
            {
                new InvoiceDto { Body = bodyDto, Header = headerDto, Payments = paymentDto }
            };
            //----------------------------
            try
            {
                // A local save builds the same DTO but never sends it; RefrenceId and UId keep
                // whatever values the header already held.
                if (SaveInvoice)
                {
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در در نرم افزار ذخیره گردید" + Environment.NewLine + "توجه داشته باشید صورت حساب به سامانه ارسال نشده است و فقط در نرم افزار ذخیره شده و برای ارسال باید مجدد آن را باز کرده و ارسال صورت حساب را انتخاب کنید", iconPath: "success").ShowDialog();
                }
                else
                {

                    // Only the first packet response is read. An empty result makes First throw,
                    // which lands in the catch, so nothing is written to the local database.
                    var clsPacketResponses = TaxApiService.Instance.TaxApis.SendInvoices(dto);
                    var _PacketResponse = clsPacketResponses.Body.Result.First();

                    // The returned reference number and Uid are stored in the header so
                    // SaveToDatabaseInvoice persists them.
                    InvoiceHeader.RefrenceId = _PacketResponse.ReferenceNumber;
                    InvoiceHeader.UId = _PacketResponse.Uid;
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در سامانه مودیان ثبت گردید" + Environment.NewLine + "لطفا کارپوشه خود را بررسی و از صحت اطلاعات اطمینان حاصل نمایید", iconPath: "success").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در سامانه مودیان" + Environment.NewLine + "عدم پاسخ سامانه" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            try
            {
                // The database write comes after a successful send, or straight after DTO building
                // on a local save. Only its completion sets invoiceSaved.
                SaveToDatabaseInvoice();
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ثبت اطلاعات در دیتابیس داخلی نرم افزار" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

        }
        /// <summary>
        /// Same flow as SendForush, with three differences: the typed Marja is taken for any Mozoo
        /// other than 1, the header also carries the passport id as Bpn, and each body row adds the
        /// currency amount, currency type, exchange rate and DiffBuySellArz.
        /// </summary>
        private void SendForushArzi()
        {
            //----------------
            try
            {
                long maxRadifInvoice = 0;
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    if (IDInvoice == 0)
                        maxRadifInvoice = db.InvoiceRepository.GetMaxRadif();
                    else
                        maxRadifInvoice = InvoiceHeader.Radif;
                }
                InvoiceHeader.Code = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text));
                InvoiceHeader.Kind = (int)cbxKind.SelectedValue;
                InvoiceHeader.Olgoo = (int)cbxOlgoo.SelectedValue;
                InvoiceHeader.Mozoo = (int)cbxMozoo.SelectedValue;
                InvoiceHeader.KindParvaz = (int)cbxKindParvaz.SelectedValue;
                InvoiceHeader.Tax17 = double.Parse(Utilities.ZeroIfEmpty(txtTax17.Text));
                InvoiceHeader.SabtGharardadId = txtSabtGharardadId.Text;
                // The typed-Marja rule here tests Mozoo != 1, where SendForush tests > 1; the two
                // agree for every Mozoo above 1.
                if ((int)cbxMozoo.SelectedValue != 1 && cbxMarja.SelectedValue == null && cbxMarja.Text != null)
                    InvoiceHeader.Marja = cbxMarja.Text;

                DateTime dt = Utilities.ConvertToMiladiWithTimeText(txtDate.Text);
                var unixTimestampMilisec = new DateTimeOffset(dt).ToUnixTimeMilliseconds();
                InvoiceHeader.DateSodoorInvoice = txtDate.Text;
                InvoiceHeader.DateSodoorInvoiceMiladi = dt.ToString("yyyy/MM/dd HH:mm:ss");
                InvoiceHeader.DateIjadInvoice = Utilities.ConvertToShamsiText(DateTime.Now);
                InvoiceHeader.DateIjadInvoiceMiladi = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                var unixTimestampMilisec2 = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();

                var dateTime = DateTimeOffset.FromUnixTimeMilliseconds(unixTimestampMilisec).LocalDateTime;
                string iYear;
                iYear = dateTime.Year.ToString().Substring(0, 1);
                if (iYear == "1")
                {
                    dateTime = Utilities.ConvertToMiladi(dateTime);
                    InvoiceHeader.DateSodoorInvoiceMiladi = Utilities.ConvertToMiladi(dt).ToString("yyyy/MM/dd HH:mm:ss");
                }
                var unixTimestampMilisec3 = new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
                var taxId = TaxApiService.Instance.TaxIdGenerator.GenerateTaxId(InvoiceHeader.IdTaxCompany, maxRadifInvoice, dateTime);

                // Settlement and per-row cash shares follow the same rules and numbers as in
                // SendForush.
                if (double.Parse(lblSumPay.Text) == InvoiceHeader.SumInvoice)
                {
                    InvoiceHeader.Tasvie = 1;
                    InvoiceHeader.SumNesie = 0;
                    InvoiceHeader.SumNaghd = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat;
                }
                else if (double.Parse(lblSumPay.Text) == 0)
                {
                    InvoiceHeader.Tasvie = 2;
                    InvoiceHeader.SumNaghd = 0;
                    InvoiceHeader.SumNesie = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat;
                }
                else
                {
                    InvoiceHeader.Tasvie = 3;
                    InvoiceHeader.SumNesie = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat - double.Parse(lblSumPay.Text);
                    InvoiceHeader.SumNesie = InvoiceHeader.SumNesie <= 0 ? InvoiceHeader.SumNesie + InvoiceHeader.SumSaierMaliat + InvoiceHeader.SumMaliat : InvoiceHeader.SumNesie;
                    InvoiceHeader.SumNaghd = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat - InvoiceHeader.SumNesie;
                    InvoiceHeader.SumNaghd = InvoiceHeader.SumNaghd <= 0 ? 0 : InvoiceHeader.SumNaghd;
                }
                InvoiceHeader.TaxId = taxId;
                double sumMaliatAzPardakht = 0;
                foreach (var item in InvoiceBody)
                {
                    item.Naghd = Math.Floor(item.SumMablagh * InvoiceHeader.SumNaghd / InvoiceHeader.SumMabBaadTakhfif);
                    item.SumMaliatAzPardakht = Math.Floor(item.MabMaliat * InvoiceHeader.SumNaghd / InvoiceHeader.SumMabBaadTakhfif);
                    sumMaliatAzPardakht += item.SumMaliatAzPardakht;
                }
                InvoiceHeader.SumMaliatAzPardakht = Math.Floor(sumMaliatAzPardakht);
                string Header_inno;
                Header_inno = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text)).ToString("D10");
                // Bpn is added for this Olgoo, and an empty passport id is sent as null.
                headerDto = new InvoiceHeaderDto
                {
                    Taxid = taxId,
                    Indatim = unixTimestampMilisec3,
                    Indati2m = unixTimestampMilisec2,
                    Inty = InvoiceHeader.Kind,
                    Inno = Header_inno,
                    Irtaxid = InvoiceHeader.Marja,
                    Inp = InvoiceHeader.Olgoo,
                    Ins = InvoiceHeader.Mozoo,
                    Tins = InvoiceHeader.CodeEghtesadiCompany,
                    Tob = InvoiceHeader.KindCustomer,
                    Bid = InvoiceHeader.NationalCodeCustomer == "" ? null : InvoiceHeader.NationalCodeCustomer,
                    Tinb = InvoiceHeader.CodeEghtesadiCustomer == "" ? null : InvoiceHeader.CodeEghtesadiCustomer,
                    Sbc = InvoiceHeader.CodeShobeCompany == "" ? null : InvoiceHeader.CodeShobeCompany,
                    Bpc = InvoiceHeader.CodePostiCustomer == "" ? null : InvoiceHeader.CodePostiCustomer,
                    Bbc = InvoiceHeader.CodeShobeCustomer == "" ? null : InvoiceHeader.CodeShobeCustomer,
                    Bpn = InvoiceHeader.PassportIdCustomer == "" ? null : InvoiceHeader.PassportIdCustomer,
                    Scln = txtCodeParvaneGomroki.Text == "" ? null : txtCodeParvaneGomroki.Text,
                    Scc = InvoiceHeader.CodeGomrokEzharCompany == "" ? null : InvoiceHeader.CodeGomrokEzharCompany,
                    Crn = InvoiceHeader.SabtGharardadId == "" ? null : InvoiceHeader.SabtGharardadId,
                    Tprdis = (decimal)InvoiceHeader.SumMabGhablTakhfif,
                    Tdis = (decimal)InvoiceHeader.SumTakhfif,
                    Tadis = (decimal)InvoiceHeader.SumMabBaadTakhfif,
                    Tvam = (decimal)InvoiceHeader.SumMaliat,
                    Todam = (decimal)InvoiceHeader.SumSaierMaliat,
                    Tbill = (decimal)InvoiceHeader.SumInvoice,
                    Setm = InvoiceHeader.Tasvie,
                    Cap = (decimal)InvoiceHeader.SumNaghd,
                    Insp = (decimal)InvoiceHeader.SumNesie,
                    Tvop = (decimal)InvoiceHeader.SumMaliatAzPardakht,
                    Tax17 = decimal.Parse(InvoiceHeader.Tax17.ToString())
                };
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات سرآمد صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-----------------
            try
            {
                foreach (var item in InvoiceBody)
                {
                    // Currency fields are sent as null when zero or empty, so a row with MizanArz
                    // 0 omits Cfee, while a row with 12.5 sends 12.5. pspd is always sent, even
                    // when it is zero.
                    InvoiceBodyDto bodyRowDto = new InvoiceBodyDto
                    {
                        Sstid = item.KalaIdTax,
                        Sstt = item.KalaName,
                        Am = (decimal)item.Tedad,
                        Mu = item.VahedId.ToString(),
                        Fee = (decimal)item.Mablagh,
                        Cfee = item.MizanArz == 0 ? null : (decimal?)item.MizanArz,
                        Cut = item.NoeArz == "" ? null : item.NoeArz,
                        Exr = item.NerkhArzBaRial == 0 ? null : (decimal?)item.NerkhArzBaRial,
                        Prdis = (decimal)item.MabGhablTakhfif,
                        Dis = (decimal)item.MabTakhfif,
                        Adis = (decimal)item.MabBaadTakhfif,
                        Vra = (decimal)item.NerkhMaliat,
                        Vam = (decimal)item.MabMaliat,
                        Odt = item.MozooSaierMaliat,
                        Odr = (decimal)item.NerkhSaierMaliat,
                        Odam = (decimal)item.MabSaierMaliat,
                        Olt = item.MozooSaierVojooh,
                        Olr = (decimal)item.NerkhSaierVojooh,
                        Olam = (decimal)item.MabSaierVojooh,
                        Cop = (decimal)item.Naghd,
                        Vop = (decimal)item.SumMaliatAzPardakht,
                        Bsrn = item.HagholAmalId,
                        Tsstam = (decimal)item.SumMablagh,
                        pspd = (decimal)item.DiffBuySellArz
                    };
                    bodyDto.Add(bodyRowDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات بدنه صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-------------
            try
            {
                foreach (var item in InvoicePay)
                {
                    PaymentDto payDto = new PaymentDto
                    {
                        Iinn = item.NumSwich == "" ? null : item.NumSwich,
                        Acn = item.NumPazirande == "" ? null : item.NumPazirande,
                        Trmn = item.NumPayane == "" ? null : item.NumPayane,
                        Pmt = item.KindPardakht,
                        Trn = item.NumPeygiri == "" ? null : item.NumPeygiri,
                        Pcn = item.NumKart == "" ? null : item.NumKart,
                        Pid = item.NationalCode == "" ? null : item.NationalCode,
                        Pv = (long)item.SumPay
                    };
                    paymentDto.Add(payDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات پرداخت صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

            var dto = new List<InvoiceDto>
            {
                new InvoiceDto { Body = bodyDto, Header = headerDto, Payments = paymentDto }
            };
            //----------------------------
            try
            {
                if (SaveInvoice)
                {
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در در نرم افزار ذخیره گردید" + Environment.NewLine + "توجه داشته باشید صورت حساب به سامانه ارسال نشده است و فقط در نرم افزار ذخیره شده و برای ارسال باید مجدد آن را باز کرده و ارسال صورت حساب را انتخاب کنید", iconPath: "success").ShowDialog();
                }
                else
                {
                    var clsPacketResponses = TaxApiService.Instance.TaxApis.SendInvoices(dto);
                    var _PacketResponse = clsPacketResponses.Body.Result.First();

                    InvoiceHeader.RefrenceId = _PacketResponse.ReferenceNumber;
                    InvoiceHeader.UId = _PacketResponse.Uid;
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در سامانه مودیان ثبت گردید" + Environment.NewLine + "لطفا کارپوشه خود را بررسی و از صحت اطلاعات اطمینان حاصل نمایید", iconPath: "success").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در سامانه مودیان" + Environment.NewLine + "عدم پاسخ سامانه" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            try
            {
                SaveToDatabaseInvoice();
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ثبت اطلاعات در دیتابیس داخلی نرم افزار" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

        }
        /// <summary>
        /// Same flow as SendForush for the Olgoo 3 pair. The header carries no Scln or Scc, and
        /// each body row adds OjratSakht, SoodForooshande, HagholAmal and SumOjrat besides the
        /// currency fields.
        /// </summary>
        private void SendTala()
        {
            //----------------
            try
            {
                long maxRadifInvoice = 0;
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    if (IDInvoice == 0)
                        maxRadifInvoice = db.InvoiceRepository.GetMaxRadif();
                    else
                        maxRadifInvoice = InvoiceHeader.Radif;
                }
                InvoiceHeader.Code = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text));
                InvoiceHeader.Kind = (int)cbxKind.SelectedValue;
                InvoiceHeader.Olgoo = (int)cbxOlgoo.SelectedValue;
                InvoiceHeader.Mozoo = (int)cbxMozoo.SelectedValue;
                InvoiceHeader.KindParvaz = (int)cbxKindParvaz.SelectedValue;
                InvoiceHeader.Tax17 = double.Parse(Utilities.ZeroIfEmpty(txtTax17.Text));
                InvoiceHeader.SabtGharardadId = txtSabtGharardadId.Text;
                if ((int)cbxMozoo.SelectedValue != 1 && cbxMarja.SelectedValue == null && cbxMarja.Text != null)
                    InvoiceHeader.Marja = cbxMarja.Text;

                DateTime dt = Utilities.ConvertToMiladiWithTimeText(txtDate.Text);
                var unixTimestampMilisec = new DateTimeOffset(dt).ToUnixTimeMilliseconds();
                InvoiceHeader.DateSodoorInvoice = txtDate.Text;
                InvoiceHeader.DateSodoorInvoiceMiladi = dt.ToString("yyyy/MM/dd HH:mm:ss");
                InvoiceHeader.DateIjadInvoice = Utilities.ConvertToShamsiText(DateTime.Now);
                InvoiceHeader.DateIjadInvoiceMiladi = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                var unixTimestampMilisec2 = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();

                var dateTime = DateTimeOffset.FromUnixTimeMilliseconds(unixTimestampMilisec).LocalDateTime;
                string iYear;
                iYear = dateTime.Year.ToString().Substring(0, 1);
                if (iYear == "1")
                {
                    dateTime = Utilities.ConvertToMiladi(dateTime);
                    InvoiceHeader.DateSodoorInvoiceMiladi = Utilities.ConvertToMiladi(dt).ToString("yyyy/MM/dd HH:mm:ss");
                }
                var unixTimestampMilisec3 = new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
                var taxId = TaxApiService.Instance.TaxIdGenerator.GenerateTaxId(InvoiceHeader.IdTaxCompany, maxRadifInvoice, dateTime);

                // Settlement and per-row shares use the same rules as SendForush.
                if (double.Parse(lblSumPay.Text) == InvoiceHeader.SumInvoice)
                {
                    InvoiceHeader.Tasvie = 1;
                    InvoiceHeader.SumNesie = 0;
                    InvoiceHeader.SumNaghd = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat;
                }
                else if (double.Parse(lblSumPay.Text) == 0)
                {
                    InvoiceHeader.Tasvie = 2;
                    InvoiceHeader.SumNaghd = 0;
                    InvoiceHeader.SumNesie = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat;
                }
                else
                {
                    InvoiceHeader.Tasvie = 3;
                    InvoiceHeader.SumNesie = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat - double.Parse(lblSumPay.Text);
                    InvoiceHeader.SumNesie = InvoiceHeader.SumNesie <= 0 ? InvoiceHeader.SumNesie + InvoiceHeader.SumSaierMaliat + InvoiceHeader.SumMaliat : InvoiceHeader.SumNesie;
                    InvoiceHeader.SumNaghd = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat - InvoiceHeader.SumNesie;
                    InvoiceHeader.SumNaghd = InvoiceHeader.SumNaghd <= 0 ? 0 : InvoiceHeader.SumNaghd;
                }
                InvoiceHeader.TaxId = taxId;
                double sumMaliatAzPardakht = 0;
                foreach (var item in InvoiceBody)
                {
                    item.Naghd = Math.Floor(item.SumMablagh * InvoiceHeader.SumNaghd / InvoiceHeader.SumMabBaadTakhfif);
                    item.SumMaliatAzPardakht = Math.Floor(item.MabMaliat * InvoiceHeader.SumNaghd / InvoiceHeader.SumMabBaadTakhfif);
                    sumMaliatAzPardakht += item.SumMaliatAzPardakht;
                }
                InvoiceHeader.SumMaliatAzPardakht = Math.Floor(sumMaliatAzPardakht);
                string Header_inno;
                Header_inno = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text)).ToString("D10");
                // Compared with SendForush this header drops Scln and Scc and keeps Crn.
                headerDto = new InvoiceHeaderDto
                {
                    Taxid = taxId,
                    Indatim = unixTimestampMilisec3,
                    Indati2m = unixTimestampMilisec2,
                    Inty = InvoiceHeader.Kind,
                    Inno = Header_inno,
                    Irtaxid = InvoiceHeader.Marja,
                    Inp = InvoiceHeader.Olgoo,
                    Ins = InvoiceHeader.Mozoo,
                    Tins = InvoiceHeader.CodeEghtesadiCompany,
                    Tob = InvoiceHeader.KindCustomer,
                    Bid = InvoiceHeader.NationalCodeCustomer == "" ? null : InvoiceHeader.NationalCodeCustomer,
                    Tinb = InvoiceHeader.CodeEghtesadiCustomer == "" ? null : InvoiceHeader.CodeEghtesadiCustomer,
                    Sbc = InvoiceHeader.CodeShobeCompany == "" ? null : InvoiceHeader.CodeShobeCompany,
                    Bpc = InvoiceHeader.CodePostiCustomer == "" ? null : InvoiceHeader.CodePostiCustomer,
                    Bbc = InvoiceHeader.CodeShobeCustomer == "" ? null : InvoiceHeader.CodeShobeCustomer,
                    Crn = InvoiceHeader.SabtGharardadId == "" ? null : InvoiceHeader.SabtGharardadId,
                    Tprdis = (decimal)InvoiceHeader.SumMabGhablTakhfif,
                    Tdis = (decimal)InvoiceHeader.SumTakhfif,
                    Tadis = (decimal)InvoiceHeader.SumMabBaadTakhfif,
                    Tvam = (decimal)InvoiceHeader.SumMaliat,
                    Todam = (decimal)InvoiceHeader.SumSaierMaliat,
                    Tbill = (decimal)InvoiceHeader.SumInvoice,
                    Setm = InvoiceHeader.Tasvie,
                    Cap = (decimal)InvoiceHeader.SumNaghd,
                    Insp = (decimal)InvoiceHeader.SumNesie,
                    Tvop = (decimal)InvoiceHeader.SumMaliatAzPardakht,
                    Tax17 = decimal.Parse(InvoiceHeader.Tax17.ToString())
                };
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات سرآمد صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-----------------
            try
            {
                foreach (var item in InvoiceBody)
                {
                    // The four extra amounts are mapped to Consfee, Spro, Bros and Tcpbs, and they
                    // are stored per row by SaveToDatabaseInvoice.
                    InvoiceBodyDto bodyRowDto = new InvoiceBodyDto
                    {
                        Sstid = item.KalaIdTax,
                        Sstt = item.KalaName,
                        Am = (decimal)item.Tedad,
                        Mu = item.VahedId.ToString(),
                        Fee = (decimal)item.Mablagh,
                        Cfee = item.MizanArz == 0 ? null : (decimal?)item.MizanArz,
                        Cut = item.NoeArz == "" ? null : item.NoeArz,
                        Exr = item.NerkhArzBaRial == 0 ? null : (decimal?)item.NerkhArzBaRial,
                        Prdis = (decimal)item.MabGhablTakhfif,
                        Dis = (decimal)item.MabTakhfif,
                        Adis = (decimal)item.MabBaadTakhfif,
                        Vra = (decimal)item.NerkhMaliat,
                        Vam = (decimal)item.MabMaliat,
                        Odt = item.MozooSaierMaliat,
                        Odr = (decimal)item.NerkhSaierMaliat,
                        Odam = (decimal)item.MabSaierMaliat,
                        Olt = item.MozooSaierVojooh,
                        Olr = (decimal)item.NerkhSaierVojooh,
                        Olam = (decimal)item.MabSaierVojooh,
                        Consfee = (decimal)item.OjratSakht,
                        Spro = (decimal)item.SoodForooshande,
                        Bros = (decimal)item.HagholAmal,
                        Tcpbs = (decimal)item.SumOjrat,
                        Cop = (decimal)item.Naghd,
                        Vop = (decimal)item.SumMaliatAzPardakht,
                        Bsrn = item.HagholAmalId,
                        Tsstam = (decimal)item.SumMablagh
                    };
                    bodyDto.Add(bodyRowDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات بدنه صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-------------
            try
            {
                foreach (var item in InvoicePay)
                {
                    PaymentDto payDto = new PaymentDto
                    {
                        Iinn = item.NumSwich == "" ? null : item.NumSwich,
                        Acn = item.NumPazirande == "" ? null : item.NumPazirande,
                        Trmn = item.NumPayane == "" ? null : item.NumPayane,
                        Pmt = item.KindPardakht,
                        Trn = item.NumPeygiri == "" ? null : item.NumPeygiri,
                        Pcn = item.NumKart == "" ? null : item.NumKart,
                        Pid = item.NationalCode == "" ? null : item.NationalCode,
                        Pv = (long)item.SumPay
                    };
                    paymentDto.Add(payDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات پرداخت صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

            var dto = new List<InvoiceDto>
            {
                new InvoiceDto { Body = bodyDto, Header = headerDto, Payments = paymentDto }
            };
            //----------------------------
            try
            {
                if (SaveInvoice)
                {
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در در نرم افزار ذخیره گردید" + Environment.NewLine + "توجه داشته باشید صورت حساب به سامانه ارسال نشده است و فقط در نرم افزار ذخیره شده و برای ارسال باید مجدد آن را باز کرده و ارسال صورت حساب را انتخاب کنید", iconPath: "success").ShowDialog();
                }
                else
                {

                    var clsPacketResponses = TaxApiService.Instance.TaxApis.SendInvoices(dto);
                    var _PacketResponse = clsPacketResponses.Body.Result.First();

                    InvoiceHeader.RefrenceId = _PacketResponse.ReferenceNumber;
                    InvoiceHeader.UId = _PacketResponse.Uid;
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در سامانه مودیان ثبت گردید" + Environment.NewLine + "لطفا کارپوشه خود را بررسی و از صحت اطلاعات اطمینان حاصل نمایید", iconPath: "success").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در سامانه مودیان" + Environment.NewLine + "عدم پاسخ سامانه" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            try
            {
                SaveToDatabaseInvoice();
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ثبت اطلاعات در دیتابیس داخلی نرم افزار" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

        }
        /// <summary>
        /// Same flow as SendTala for Olgoo 4: the header fields match SendTala, and body rows carry
        /// the currency fields without the four extra amounts. CheckPeymankari has already required
        /// txtSabtGharardadId, which becomes Crn.
        /// </summary>
        private void SendPeymankari()
        {
            //----------------
            try
            {
                long maxRadifInvoice = 0;
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    if (IDInvoice == 0)
                        maxRadifInvoice = db.InvoiceRepository.GetMaxRadif();
                    else
                        maxRadifInvoice = InvoiceHeader.Radif;
                }
                InvoiceHeader.Code = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text));
                InvoiceHeader.Kind = (int)cbxKind.SelectedValue;
                InvoiceHeader.Olgoo = (int)cbxOlgoo.SelectedValue;
                InvoiceHeader.Mozoo = (int)cbxMozoo.SelectedValue;
                InvoiceHeader.KindParvaz = (int)cbxKindParvaz.SelectedValue;
                InvoiceHeader.Tax17 = double.Parse(Utilities.ZeroIfEmpty(txtTax17.Text));
                InvoiceHeader.SabtGharardadId = txtSabtGharardadId.Text;
                if ((int)cbxMozoo.SelectedValue != 1 && cbxMarja.SelectedValue == null && cbxMarja.Text != null)
                    InvoiceHeader.Marja = cbxMarja.Text;

                DateTime dt = Utilities.ConvertToMiladiWithTimeText(txtDate.Text);
                var unixTimestampMilisec = new DateTimeOffset(dt).ToUnixTimeMilliseconds();
                InvoiceHeader.DateSodoorInvoice = txtDate.Text;
                InvoiceHeader.DateSodoorInvoiceMiladi = dt.ToString("yyyy/MM/dd HH:mm:ss");
                InvoiceHeader.DateIjadInvoice = Utilities.ConvertToShamsiText(DateTime.Now);
                InvoiceHeader.DateIjadInvoiceMiladi = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                var unixTimestampMilisec2 = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();

                var dateTime = DateTimeOffset.FromUnixTimeMilliseconds(unixTimestampMilisec).LocalDateTime;
                string iYear;
                iYear = dateTime.Year.ToString().Substring(0, 1);
                if (iYear == "1")
                {
                    dateTime = Utilities.ConvertToMiladi(dateTime);
                    InvoiceHeader.DateSodoorInvoiceMiladi = Utilities.ConvertToMiladi(dt).ToString("yyyy/MM/dd HH:mm:ss");
                }
                var unixTimestampMilisec3 = new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
                var taxId = TaxApiService.Instance.TaxIdGenerator.GenerateTaxId(InvoiceHeader.IdTaxCompany, maxRadifInvoice, dateTime);

                // Settlement and per-row shares use the same rules as SendForush.
                if (double.Parse(lblSumPay.Text) == InvoiceHeader.SumInvoice)
                {
                    InvoiceHeader.Tasvie = 1;
                    InvoiceHeader.SumNesie = 0;
                    InvoiceHeader.SumNaghd = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat;
                }
                else if (double.Parse(lblSumPay.Text) == 0)
                {
                    InvoiceHeader.Tasvie = 2;
                    InvoiceHeader.SumNaghd = 0;
                    InvoiceHeader.SumNesie = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat;
                }
                else
                {
                    InvoiceHeader.Tasvie = 3;
                    InvoiceHeader.SumNesie = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat - double.Parse(lblSumPay.Text);
                    InvoiceHeader.SumNesie = InvoiceHeader.SumNesie <= 0 ? InvoiceHeader.SumNesie + InvoiceHeader.SumSaierMaliat + InvoiceHeader.SumMaliat : InvoiceHeader.SumNesie;
                    InvoiceHeader.SumNaghd = InvoiceHeader.SumInvoice - InvoiceHeader.SumSaierMaliat - InvoiceHeader.SumMaliat - InvoiceHeader.SumNesie;
                    InvoiceHeader.SumNaghd = InvoiceHeader.SumNaghd <= 0 ? 0 : InvoiceHeader.SumNaghd;
                }
                InvoiceHeader.TaxId = taxId;
                double sumMaliatAzPardakht = 0;
                foreach (var item in InvoiceBody)
                {
                    item.Naghd = Math.Floor(item.SumMablagh * InvoiceHeader.SumNaghd / InvoiceHeader.SumMabBaadTakhfif);
                    item.SumMaliatAzPardakht = Math.Floor(item.MabMaliat * InvoiceHeader.SumNaghd / InvoiceHeader.SumMabBaadTakhfif);
                    sumMaliatAzPardakht += item.SumMaliatAzPardakht;
                }
                InvoiceHeader.SumMaliatAzPardakht = Math.Floor(sumMaliatAzPardakht);
                string Header_inno;
                Header_inno = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text)).ToString("D10");
                // Crn carries txtSabtGharardadId as read at the top of this method, or null when
                // it is empty.
                headerDto = new InvoiceHeaderDto
                {
                    Taxid = taxId,
                    Indatim = unixTimestampMilisec3,
                    Indati2m = unixTimestampMilisec2,
                    Inty = InvoiceHeader.Kind,
                    Inno = Header_inno,
                    Irtaxid = InvoiceHeader.Marja,
                    Inp = InvoiceHeader.Olgoo,
                    Ins = InvoiceHeader.Mozoo,
                    Tins = InvoiceHeader.CodeEghtesadiCompany,
                    Tob = InvoiceHeader.KindCustomer,
                    Bid = InvoiceHeader.NationalCodeCustomer == "" ? null : InvoiceHeader.NationalCodeCustomer,
                    Tinb = InvoiceHeader.CodeEghtesadiCustomer == "" ? null : InvoiceHeader.CodeEghtesadiCustomer,
                    Sbc = InvoiceHeader.CodeShobeCompany == "" ? null : InvoiceHeader.CodeShobeCompany,
                    Bpc = InvoiceHeader.CodePostiCustomer == "" ? null : InvoiceHeader.CodePostiCustomer,
                    Bbc = InvoiceHeader.CodeShobeCustomer == "" ? null : InvoiceHeader.CodeShobeCustomer,
                    Crn = InvoiceHeader.SabtGharardadId == "" ? null : InvoiceHeader.SabtGharardadId,
                    Tprdis = (decimal)InvoiceHeader.SumMabGhablTakhfif,
                    Tdis = (decimal)InvoiceHeader.SumTakhfif,
                    Tadis = (decimal)InvoiceHeader.SumMabBaadTakhfif,
                    Tvam = (decimal)InvoiceHeader.SumMaliat,
                    Todam = (decimal)InvoiceHeader.SumSaierMaliat,
                    Tbill = (decimal)InvoiceHeader.SumInvoice,
                    Setm = InvoiceHeader.Tasvie,
                    Cap = (decimal)InvoiceHeader.SumNaghd,
                    Insp = (decimal)InvoiceHeader.SumNesie,
                    Tvop = (decimal)InvoiceHeader.SumMaliatAzPardakht,
                    Tax17 = decimal.Parse(InvoiceHeader.Tax17.ToString())
                };
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات سرآمد صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-----------------
            try
            {
                foreach (var item in InvoiceBody)
                {
                    InvoiceBodyDto bodyRowDto = new InvoiceBodyDto
                    {
                        Sstid = item.KalaIdTax,
                        Sstt = item.KalaName,
                        Am = (decimal)item.Tedad,
                        Mu = item.VahedId.ToString(),
                        Fee = (decimal)item.Mablagh,
                        Cfee = item.MizanArz == 0 ? null : (decimal?)item.MizanArz,
                        Cut = item.NoeArz == "" ? null : item.NoeArz,
                        Exr = item.NerkhArzBaRial == 0 ? null : (decimal?)item.NerkhArzBaRial,
                        Prdis = (decimal)item.MabGhablTakhfif,
                        Dis = (decimal)item.MabTakhfif,
                        Adis = (decimal)item.MabBaadTakhfif,
                        Vra = (decimal)item.NerkhMaliat,
                        Vam = (decimal)item.MabMaliat,
                        Odt = item.MozooSaierMaliat,
                        Odr = (decimal)item.NerkhSaierMaliat,
                        Odam = (decimal)item.MabSaierMaliat,
                        Olt = item.MozooSaierVojooh,
                        Olr = (decimal)item.NerkhSaierVojooh,
                        Olam = (decimal)item.MabSaierVojooh,
                        Cop = (decimal)item.Naghd,
                        Vop = (decimal)item.SumMaliatAzPardakht,
                        Bsrn = item.HagholAmalId,
                        Tsstam = (decimal)item.SumMablagh
                    };
                    bodyDto.Add(bodyRowDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات بدنه صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-------------
            try
            {
                foreach (var item in InvoicePay)
                {
                    PaymentDto payDto = new PaymentDto
                    {
                        Iinn = item.NumSwich == "" ? null : item.NumSwich,
                        Acn = item.NumPazirande == "" ? null : item.NumPazirande,
                        Trmn = item.NumPayane == "" ? null : item.NumPayane,
                        Pmt = item.KindPardakht,
                        Trn = item.NumPeygiri == "" ? null : item.NumPeygiri,
                        Pcn = item.NumKart == "" ? null : item.NumKart,
                        Pid = item.NationalCode == "" ? null : item.NationalCode,
                        Pv = (long)item.SumPay
                    };
                    paymentDto.Add(payDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات پرداخت صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

            var dto = new List<InvoiceDto>
            {
                new InvoiceDto { Body = bodyDto, Header = headerDto, Payments = paymentDto }
            };
            //----------------------------
            try
            {
                if (SaveInvoice)
                {
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در در نرم افزار ذخیره گردید" + Environment.NewLine + "توجه داشته باشید صورت حساب به سامانه ارسال نشده است و فقط در نرم افزار ذخیره شده و برای ارسال باید مجدد آن را باز کرده و ارسال صورت حساب را انتخاب کنید", iconPath: "success").ShowDialog();
                }
                else
                {

                    var clsPacketResponses = TaxApiService.Instance.TaxApis.SendInvoices(dto);
                    var _PacketResponse = clsPacketResponses.Body.Result.First();

                    InvoiceHeader.RefrenceId = _PacketResponse.ReferenceNumber;
                    InvoiceHeader.UId = _PacketResponse.Uid;
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در سامانه مودیان ثبت گردید" + Environment.NewLine + "لطفا کارپوشه خود را بررسی و از صحت اطلاعات اطمینان حاصل نمایید", iconPath: "success").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در سامانه مودیان" + Environment.NewLine + "عدم پاسخ سامانه" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            try
            {
                SaveToDatabaseInvoice();
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ثبت اطلاعات در دیتابیس داخلی نرم افزار" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

        }
        /// <summary>
        /// For Olgoo 5 no settlement is computed: Tasvie is fixed at 3, and SumNaghd and SumNesie
        /// are left as InvoiceHeader already held them, so SaveToDatabaseInvoice stores those
        /// values.
        /// </summary>
        private void SendKhadamati()
        {
            //----------------
            try
            {
                long maxRadifInvoice = 0;
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    if (IDInvoice == 0)
                        maxRadifInvoice = db.InvoiceRepository.GetMaxRadif();
                    else
                        maxRadifInvoice = InvoiceHeader.Radif;
                }
                InvoiceHeader.Code = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text));
                InvoiceHeader.Kind = (int)cbxKind.SelectedValue;
                InvoiceHeader.Olgoo = (int)cbxOlgoo.SelectedValue;
                InvoiceHeader.Mozoo = (int)cbxMozoo.SelectedValue;
                InvoiceHeader.KindParvaz = (int)cbxKindParvaz.SelectedValue;
                InvoiceHeader.Tax17 = double.Parse(Utilities.ZeroIfEmpty(txtTax17.Text));
                InvoiceHeader.SabtGharardadId = txtSabtGharardadId.Text;
                if ((int)cbxMozoo.SelectedValue > 1 && cbxMarja.SelectedValue == null && cbxMarja.Text != null)
                    InvoiceHeader.Marja = cbxMarja.Text;

                DateTime dt = Utilities.ConvertToMiladiWithTimeText(txtDate.Text);
                var unixTimestampMilisec = new DateTimeOffset(dt).ToUnixTimeMilliseconds();
                InvoiceHeader.DateSodoorInvoice = txtDate.Text;
                InvoiceHeader.DateSodoorInvoiceMiladi = dt.ToString("yyyy/MM/dd HH:mm:ss");
                InvoiceHeader.DateIjadInvoice = Utilities.ConvertToShamsiText(DateTime.Now);
                InvoiceHeader.DateIjadInvoiceMiladi = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                var unixTimestampMilisec2 = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();

                var dateTime = DateTimeOffset.FromUnixTimeMilliseconds(unixTimestampMilisec).LocalDateTime;
                string iYear;
                iYear = dateTime.Year.ToString().Substring(0, 1);
                if (iYear == "1")
                {
                    dateTime = Utilities.ConvertToMiladi(dateTime);
                    InvoiceHeader.DateSodoorInvoiceMiladi = Utilities.ConvertToMiladi(dt).ToString("yyyy/MM/dd HH:mm:ss");
                }
                var unixTimestampMilisec3 = new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
                var taxId = TaxApiService.Instance.TaxIdGenerator.GenerateTaxId(InvoiceHeader.IdTaxCompany, maxRadifInvoice, dateTime);
                // The fixed Tasvie replaces the paid-versus-total comparison the other sale
                // methods make, and the body rows carry no Cop or Vop.
                InvoiceHeader.Tasvie = 3;
                InvoiceHeader.TaxId = taxId;
                double sumMaliatAzPardakht = 0;
                // SumMaliatAzPardakht is set to the floor of 0, that is 0, because no per-row
                // shares are computed here.
                InvoiceHeader.SumMaliatAzPardakht = Math.Floor(sumMaliatAzPardakht);
                string Header_inno;
                Header_inno = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text)).ToString("D10");
                // The header sends txtShomareGhabz as Billid and leaves out Setm, Cap, Insp, Tvop,
                // Crn and Scln.
                headerDto = new InvoiceHeaderDto
                {
                    Taxid = taxId,
                    Indatim = unixTimestampMilisec3,
                    Indati2m = unixTimestampMilisec2,
                    Inty = InvoiceHeader.Kind,
                    Inno = Header_inno,
                    Irtaxid = InvoiceHeader.Marja,
                    Inp = InvoiceHeader.Olgoo,
                    Ins = InvoiceHeader.Mozoo,
                    Tins = InvoiceHeader.CodeEghtesadiCompany,
                    Tob = InvoiceHeader.KindCustomer,
                    Bid = InvoiceHeader.NationalCodeCustomer == "" ? null : InvoiceHeader.NationalCodeCustomer,
                    Tinb = InvoiceHeader.CodeEghtesadiCustomer == "" ? null : InvoiceHeader.CodeEghtesadiCustomer,
                    Sbc = InvoiceHeader.CodeShobeCompany == "" ? null : InvoiceHeader.CodeShobeCompany,
                    Bpc = InvoiceHeader.CodePostiCustomer == "" ? null : InvoiceHeader.CodePostiCustomer,
                    Bbc = InvoiceHeader.CodeShobeCustomer == "" ? null : InvoiceHeader.CodeShobeCustomer,
                    Billid = txtShomareGhabz.Text == "" ? null : txtShomareGhabz.Text,
                    Tprdis = (decimal)InvoiceHeader.SumMabGhablTakhfif,
                    Tdis = (decimal)InvoiceHeader.SumTakhfif,
                    Tadis = (decimal)InvoiceHeader.SumMabBaadTakhfif,
                    Tvam = (decimal)InvoiceHeader.SumMaliat,
                    Todam = (decimal)InvoiceHeader.SumSaierMaliat,
                    Tbill = (decimal)InvoiceHeader.SumInvoice,
                    Tax17 = decimal.Parse(InvoiceHeader.Tax17.ToString())
                };
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات سرآمد صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-----------------
            try
            {
                foreach (var item in InvoiceBody)
                {
                    // Body rows are the plain SendForush mapping without the cash share fields.
                    InvoiceBodyDto bodyRowDto = new InvoiceBodyDto
                    {
                        Sstid = item.KalaIdTax,
                        Sstt = item.KalaName,
                        Am = (decimal)item.Tedad,
                        Mu = item.VahedId.ToString(),
                        Fee = (decimal)item.Mablagh,
                        Prdis = (decimal)item.MabGhablTakhfif,
                        Dis = (decimal)item.MabTakhfif,
                        Adis = (decimal)item.MabBaadTakhfif,
                        Vra = (decimal)item.NerkhMaliat,
                        Vam = (decimal)item.MabMaliat,
                        Odt = item.MozooSaierMaliat,
                        Odr = (decimal)item.NerkhSaierMaliat,
                        Odam = (decimal)item.MabSaierMaliat,
                        Olt = item.MozooSaierVojooh,
                        Olr = (decimal)item.NerkhSaierVojooh,
                        Olam = (decimal)item.MabSaierVojooh,
                        Bsrn = item.HagholAmalId,
                        Tsstam = (decimal)item.SumMablagh
                    };
                    bodyDto.Add(bodyRowDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات بدنه صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-------------
            try
            {
                foreach (var item in InvoicePay)
                {
                    PaymentDto payDto = new PaymentDto
                    {
                        Iinn = item.NumSwich == "" ? null : item.NumSwich,
                        Acn = item.NumPazirande == "" ? null : item.NumPazirande,
                        Trmn = item.NumPayane == "" ? null : item.NumPayane,
                        Pmt = item.KindPardakht,
                        Trn = item.NumPeygiri == "" ? null : item.NumPeygiri,
                        Pcn = item.NumKart == "" ? null : item.NumKart,
                        Pid = item.NationalCode == "" ? null : item.NationalCode,
                        Pv = (long)item.SumPay
                    };
                    paymentDto.Add(payDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات پرداخت صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

            var dto = new List<InvoiceDto>
            {
                new InvoiceDto { Body = bodyDto, Header = headerDto, Payments = paymentDto }
            };
            //----------------------------
            try
            {
                if (SaveInvoice)
                {
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در در نرم افزار ذخیره گردید" + Environment.NewLine + "توجه داشته باشید صورت حساب به سامانه ارسال نشده است و فقط در نرم افزار ذخیره شده و برای ارسال باید مجدد آن را باز کرده و ارسال صورت حساب را انتخاب کنید", iconPath: "success").ShowDialog();
                }
                else
                {

                    var clsPacketResponses = TaxApiService.Instance.TaxApis.SendInvoices(dto);
                    var _PacketResponse = clsPacketResponses.Body.Result.First();

                    InvoiceHeader.RefrenceId = _PacketResponse.ReferenceNumber;
                    InvoiceHeader.UId = _PacketResponse.Uid;
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در سامانه مودیان ثبت گردید" + Environment.NewLine + "لطفا کارپوشه خود را بررسی و از صحت اطلاعات اطمینان حاصل نمایید", iconPath: "success").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در سامانه مودیان" + Environment.NewLine + "عدم پاسخ سامانه" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            try
            {
                SaveToDatabaseInvoice();
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ثبت اطلاعات در دیتابیس داخلی نرم افزار" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

        }
        /// <summary>
        /// For Olgoo 6, Tasvie is fixed at 3 and no per-row shares are computed. The header sends
        /// Ft from KindParvaz and the passport id, and only the tax, bill and Tax17 totals.
        /// </summary>
        private void SendHavapeyma()
        {
            //----------------
            try
            {
                long maxRadifInvoice = 0;
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    if (IDInvoice == 0)
                        maxRadifInvoice = db.InvoiceRepository.GetMaxRadif();
                    else
                        maxRadifInvoice = InvoiceHeader.Radif;
                }
                InvoiceHeader.Code = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text));
                InvoiceHeader.Kind = (int)cbxKind.SelectedValue;
                InvoiceHeader.Olgoo = (int)cbxOlgoo.SelectedValue;
                InvoiceHeader.Mozoo = (int)cbxMozoo.SelectedValue;
                InvoiceHeader.KindParvaz = (int)cbxKindParvaz.SelectedValue;
                InvoiceHeader.Tax17 = double.Parse(Utilities.ZeroIfEmpty(txtTax17.Text));
                InvoiceHeader.SabtGharardadId = txtSabtGharardadId.Text;
                if ((int)cbxMozoo.SelectedValue != 1 && cbxMarja.SelectedValue == null && cbxMarja.Text != null)
                    InvoiceHeader.Marja = cbxMarja.Text;

                DateTime dt = Utilities.ConvertToMiladiWithTimeText(txtDate.Text);
                var unixTimestampMilisec = new DateTimeOffset(dt).ToUnixTimeMilliseconds();
                InvoiceHeader.DateSodoorInvoice = txtDate.Text;
                InvoiceHeader.DateSodoorInvoiceMiladi = dt.ToString("yyyy/MM/dd HH:mm:ss");
                InvoiceHeader.DateIjadInvoice = Utilities.ConvertToShamsiText(DateTime.Now);
                InvoiceHeader.DateIjadInvoiceMiladi = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                var unixTimestampMilisec2 = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();

                var dateTime = DateTimeOffset.FromUnixTimeMilliseconds(unixTimestampMilisec).LocalDateTime;
                string iYear;
                iYear = dateTime.Year.ToString().Substring(0, 1);
                if (iYear == "1")
                {
                    dateTime = Utilities.ConvertToMiladi(dateTime);
                    InvoiceHeader.DateSodoorInvoiceMiladi = Utilities.ConvertToMiladi(dt).ToString("yyyy/MM/dd HH:mm:ss");
                }
                var unixTimestampMilisec3 = new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
                var taxId = TaxApiService.Instance.TaxIdGenerator.GenerateTaxId(InvoiceHeader.IdTaxCompany, maxRadifInvoice, dateTime);
                // Like SendKhadamati, SumNaghd and SumNesie are not recomputed here and are saved
                // as the header holds them.
                InvoiceHeader.Tasvie = 3;
                InvoiceHeader.TaxId = taxId;
                double sumMaliatAzPardakht = 0;
                InvoiceHeader.SumMaliatAzPardakht = Math.Floor(sumMaliatAzPardakht);
                string Header_inno;
                Header_inno = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text)).ToString("D10");
                // Ft takes the cbxKindParvaz value, the one combo HidByOlgoo shows only for this
                // Olgoo.
                headerDto = new InvoiceHeaderDto
                {
                    Taxid = taxId,
                    Indatim = unixTimestampMilisec3,
                    Indati2m = unixTimestampMilisec2,
                    Inty = InvoiceHeader.Kind,
                    Inno = Header_inno,
                    Irtaxid = InvoiceHeader.Marja,
                    Inp = InvoiceHeader.Olgoo,
                    Ins = InvoiceHeader.Mozoo,
                    Tins = InvoiceHeader.CodeEghtesadiCompany,
                    Tob = InvoiceHeader.KindCustomer,
                    Bid = InvoiceHeader.NationalCodeCustomer == "" ? null : InvoiceHeader.NationalCodeCustomer,
                    Tinb = InvoiceHeader.CodeEghtesadiCustomer == "" ? null : InvoiceHeader.CodeEghtesadiCustomer,
                    Sbc = InvoiceHeader.CodeShobeCompany == "" ? null : InvoiceHeader.CodeShobeCompany,
                    Bpc = InvoiceHeader.CodePostiCustomer == "" ? null : InvoiceHeader.CodePostiCustomer,
                    Bbc = InvoiceHeader.CodeShobeCustomer == "" ? null : InvoiceHeader.CodeShobeCustomer,
                    Ft = InvoiceHeader.KindParvaz,
                    Bpn = InvoiceHeader.PassportIdCustomer == "" ? null : InvoiceHeader.PassportIdCustomer,
                    Tvam = (decimal)InvoiceHeader.SumMaliat,
                    Tbill = (decimal)InvoiceHeader.SumInvoice,
                    Tax17 = decimal.Parse(InvoiceHeader.Tax17.ToString())
                };
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات سرآمد صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-----------------
            try
            {
                foreach (var item in InvoiceBody)
                {
                    // Body rows carry only the item, quantity, unit, fee, currency fields, Bsrn
                    // and the row total; discounts and taxes are left out.
                    InvoiceBodyDto bodyRowDto = new InvoiceBodyDto
                    {
                        Sstid = item.KalaIdTax,
                        Sstt = item.KalaName,
                        Am = (decimal)item.Tedad,
                        Mu = item.VahedId.ToString(),
                        Fee = (decimal)item.Mablagh,
                        Cfee = item.MizanArz == 0 ? null : (decimal?)item.MizanArz,
                        Cut = item.NoeArz == "" ? null : item.NoeArz,
                        Exr = item.NerkhArzBaRial == 0 ? null : (decimal?)item.NerkhArzBaRial,
                        Bsrn = item.HagholAmalId,
                        Tsstam = (decimal)item.SumMablagh
                    };
                    bodyDto.Add(bodyRowDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات بدنه صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-------------
            try
            {
                foreach (var item in InvoicePay)
                {
                    PaymentDto payDto = new PaymentDto
                    {
                        Iinn = item.NumSwich == "" ? null : item.NumSwich,
                        Acn = item.NumPazirande == "" ? null : item.NumPazirande,
                        Trmn = item.NumPayane == "" ? null : item.NumPayane,
                        Pmt = item.KindPardakht,
                        Trn = item.NumPeygiri == "" ? null : item.NumPeygiri,
                        Pcn = item.NumKart == "" ? null : item.NumKart,
                        Pid = item.NationalCode == "" ? null : item.NationalCode,
                        Pv = (long)item.SumPay
                    };
                    paymentDto.Add(payDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات پرداخت صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

            var dto = new List<InvoiceDto>
            {
                new InvoiceDto { Body = bodyDto, Header = headerDto, Payments = paymentDto }
            };
            //----------------------------
            try
            {
                if (SaveInvoice)
                {
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در در نرم افزار ذخیره گردید" + Environment.NewLine + "توجه داشته باشید صورت حساب به سامانه ارسال نشده است و فقط در نرم افزار ذخیره شده و برای ارسال باید مجدد آن را باز کرده و ارسال صورت حساب را انتخاب کنید", iconPath: "success").ShowDialog();
                }
                else
                {

                    var clsPacketResponses = TaxApiService.Instance.TaxApis.SendInvoices(dto);
                    var _PacketResponse = clsPacketResponses.Body.Result.First();

                    InvoiceHeader.RefrenceId = _PacketResponse.ReferenceNumber;
                    InvoiceHeader.UId = _PacketResponse.Uid;
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در سامانه مودیان ثبت گردید" + Environment.NewLine + "لطفا کارپوشه خود را بررسی و از صحت اطلاعات اطمینان حاصل نمایید", iconPath: "success").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در سامانه مودیان" + Environment.NewLine + "عدم پاسخ سامانه" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            try
            {
                SaveToDatabaseInvoice();
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ثبت اطلاعات در دیتابیس داخلی نرم افزار" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

        }
        /// <summary>
        /// For Olgoo 7, Tasvie is fixed at 3. The header has no buyer fields and adds the Kootazh
        /// number and day count plus weight and value totals, and no payment rows are converted, so
        /// Payments is paymentDto as it stands.
        /// </summary>
        private void SendSaderat()
        {
            //----------------
            try
            {
                long maxRadifInvoice = 0;
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    if (IDInvoice == 0)
                        maxRadifInvoice = db.InvoiceRepository.GetMaxRadif();
                    else
                        maxRadifInvoice = InvoiceHeader.Radif;
                }
                InvoiceHeader.Code = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text));
                InvoiceHeader.Kind = (int)cbxKind.SelectedValue;
                InvoiceHeader.Olgoo = (int)cbxOlgoo.SelectedValue;
                InvoiceHeader.Mozoo = (int)cbxMozoo.SelectedValue;
                InvoiceHeader.KindParvaz = (int)cbxKindParvaz.SelectedValue;
                InvoiceHeader.Tax17 = double.Parse(Utilities.ZeroIfEmpty(txtTax17.Text));
                InvoiceHeader.SabtGharardadId = txtSabtGharardadId.Text;
                if ((int)cbxMozoo.SelectedValue != 1 && cbxMarja.SelectedValue == null && cbxMarja.Text != null)
                    InvoiceHeader.Marja = cbxMarja.Text;

                DateTime dt = Utilities.ConvertToMiladiWithTimeText(txtDate.Text);
                var unixTimestampMilisec = new DateTimeOffset(dt).ToUnixTimeMilliseconds();
                InvoiceHeader.DateSodoorInvoice = txtDate.Text;
                InvoiceHeader.DateSodoorInvoiceMiladi = dt.ToString("yyyy/MM/dd HH:mm:ss");
                InvoiceHeader.DateIjadInvoice = Utilities.ConvertToShamsiText(DateTime.Now);
                InvoiceHeader.DateIjadInvoiceMiladi = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                var unixTimestampMilisec2 = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();

                var dateTime = DateTimeOffset.FromUnixTimeMilliseconds(unixTimestampMilisec).LocalDateTime;
                string iYear;
                iYear = dateTime.Year.ToString().Substring(0, 1);
                if (iYear == "1")
                {
                    dateTime = Utilities.ConvertToMiladi(dateTime);
                    InvoiceHeader.DateSodoorInvoiceMiladi = Utilities.ConvertToMiladi(dt).ToString("yyyy/MM/dd HH:mm:ss");
                }
                var unixTimestampMilisec3 = new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
                var taxId = TaxApiService.Instance.TaxIdGenerator.GenerateTaxId(InvoiceHeader.IdTaxCompany, maxRadifInvoice, dateTime);
                InvoiceHeader.Tasvie = 3;
                InvoiceHeader.TaxId = taxId;
                double sumMaliatAzPardakht = 0;
                InvoiceHeader.SumMaliatAzPardakht = Math.Floor(sumMaliatAzPardakht);
                string Header_inno;
                Header_inno = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text)).ToString("D10");
                // ad_cdcd stays 0 when txtKootazhDate is empty, which the header turns into a null
                // Cdcd.
                long ad_cdcd = 0;
                // The Kootazh texts and customs code are copied into the header so
                // SaveToDatabaseInvoice stores them.
                InvoiceHeader.KootazhDate = txtKootazhDate.Text;
                InvoiceHeader.KootazhId = txtKootazhId.Text;
                InvoiceHeader.CodeParvaneGomroki = txtCodeParvaneGomroki.Text;
                if (txtKootazhDate.Text != "")
                {
                    DateTime kootazhDate = Utilities.ConvertToMiladiWithTimeText(txtKootazhDate.Text);
                    Double i_cdcd;
                    string iYear_cdcd;
                    // As with the issue date, a year whose text starts with 1 is passed through
                    // ConvertToMiladi first.
                    iYear_cdcd = kootazhDate.Year.ToString().Substring(0, 1);
                    if (iYear_cdcd == "1")
                    {
                        kootazhDate = Utilities.ConvertToMiladi(kootazhDate);
                    }
                    // The date becomes a count of whole days since the Unix epoch. ad_cdcd / 86400
                    // is integer division on a long, so 3 × 86400 + 500 seconds gives 3, and
                    // Math.Floor leaves it unchanged.
                    ad_cdcd = new DateTimeOffset(kootazhDate).ToUnixTimeSeconds();
                    i_cdcd = ad_cdcd / 86400;
                    ad_cdcd = (Int64)Math.Floor(i_cdcd);
                }



                // Tonw is rounded to eight decimals and Tocv to four before conversion. Cdcd is
                // cast to int? and sent as null when 0.
                headerDto = new InvoiceHeaderDto
                {
                    Taxid = taxId,
                    Indatim = unixTimestampMilisec3,
                    Indati2m = unixTimestampMilisec2,
                    Inty = InvoiceHeader.Kind,
                    Inno = Header_inno,
                    Irtaxid = InvoiceHeader.Marja,
                    Inp = InvoiceHeader.Olgoo,
                    Ins = InvoiceHeader.Mozoo,
                    Tins = InvoiceHeader.CodeEghtesadiCompany,
                    Sbc = InvoiceHeader.CodeShobeCompany == "" ? null : InvoiceHeader.CodeShobeCompany,
                    Scln = txtCodeParvaneGomroki.Text == "" ? null : txtCodeParvaneGomroki.Text,
                    Scc = InvoiceHeader.CodeGomrokEzharCompany == "" ? null : InvoiceHeader.CodeGomrokEzharCompany,
                    Cdcd = ad_cdcd == 0 ? null : (int?)ad_cdcd,
                    Cdcn = txtKootazhId.Text == "" ? null : txtKootazhId.Text,
                    Crn = InvoiceHeader.SabtGharardadId == "" ? null : InvoiceHeader.SabtGharardadId,
                    Tvam = (decimal)InvoiceHeader.SumMaliat,
                    Todam = (decimal)InvoiceHeader.SumSaierMaliat,
                    Tbill = (decimal)InvoiceHeader.SumInvoice,
                    Tonw = Convert.ToDecimal(Math.Round(InvoiceHeader.SumVaznKhales, 8)),
                    Torv = (decimal)InvoiceHeader.SumArzeshRiali,
                    Tocv = Convert.ToDecimal(Math.Round(InvoiceHeader.SumArzeshArzi, 4)),
                };
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات سرآمد صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-----------------
            try
            {
                foreach (var item in InvoiceBody)
                {
                    // Zero values for Nw, Ssrv, Sscv and Cfee are sent as null, and the currency
                    // amounts are rounded to four decimals, so 10.123456 goes out as 10.1235. An
                    // empty HagholAmalId is sent as null only in this method.
                    InvoiceBodyDto bodyRowDto = new InvoiceBodyDto
                    {
                        Sstid = item.KalaIdTax,
                        Sstt = item.KalaName,
                        Am = (decimal)item.Tedad,
                        Mu = item.VahedId.ToString(),
                        Nw = item.VaznKhales == 0 ? null : (decimal?)item.VaznKhales,
                        Fee = (decimal)item.Mablagh,
                        Cfee = item.MizanArz == 0 ? null : (decimal?)Convert.ToDecimal(Math.Round(item.MizanArz, 4)),
                        Cut = item.NoeArz == "" ? null : item.NoeArz,
                        Exr = item.NerkhArzBaRial == 0 ? null : (decimal?)item.NerkhArzBaRial,
                        Ssrv = item.ArzeshRiali == 0 ? null : (decimal?)item.ArzeshRiali,
                        Sscv = item.ArzeshArzi == 0 ? null : (decimal?)Convert.ToDecimal(Math.Round(item.ArzeshArzi, 4)),
                        Vra = (decimal)item.NerkhMaliat,
                        Vam = (decimal)item.MabMaliat,
                        Odt = item.MozooSaierMaliat,
                        Odr = (decimal)item.NerkhSaierMaliat,
                        Odam = (decimal)item.MabSaierMaliat,
                        Olt = item.MozooSaierVojooh,
                        Olr = (decimal)item.NerkhSaierVojooh,
                        Olam = (decimal)item.MabSaierVojooh,
                        Cop = (decimal)item.Naghd,
                        Vop = (decimal)item.SumMaliatAzPardakht,
                        Bsrn = item.HagholAmalId == "" ? null : item.HagholAmalId,
                        Tsstam = (decimal)item.SumMablagh
                    };
                    bodyDto.Add(bodyRowDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات بدنه صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-------------

            var dto = new List<InvoiceDto>
            {
                new InvoiceDto { Body = bodyDto, Header = headerDto, Payments = paymentDto }
            };
            //----------------------------
            try
            {
                // The InvoiceDto above carries paymentDto without this method adding to it; the
                // send and save steps are the same as in SendForush.
                if (SaveInvoice)
                {
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در در نرم افزار ذخیره گردید" + Environment.NewLine + "توجه داشته باشید صورت حساب به سامانه ارسال نشده است و فقط در نرم افزار ذخیره شده و برای ارسال باید مجدد آن را باز کرده و ارسال صورت حساب را انتخاب کنید", iconPath: "success").ShowDialog();
                }
                else
                {

                    var clsPacketResponses = TaxApiService.Instance.TaxApis.SendInvoices(dto);
                    var _PacketResponse = clsPacketResponses.Body.Result.First();

                    InvoiceHeader.RefrenceId = _PacketResponse.ReferenceNumber;
                    InvoiceHeader.UId = _PacketResponse.Uid;
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در سامانه مودیان ثبت گردید" + Environment.NewLine + "لطفا کارپوشه خود را بررسی و از صحت اطلاعات اطمینان حاصل نمایید", iconPath: "success").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در سامانه مودیان" + Environment.NewLine + "عدم پاسخ سامانه" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            try
            {
                SaveToDatabaseInvoice();
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ثبت اطلاعات در دیتابیس داخلی نرم افزار" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

        }
        /// <summary>
        /// For Kind 2, Olgoo 1, Tasvie is fixed at 3 and no cash shares are computed. The header
        /// holds only seller-side fields and totals, and body rows follow the SendKhadamati
        /// mapping.
        /// </summary>
        private void SendForushKind2()
        {
            //----------------
            try
            {
                long maxRadifInvoice = 0;
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    if (IDInvoice == 0)
                        maxRadifInvoice = db.InvoiceRepository.GetMaxRadif();
                    else
                        maxRadifInvoice = InvoiceHeader.Radif;
                }
                InvoiceHeader.Code = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text));
                InvoiceHeader.Kind = (int)cbxKind.SelectedValue;
                InvoiceHeader.Olgoo = (int)cbxOlgoo.SelectedValue;
                InvoiceHeader.Mozoo = (int)cbxMozoo.SelectedValue;
                InvoiceHeader.KindParvaz = (int)cbxKindParvaz.SelectedValue;
                InvoiceHeader.Tax17 = double.Parse(Utilities.ZeroIfEmpty(txtTax17.Text));
                InvoiceHeader.SabtGharardadId = txtSabtGharardadId.Text;
                if ((int)cbxMozoo.SelectedValue > 1 && cbxMarja.SelectedValue == null && cbxMarja.Text != null)
                    InvoiceHeader.Marja = cbxMarja.Text;

                DateTime dt = Utilities.ConvertToMiladiWithTimeText(txtDate.Text);
                var unixTimestampMilisec = new DateTimeOffset(dt).ToUnixTimeMilliseconds();
                InvoiceHeader.DateSodoorInvoice = txtDate.Text;
                InvoiceHeader.DateSodoorInvoiceMiladi = dt.ToString("yyyy/MM/dd HH:mm:ss");
                InvoiceHeader.DateIjadInvoice = Utilities.ConvertToShamsiText(DateTime.Now);
                InvoiceHeader.DateIjadInvoiceMiladi = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                var unixTimestampMilisec2 = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();

                var dateTime = DateTimeOffset.FromUnixTimeMilliseconds(unixTimestampMilisec).LocalDateTime;
                string iYear;
                iYear = dateTime.Year.ToString().Substring(0, 1);
                if (iYear == "1")
                {
                    dateTime = Utilities.ConvertToMiladi(dateTime);
                    InvoiceHeader.DateSodoorInvoiceMiladi = Utilities.ConvertToMiladi(dt).ToString("yyyy/MM/dd HH:mm:ss");
                }
                var unixTimestampMilisec3 = new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
                var taxId = TaxApiService.Instance.TaxIdGenerator.GenerateTaxId(InvoiceHeader.IdTaxCompany, maxRadifInvoice, dateTime);
                // The fixed Tasvie and the missing Setm, Cap and Insp fields mean the paid total
                // in lblSumPay only matters to the CheckInputs comparison here.
                InvoiceHeader.Tasvie = 3;
                InvoiceHeader.TaxId = taxId;
                string Header_inno;
                Header_inno = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text)).ToString("D10");
                // No buyer fields are sent; Tins and Sbc describe the company taken from
                // ClearForm.
                headerDto = new InvoiceHeaderDto
                {
                    Taxid = taxId,
                    Indatim = unixTimestampMilisec3,
                    Indati2m = unixTimestampMilisec2,
                    Inty = InvoiceHeader.Kind,
                    Inno = Header_inno,
                    Irtaxid = InvoiceHeader.Marja,
                    Inp = InvoiceHeader.Olgoo,
                    Ins = InvoiceHeader.Mozoo,
                    Tins = InvoiceHeader.CodeEghtesadiCompany,
                    Sbc = InvoiceHeader.CodeShobeCompany == "" ? null : InvoiceHeader.CodeShobeCompany,
                    Tprdis = (decimal)InvoiceHeader.SumMabGhablTakhfif,
                    Tdis = (decimal)InvoiceHeader.SumTakhfif,
                    Tadis = (decimal)InvoiceHeader.SumMabBaadTakhfif,
                    Tvam = (decimal)InvoiceHeader.SumMaliat,
                    Todam = (decimal)InvoiceHeader.SumSaierMaliat,
                    Tbill = (decimal)InvoiceHeader.SumInvoice,
                    Tax17 = decimal.Parse(InvoiceHeader.Tax17.ToString())
                };
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات سرآمد صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-----------------
            try
            {
                foreach (var item in InvoiceBody)
                {
                    // Body rows carry discounts and taxes but no Cop or Vop.
                    InvoiceBodyDto bodyRowDto = new InvoiceBodyDto
                    {
                        Sstid = item.KalaIdTax,
                        Sstt = item.KalaName,
                        Am = (decimal)item.Tedad,
                        Mu = item.VahedId.ToString(),
                        Fee = (decimal)item.Mablagh,
                        Prdis = (decimal)item.MabGhablTakhfif,
                        Dis = (decimal)item.MabTakhfif,
                        Adis = (decimal)item.MabBaadTakhfif,
                        Vra = (decimal)item.NerkhMaliat,
                        Vam = (decimal)item.MabMaliat,
                        Odt = item.MozooSaierMaliat,
                        Odr = (decimal)item.NerkhSaierMaliat,
                        Odam = (decimal)item.MabSaierMaliat,
                        Olt = item.MozooSaierVojooh,
                        Olr = (decimal)item.NerkhSaierVojooh,
                        Olam = (decimal)item.MabSaierVojooh,
                        Bsrn = item.HagholAmalId,
                        Tsstam = (decimal)item.SumMablagh
                    };
                    bodyDto.Add(bodyRowDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات بدنه صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-------------
            try
            {
                foreach (var item in InvoicePay)
                {
                    PaymentDto payDto = new PaymentDto
                    {
                        Iinn = item.NumSwich == "" ? null : item.NumSwich,
                        Acn = item.NumPazirande == "" ? null : item.NumPazirande,
                        Trmn = item.NumPayane == "" ? null : item.NumPayane,
                        Pmt = item.KindPardakht,
                        Trn = item.NumPeygiri == "" ? null : item.NumPeygiri,
                        Pcn = item.NumKart == "" ? null : item.NumKart,
                        Pid = item.NationalCode == "" ? null : item.NationalCode,
                        Pv = (long)item.SumPay
                    };
                    paymentDto.Add(payDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات پرداخت صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

            var dto = new List<InvoiceDto>
            {
                new InvoiceDto { Body = bodyDto, Header = headerDto, Payments = paymentDto }
            };
            //----------------------------
            try
            {
                if (SaveInvoice)
                {
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در در نرم افزار ذخیره گردید" + Environment.NewLine + "توجه داشته باشید صورت حساب به سامانه ارسال نشده است و فقط در نرم افزار ذخیره شده و برای ارسال باید مجدد آن را باز کرده و ارسال صورت حساب را انتخاب کنید", iconPath: "success").ShowDialog();
                }
                else
                {

                    var clsPacketResponses = TaxApiService.Instance.TaxApis.SendInvoices(dto);
                    var _PacketResponse = clsPacketResponses.Body.Result.First();

                    InvoiceHeader.RefrenceId = _PacketResponse.ReferenceNumber;
                    InvoiceHeader.UId = _PacketResponse.Uid;
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در سامانه مودیان ثبت گردید" + Environment.NewLine + "لطفا کارپوشه خود را بررسی و از صحت اطلاعات اطمینان حاصل نمایید", iconPath: "success").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // This catch shows its own message text, but like the others it returns before
                // SaveToDatabaseInvoice.
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ارسال اطلاعات به سامانه" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            try
            {

                SaveToDatabaseInvoice();

            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ثبت اطلاعات در دیتابیس داخلی نرم افزار" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

        }
        /// <summary>
        /// For Kind 2, Olgoo 3, this is SendForushKind2 with the four extra SendTala amounts added
        /// to each body row.
        /// </summary>
        private void SendTala2()
        {
            //----------------
            try
            {
                long maxRadifInvoice = 0;
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    if (IDInvoice == 0)
                        maxRadifInvoice = db.InvoiceRepository.GetMaxRadif();
                    else
                        maxRadifInvoice = InvoiceHeader.Radif;
                }
                InvoiceHeader.Code = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text));
                InvoiceHeader.Kind = (int)cbxKind.SelectedValue;
                InvoiceHeader.Olgoo = (int)cbxOlgoo.SelectedValue;
                InvoiceHeader.Mozoo = (int)cbxMozoo.SelectedValue;
                InvoiceHeader.KindParvaz = (int)cbxKindParvaz.SelectedValue;
                InvoiceHeader.Tax17 = double.Parse(Utilities.ZeroIfEmpty(txtTax17.Text));
                InvoiceHeader.SabtGharardadId = txtSabtGharardadId.Text;
                if ((int)cbxMozoo.SelectedValue > 1 && cbxMarja.SelectedValue == null && cbxMarja.Text != null)
                    InvoiceHeader.Marja = cbxMarja.Text;

                DateTime dt = Utilities.ConvertToMiladiWithTimeText(txtDate.Text);
                var unixTimestampMilisec = new DateTimeOffset(dt).ToUnixTimeMilliseconds();
                InvoiceHeader.DateSodoorInvoice = txtDate.Text;
                InvoiceHeader.DateSodoorInvoiceMiladi = dt.ToString("yyyy/MM/dd HH:mm:ss");
                InvoiceHeader.DateIjadInvoice = Utilities.ConvertToShamsiText(DateTime.Now);
                InvoiceHeader.DateIjadInvoiceMiladi = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                var unixTimestampMilisec2 = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();

                var dateTime = DateTimeOffset.FromUnixTimeMilliseconds(unixTimestampMilisec).LocalDateTime;
                string iYear;
                iYear = dateTime.Year.ToString().Substring(0, 1);
                if (iYear == "1")
                {
                    dateTime = Utilities.ConvertToMiladi(dateTime);
                    InvoiceHeader.DateSodoorInvoiceMiladi = Utilities.ConvertToMiladi(dt).ToString("yyyy/MM/dd HH:mm:ss");
                }
                var unixTimestampMilisec3 = new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
                var taxId = TaxApiService.Instance.TaxIdGenerator.GenerateTaxId(InvoiceHeader.IdTaxCompany, maxRadifInvoice, dateTime);
                // Tasvie is fixed at 3 and no shares are computed, as in SendForushKind2.
                InvoiceHeader.Tasvie = 3;
                InvoiceHeader.TaxId = taxId;
                string Header_inno;
                Header_inno = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text)).ToString("D10");
                headerDto = new InvoiceHeaderDto
                {
                    Taxid = taxId,
                    Indatim = unixTimestampMilisec3,
                    Indati2m = unixTimestampMilisec2,
                    Inty = InvoiceHeader.Kind,
                    Inno = Header_inno,
                    Irtaxid = InvoiceHeader.Marja,
                    Inp = InvoiceHeader.Olgoo,
                    Ins = InvoiceHeader.Mozoo,
                    Tins = InvoiceHeader.CodeEghtesadiCompany,
                    Sbc = InvoiceHeader.CodeShobeCompany == "" ? null : InvoiceHeader.CodeShobeCompany,
                    Tprdis = (decimal)InvoiceHeader.SumMabGhablTakhfif,
                    Tdis = (decimal)InvoiceHeader.SumTakhfif,
                    Tadis = (decimal)InvoiceHeader.SumMabBaadTakhfif,
                    Tvam = (decimal)InvoiceHeader.SumMaliat,
                    Todam = (decimal)InvoiceHeader.SumSaierMaliat,
                    Tbill = (decimal)InvoiceHeader.SumInvoice,
                    Tax17 = decimal.Parse(InvoiceHeader.Tax17.ToString())
                };
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات سرآمد صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-----------------
            try
            {
                foreach (var item in InvoiceBody)
                {
                    // Consfee, Spro, Bros and Tcpbs come from the same row fields as in SendTala.
                    InvoiceBodyDto bodyRowDto = new InvoiceBodyDto
                    {
                        Sstid = item.KalaIdTax,
                        Sstt = item.KalaName,
                        Am = (decimal)item.Tedad,
                        Mu = item.VahedId.ToString(),
                        Fee = (decimal)item.Mablagh,
                        Prdis = (decimal)item.MabGhablTakhfif,
                        Dis = (decimal)item.MabTakhfif,
                        Adis = (decimal)item.MabBaadTakhfif,
                        Vra = (decimal)item.NerkhMaliat,
                        Vam = (decimal)item.MabMaliat,
                        Odt = item.MozooSaierMaliat,
                        Odr = (decimal)item.NerkhSaierMaliat,
                        Odam = (decimal)item.MabSaierMaliat,
                        Olt = item.MozooSaierVojooh,
                        Olr = (decimal)item.NerkhSaierVojooh,
                        Olam = (decimal)item.MabSaierVojooh,
                        Consfee = (decimal)item.OjratSakht,
                        Spro = (decimal)item.SoodForooshande,
                        Bros = (decimal)item.HagholAmal,
                        Tcpbs = (decimal)item.SumOjrat,
                        Bsrn = item.HagholAmalId,
                        Tsstam = (decimal)item.SumMablagh
                    };
                    bodyDto.Add(bodyRowDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات بدنه صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-------------
            try
            {
                foreach (var item in InvoicePay)
                {
                    PaymentDto payDto = new PaymentDto
                    {
                        Iinn = item.NumSwich == "" ? null : item.NumSwich,
                        Acn = item.NumPazirande == "" ? null : item.NumPazirande,
                        Trmn = item.NumPayane == "" ? null : item.NumPayane,
                        Pmt = item.KindPardakht,
                        Trn = item.NumPeygiri == "" ? null : item.NumPeygiri,
                        Pcn = item.NumKart == "" ? null : item.NumKart,
                        Pid = item.NationalCode == "" ? null : item.NationalCode,
                        Pv = (long)item.SumPay
                    };
                    paymentDto.Add(payDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات پرداخت صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

            var dto = new List<InvoiceDto>
            {
                new InvoiceDto { Body = bodyDto, Header = headerDto, Payments = paymentDto }
            };
            //----------------------------
            try
            {
                if (SaveInvoice)
                {
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در در نرم افزار ذخیره گردید" + Environment.NewLine + "توجه داشته باشید صورت حساب به سامانه ارسال نشده است و فقط در نرم افزار ذخیره شده و برای ارسال باید مجدد آن را باز کرده و ارسال صورت حساب را انتخاب کنید", iconPath: "success").ShowDialog();
                }
                else
                {

                    var clsPacketResponses = TaxApiService.Instance.TaxApis.SendInvoices(dto);
                    var _PacketResponse = clsPacketResponses.Body.Result.First();

                    InvoiceHeader.RefrenceId = _PacketResponse.ReferenceNumber;
                    InvoiceHeader.UId = _PacketResponse.Uid;
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در سامانه مودیان ثبت گردید" + Environment.NewLine + "لطفا کارپوشه خود را بررسی و از صحت اطلاعات اطمینان حاصل نمایید", iconPath: "success").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ارسال اطلاعات به سامانه" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            try
            {

                SaveToDatabaseInvoice();

            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ثبت اطلاعات در دیتابیس داخلی نرم افزار" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

        }
        /// <summary>
        /// For Kind 3 no body rows are converted: bodyDto is passed as it stands, and the header
        /// carries only Taxid, Inty, Inno, Tins and Tbill. The payments make up the content, which
        /// CheckInputs required to be non-empty.
        /// </summary>
        private void SendKind3()
        {
            //----------------
            try
            {
                long maxRadifInvoice = 0;
                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    if (IDInvoice == 0)
                        maxRadifInvoice = db.InvoiceRepository.GetMaxRadif();
                    else
                        maxRadifInvoice = InvoiceHeader.Radif;
                }
                // The same header fields are read from the controls as in the other methods, so
                // the Olgoo, Mozoo and Parvaz combos still need a selection even though HidByOlgoo
                // hides them for Kind 3.
                InvoiceHeader.Code = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text));
                InvoiceHeader.Kind = (int)cbxKind.SelectedValue;
                InvoiceHeader.Olgoo = (int)cbxOlgoo.SelectedValue;
                InvoiceHeader.Mozoo = (int)cbxMozoo.SelectedValue;
                InvoiceHeader.KindParvaz = (int)cbxKindParvaz.SelectedValue;
                InvoiceHeader.Tax17 = double.Parse(Utilities.ZeroIfEmpty(txtTax17.Text));
                InvoiceHeader.SabtGharardadId = txtSabtGharardadId.Text;
                if ((int)cbxMozoo.SelectedValue > 1 && cbxMarja.SelectedValue == null && cbxMarja.Text != null)
                    InvoiceHeader.Marja = cbxMarja.Text;

                DateTime dt = Utilities.ConvertToMiladiWithTimeText(txtDate.Text);
                var unixTimestampMilisec = new DateTimeOffset(dt).ToUnixTimeMilliseconds();
                InvoiceHeader.DateSodoorInvoice = txtDate.Text;
                InvoiceHeader.DateSodoorInvoiceMiladi = dt.ToString("yyyy/MM/dd HH:mm:ss");
                InvoiceHeader.DateIjadInvoice = Utilities.ConvertToShamsiText(DateTime.Now);
                InvoiceHeader.DateIjadInvoiceMiladi = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                var unixTimestampMilisec2 = new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds();

                var dateTime = DateTimeOffset.FromUnixTimeMilliseconds(unixTimestampMilisec).LocalDateTime;
                string iYear;
                iYear = dateTime.Year.ToString().Substring(0, 1);
                if (iYear == "1")
                {
                    dateTime = Utilities.ConvertToMiladi(dateTime);
                    InvoiceHeader.DateSodoorInvoiceMiladi = Utilities.ConvertToMiladi(dt).ToString("yyyy/MM/dd HH:mm:ss");
                }
                var unixTimestampMilisec3 = new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
                var taxId = TaxApiService.Instance.TaxIdGenerator.GenerateTaxId(InvoiceHeader.IdTaxCompany, maxRadifInvoice, dateTime);
                InvoiceHeader.Tasvie = 3;
                InvoiceHeader.TaxId = taxId;
                string Header_inno;
                Header_inno = long.Parse(Utilities.ZeroIfEmpty(txtCode.Text)).ToString("D10");
                // Indatim and Indati2m are computed above but not put into this header.
                headerDto = new InvoiceHeaderDto
                {
                    Taxid = taxId,
                    Inty = InvoiceHeader.Kind,
                    Inno = Header_inno,
                    Tins = InvoiceHeader.CodeEghtesadiCompany,
                    Tbill = (decimal)InvoiceHeader.SumInvoice,
                };
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات سرآمد صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            //-------------
            try
            {
                // The payment mapping is the same as in the other methods, including the
                // truncation of Pv to whole units.
                foreach (var item in InvoicePay)
                {
                    PaymentDto payDto = new PaymentDto
                    {
                        Iinn = item.NumSwich == "" ? null : item.NumSwich,
                        Acn = item.NumPazirande == "" ? null : item.NumPazirande,
                        Trmn = item.NumPayane == "" ? null : item.NumPayane,
                        Pmt = item.KindPardakht,
                        Trn = item.NumPeygiri == "" ? null : item.NumPeygiri,
                        Pcn = item.NumKart == "" ? null : item.NumKart,
                        Pid = item.NationalCode == "" ? null : item.NationalCode,
                        Pv = (long)item.SumPay
                    };
                    paymentDto.Add(payDto);
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در تبدیل اطلاعات پرداخت صورت حساب" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

            var dto = new List<InvoiceDto>
            {
                new InvoiceDto { Body = bodyDto, Header = headerDto, Payments = paymentDto }
            };
            //----------------------------
            try
            {
                if (SaveInvoice)
                {
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در در نرم افزار ذخیره گردید" + Environment.NewLine + "توجه داشته باشید صورت حساب به سامانه ارسال نشده است و فقط در نرم افزار ذخیره شده و برای ارسال باید مجدد آن را باز کرده و ارسال صورت حساب را انتخاب کنید", iconPath: "success").ShowDialog();
                }
                else
                {
                    var clsPacketResponses = TaxApiService.Instance.TaxApis.SendInvoices(dto);
                    var _PacketResponse = clsPacketResponses.Body.Result.First();

                    InvoiceHeader.RefrenceId = _PacketResponse.ReferenceNumber;
                    InvoiceHeader.UId = _PacketResponse.Uid;
                    if (SendAllAuto == false)
                        new winMessageDialog(isConfirm: false, title: "عملیات موفق", message: "صورت حساب با موفقیت در سامانه مودیان ثبت گردید" + Environment.NewLine + "لطفا کارپوشه خود را بررسی و از صحت اطلاعات اطمینان حاصل نمایید", iconPath: "success").ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ارسال اطلاعات به سامانه" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }
            try
            {

                SaveToDatabaseInvoice();
            }
            catch (Exception ex)
            {
                new winMessageDialog(isConfirm: false, title: "خطا", message: "خطا در ثبت اطلاعات در دیتابیس داخلی نرم افزار" + Environment.NewLine + ex.Message, iconPath: "error").ShowDialog();
                return;
            }

        }
        //------------------------------------------------------
        private void SaveToDatabaseInvoice()
        {
            // All header and row writes share one UnitOfWork, disposed when the method ends.
            using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
            {
                int status = 0;
                long maxRadifInvoice;
                // A new invoice takes GetMaxRadif, the same call its Send method made just before.
                // An existing invoice reuses its Radif, and its old detail and payment rows are
                // deleted and saved first, so the rows written below replace them instead of
                // adding to them.
                if (IDInvoice == 0)
                    maxRadifInvoice = db.InvoiceRepository.GetMaxRadif();
                else
                {
                    maxRadifInvoice = InvoiceHeader.Radif;
                    db.InvoiceDetailRepository.DeleteByIdInvoice(IDInvoice);
                    db.InvoiceDetailRepository.Save();
                    //-------------------------
                    db.InvoicePayRepository.DeleteByIdInvoice(IDInvoice);
                    db.InvoicePayRepository.Save();
                }
                // Status is 3 for a local save and 0 after a send; the value copied by
                // FillInvoiceAllInfo is not used.
                if (SaveInvoice == true)
                    status = 3;

                // Every stored column comes from InvoiceHeader except CodeParvaneGomroki and
                // ShomareGhabz, which are read from their text boxes. Radif is narrowed from long
                // to int.
                InvoiceModel newInvoice = new InvoiceModel()
                {
                    Radif = (int)maxRadifInvoice,
                    CustomerCode = InvoiceHeader.IDCustomer,
                    Code = InvoiceHeader.Code,
                    Marja = InvoiceHeader.Marja,
                    SabtGharardadId = InvoiceHeader.SabtGharardadId,
                    DateSodoorInvoice = InvoiceHeader.DateSodoorInvoice,
                    DateSodoorInvoiceMiladi = InvoiceHeader.DateSodoorInvoiceMiladi,
                    DateIjadInvoice = InvoiceHeader.DateIjadInvoice,
                    DateIjadInvoiceMiladi = InvoiceHeader.DateIjadInvoiceMiladi,
                    Kind = InvoiceHeader.Kind,
                    Olgoo = InvoiceHeader.Olgoo,
                    Mozoo = InvoiceHeader.Mozoo,
                    Tasvie = InvoiceHeader.Tasvie,
                    KindParvaz = InvoiceHeader.KindParvaz,
                    Tax17 = InvoiceHeader.Tax17,
                    CodeParvaneGomroki = txtCodeParvaneGomroki.Text,
                    ShomareGhabz = txtShomareGhabz.Text,
                    SumMabGhablTakhfif = InvoiceHeader.SumMabGhablTakhfif,
                    SumTakhfif = InvoiceHeader.SumTakhfif,
                    SumMabBaadTakhfif = InvoiceHeader.SumMabBaadTakhfif,
                    SumMaliat = InvoiceHeader.SumMaliat,
                    SumSaierMaliat = InvoiceHeader.SumSaierMaliat,
                    SumInvoice = InvoiceHeader.SumInvoice,
                    SumNaghd = InvoiceHeader.SumNaghd,
                    SumNesie = InvoiceHeader.SumNesie,
                    SumMaliatAzPardakht = InvoiceHeader.SumMaliatAzPardakht,
                    KootazhId = InvoiceHeader.KootazhId,
                    KootazhDate = InvoiceHeader.KootazhDate,
                    SumVaznKhales = InvoiceHeader.SumVaznKhales,
                    SumArzeshArzi = InvoiceHeader.SumArzeshArzi,
                    SumArzeshRiali = InvoiceHeader.SumArzeshRiali,
                    Status = status,
                    TaxId = InvoiceHeader.TaxId,
                    RefrenceId = InvoiceHeader.RefrenceId,
                    UId = InvoiceHeader.UId,
                };
                // IDInvoice 0 inserts a new row; otherwise the ID is set and the stored row
                // updated.
                if (IDInvoice == 0)
                {
                    db.InvoiceRepository.Insert(newInvoice);
                }
                else
                {
                    newInvoice.ID = IDInvoice;
                    db.InvoiceRepository.Update(newInvoice);
                }
                // Save runs before the child rows are built because each of them copies
                // newInvoice.ID.
                db.InvoiceRepository.Save();
                foreach (var item in InvoiceBody)
                {
                    // Rows are stored with the Radif assigned by the change handler and with the
                    // Naghd and SumMaliatAzPardakht values the Send method computed, and each
                    // insert is saved on its own.
                    InvoiceDetailModel newInvoiceDetail = new InvoiceDetailModel()
                    {
                        IDInvoice = newInvoice.ID,
                        Radif = item.Radif,
                        IDKala = item.IDKala,
                        Tedad = item.Tedad,
                        VaznKhales = item.VaznKhales,
                        Mablagh = item.Mablagh,
                        MizanArz = item.MizanArz,
                        NoeArz = item.NoeArz,
                        NerkhArzBaRial = item.NerkhArzBaRial,
                        ArzeshRiali = item.ArzeshRiali,
                        ArzeshArzi = item.ArzeshArzi,
                        MabGhablTakhfif = item.MabGhablTakhfif,
                        MabTakhfif = item.MabTakhfif,
                        MabBaadTakhfif = item.MabBaadTakhfif,
                        MabMaliat = item.MabMaliat,
                        MabSaierMaliat = item.MabSaierMaliat,
                        MabSaierVojooh = item.MabSaierVojooh,
                        OjratSakht = item.OjratSakht,
                        SoodForooshande = item.SoodForooshande,
                        HagholAmal = item.HagholAmal,
                        SumOjrat = item.SumOjrat,
                        Naghd = item.Naghd,
                        SumMaliatAzPardakht = item.SumMaliatAzPardakht,
                        HagholAmalId = item.HagholAmalId,
                        SumMablagh = item.SumMablagh,
                        DiffBuySellArz = item.DiffBuySellArz
                    };
                    db.InvoiceDetailRepository.Insert(newInvoiceDetail);
                    db.InvoiceDetailRepository.Save();
                }
                // Payment rows follow the same pattern, one save per row.
                foreach (var item in InvoicePay)
                {
                    InvoicePayModel newInvoicePay = new InvoicePayModel()
                    {
                        IDInvoice = newInvoice.ID,
                        Radif = item.Radif,
                        NumSwich = item.NumSwich,
                        NumPazirande = item.NumPazirande,
                        NumPayane = item.NumPayane,
                        KindPardakht = item.KindPardakht,
                        NumPeygiri = item.NumPeygiri,
                        NumKart = item.NumKart,
                        NationalCode = item.NationalCode,
                        DatePay = item.DatePay,
                        SumPay = item.SumPay
                    };
                    db.InvoicePayRepository.Insert(newInvoicePay);
                    db.InvoicePayRepository.Save();
                }
            }
            // Reached only when every write above finished without an exception, so the caller can
            // treat it as proof the invoice is stored.
            invoiceSaved = true;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            // The main window's left edge and bottom are read before any change so the shrunk
            // strip can be placed against them.
            var mainWindowLeft = System.Windows.Application.Current.MainWindow.Left;
            var mainWindowBottom = System.Windows.Application.Current.MainWindow.Top + System.Windows.Application.Current.MainWindow.ActualHeight;
            // When shrunk, the click restores the 1020 by 750 size and re-centres only when the
            // restored window would extend past the primary screen.
            if (minimized)
            {
                icoMinimize.Kind = MahApps.Metro.IconPacks.PackIconMaterialKind.WindowMinimize;
                Height = 750;
                Width = 1020;

                double screenWidth = SystemParameters.PrimaryScreenWidth;
                double screenHeight = SystemParameters.PrimaryScreenHeight;

                double left = this.Left;
                double top = this.Top;

                double width = this.Width;
                double height = this.Height;

                // For a 1920 by 1080 screen, the centre position is (1920 / 2 − 1020 / 2, 1080 / 2
                // − 750 / 2) = (450, 165).
                double centerx = (screenWidth / 2) - (width / 2);
                double centery = (screenHeight / 2) - (height / 2);

                // A window fully on screen keeps its position; only a window with an edge off
                // screen is moved to the centre.
                if (left < 0 || top < 0 || left + width > screenWidth || top + height > screenHeight)
                {
                    Left = centerx;
                    Top = centery;
                }

            }
            else
            {
                icoMinimize.Kind = MahApps.Metro.IconPacks.PackIconMaterialKind.WindowMaximize;
                // With the main window maximised the strip sits 10 pixels from the left and 70
                // pixels above the main window's height; otherwise it sits 50 pixels above the
                // main window's bottom, aligned with its left edge.
                if (System.Windows.Application.Current.MainWindow.WindowState == WindowState.Maximized)
                {
                    Left = 10;
                    Top = System.Windows.Application.Current.MainWindow.ActualHeight - 70;
                }
                else
                {
                    Left = mainWindowLeft;
                    Top = mainWindowBottom - 50;
                }
                Height = 50;
                Width = 250;
            }
            // The flag flips only after the size change, so the next click takes the opposite
            // branch.
            minimized = !minimized;
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The keys call the click handlers directly, so the IsEnabled and Visibility of the
            // matching buttons are not checked: Escape closes, F4 and F5 open the detail and
            // payment dialogs, F11 saves and F12 sends.
            if (e.Key == Key.Escape)
            {
                btnExit_Click(sender, e);
                // Marking each handled key stops it from reaching the focused control after the
                // action has run.
                e.Handled = true;
            }
            if (e.Key == Key.F4)
            {
                btnAddDetail_Click(sender, e);
                e.Handled = true;
            }
            if (e.Key == Key.F5)
            {
                btnAddPay_Click(sender, e);
                e.Handled = true;
            }
            if (e.Key == Key.F11)
            {
                btnSave_Click(sender, e);
                e.Handled = true;
            }
            if (e.Key == Key.F12)
            {
                btnSend_Click(sender, e);
                e.Handled = true;
            }
        }
    }

}
