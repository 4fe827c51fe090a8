/*
 * Implements a WPF dialog that adds a payment to an open AddInvoice window's InvoicePay
 * collection, or replaces an existing one there. The caller sets the public fields and then calls
 * OpenForm. OpenForm loads the payment kinds, pre-fills the inputs when editing, and collapses the
 * optional detail inputs unless KindInvoice is 3. Saving, through the add button or F12, runs
 * CheckInputData first. It then builds an InvoicePayViewModel from the inputs and either appends
 * it (IDPay 0) or overwrites the entry at IndexPayForUpdate.
 */
using SymeNia.Models;
using SymeNia.UtilityPages;
using SymeNia.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.IconPacks;
using SymeNia.MainPages;
namespace SymeNia.AddPages
{
    /// <summary>
    /// Interaction logic for addInvoicePay.xaml
    /// </summary>
    public partial class AddInvoicePay : Window
    {
        /// <summary>
        /// IDPay works only as a mode switch: 0 means add, and anything else means edit. For edits,
        /// IndexPayForUpdate must be a valid position in the invoice window's InvoicePay
        /// collection. When KindInvoice is 3, every detail input becomes required.
        /// </summary>
        public int IDPay, KindInvoice, IndexPayForUpdate;
        /// <summary>
        /// Must be non-null whenever IDPay is not 0, because FillInputs and the edit branch of
        /// btnAddPay_Click read it without a null guard.
        /// </summary>
        public InvoicePayViewModel payForUpdate;
        /// <summary>
        /// Tracks whether the optional inputs are currently shown, so the toggle button knows which
        /// way to flip.
        /// </summary>
        bool showItems = false;
        /// <summary>
        /// When true, a successful add shows no success notification.
        /// </summary>
        public bool fromExcel;
        private static readonly Regex _regex = new Regex("[^0-9.-]+");
        public AddInvoicePay()
        {
            InitializeComponent();
            // Sets the window's Name at runtime; txtDatePay_GotFocus passes this same value to
            // winDatePicker.
            Name = "winAddInvoicePay";
        }

        /// <summary>
        /// Call only after IDPay, KindInvoice, payForUpdate and IndexPayForUpdate are set, since
        /// each step below reads them.
        /// </summary>
        public void OpenForm()
        {
            FillKind();

            if (IDPay != 0)
            {
                // Runs after FillKind so the combo box already holds its items when FillInputs
                // assigns SelectedValue.
                FillInputs();
            }

            HideInputs();

          cbxKindSelect.Focus();

        }

        void HideInputs()
        {
            // For KindInvoice 3 the toggle button is hidden, so the detail inputs keep whatever
            // visibility they already have and stay reachable for the required checks.
            if (KindInvoice != 3)
            { 
                btnShowHideInputs.Visibility = Visibility.Visible;
                btnShowHideInputs.ToolTip = "نمایش آیتم های اختیاری";

                lblDatePay.Visibility = Visibility.Collapsed;
                txtDatePay.Visibility = Visibility.Collapsed;
                lblNumKart.Visibility = Visibility.Collapsed;
                txtNumKart.Visibility = Visibility.Collapsed;
                lblNumPeygiri.Visibility = Visibility.Collapsed;
                txtNumPeygiri.Visibility = Visibility.Collapsed;
                lblNationalCode.Visibility = Visibility.Collapsed;
                txtNationalCode.Visibility = Visibility.Collapsed;
                lblNumSwich.Visibility = Visibility.Collapsed;
                txtNumSwich.Visibility = Visibility.Collapsed;
                lblNumPazirande.Visibility = Visibility.Collapsed;
                txtNumPazirande.Visibility = Visibility.Collapsed;
                lblNumPayane.Visibility = Visibility.Collapsed;
                txtNumPayane.Visibility = Visibility.Collapsed;

                // Resets the toggle state to match the collapsed inputs, so the next toggle click
                // shows them.
                showItems = false;
            }
            else
                btnShowHideInputs.Visibility = Visibility.Collapsed;
        }

        void FillInputs()
        {
            // Accessed without ?., so a null payForUpdate throws here before the null-conditional
            // reads below are reached.
            cbxKindSelect.SelectedValue = payForUpdate.KindPardakht;
            txtDatePay.Text = payForUpdate?.DatePay;
            txtSumPay.Text = payForUpdate.SumPay.ToString();
            txtNumKart.Text = payForUpdate?.NumKart;
            txtNumPeygiri.Text = payForUpdate?.NumPeygiri;
            txtNationalCode.Text = payForUpdate?.NationalCode;
            txtNumSwich.Text = payForUpdate?.NumSwich;
            txtNumPazirande.Text = payForUpdate?.NumPazirande;
            txtNumPayane.Text = payForUpdate?.NumPayane;
        }

        void ClearInputs()
        {
            txtDatePay.Text = "";
            txtSumPay.Text = "";
            txtNumKart.Text = "";
            txtNumPeygiri.Text = "";
            txtNationalCode.Text = "";
            txtNumSwich.Text = "";
            txtNumPazirande.Text = "";
            txtNumPayane.Text = "";
        }

        void FillKind()
        {
            using (UnitOfWork unit = new UnitOfWork(AppSetting.DbName))
            {
                // ToList materializes the rows before the UnitOfWork is disposed at the end of the
                // using block.
                var query = unit.KindPardakhtRepository.GetAll().ToList();
                cbxKindSelect.DisplayMemberPath = "KindName";
                cbxKindSelect.SelectedValuePath = "ID";
                dsKind.ItemsSource = query;

                // Selects the first payment kind by default. If the list is empty, nothing is
                // selected, and CheckInputData will then block saving.
                cbxKindSelect.SelectedIndex = 0;
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // DragMove is only called with the left button down, which is the state WPF
                // requires for it.
                DragMove();
            }
        }

        public void btnAddPay_Click(object sender, RoutedEventArgs e)
        {
            // CheckInputData shows its own dialog and moves focus, so this method simply stops
            // when it returns false.
            if (!CheckInputData())
                return;

            try
            {
                var kind = cbxKindSelect.SelectedItem as KindPardakhtModel;
                string kindName = kind?.KindName ?? "";

                var pay = new InvoicePayViewModel()
                {
                    KindPardakht = (int)cbxKindSelect.SelectedValue,
                    KindPardakhtName = kindName,
                    DatePay = txtDatePay.Text,
                    SumPay = double.Parse(txtSumPay.Text),
                    NumKart = txtNumKart.Text,
                    NumPeygiri = txtNumPeygiri.Text,
                    NationalCode = txtNationalCode.Text,
                    NumSwich = txtNumSwich.Text,
                    NumPazirande = txtNumPazirande.Text,
                    NumPayane = txtNumPayane.Text
                };


                // Uses the first open AddInvoice window. If none is open, invPay is null, nothing
                // is saved, and this dialog stays open with no message.
                var invoiceWindow = Application.Current.Windows.OfType<AddInvoice>().FirstOrDefault();
                ObservableCollection<InvoicePayViewModel> invPay = invoiceWindow?.InvoicePay;

                if (invPay != null)
                {
                    if (IDPay == 0)
                    {
                        invPay.Add(pay);
                        // In add mode the dialog stays open and is cleared, so several payments
                        // can be entered in a row, with focus returned to the amount box.
                        ClearInputs();

                        if (!fromExcel)
                        {
                            new winNotification("پرداخت جدید با موفقیت در صورت حساب افزوده شد", "success")
                            {
                                ShowInTaskbar = false,
                                Owner = Application.Current.MainWindow
                            }.Show();
                        }
                        txtSumPay.Focus();
                    }
                    else
                    {
                        // Keeps the original Radif so the replaced entry keeps its row number. The
                        // dialog then closes, because editing handles one payment per open.
                        pay.Radif = payForUpdate.Radif;
                        invPay[IndexPayForUpdate] = pay;
                        Close();
                    }
                }

            }
            catch (FormatException f)
            {
                new winMessageDialog(false, "خطا", "مقدار مبلغ وارد شده معتبر نیست" + Environment.NewLine + f.Message, "error").ShowDialog();
            }
            catch (Exception exp)
            {
                new winMessageDialog(false, "خطا", "خطای ثبت اطلاعات" + Environment.NewLine + exp.Message, "error").ShowDialog();
            }
        }

        /// <summary>
        /// Checks inputs in screen order and stops at the first failure, showing one dialog and
        /// focusing that input. For every input, only the exact texts "" and "0" count as missing.
        /// </summary>
        bool CheckInputData()
        {
            if (cbxKindSelect.SelectedValue == null)
            {
                new winMessageDialog(false, "اطلاعیه", "لطفا روش پرداخت را انتخاب نمایید", "info").ShowDialog();
                Keyboard.Focus(cbxKindSelect);
                return false;
            }

            if (txtSumPay.Text == "0" || txtSumPay.Text == "")
            {
                new winMessageDialog(false, "اطلاعیه", "لطفا مبلغ پرداخت را وارد نمایید", "info").ShowDialog();
                Keyboard.Focus(txtSumPay);
                return false;
            }

            // The seven detail inputs are required only for KindInvoice 3. For any other kind they
            // are optional and may be left empty.
            if (KindInvoice == 3)
            {
                if (txtDatePay.Text == "0" || txtDatePay.Text == "")
                {
                    new winMessageDialog(false, "اطلاعیه", "لطفا تاریخ را وارد نمایید", "info").ShowDialog();
                    Keyboard.Focus(txtDatePay);
                    return false;
                }

                if (txtNumKart.Text == "0" || txtNumKart.Text == "")
                {
                    new winMessageDialog(false, "اطلاعیه", "لطفا شماره کارت پرداخت کننده را وارد نمایید", "info").ShowDialog();
                    Keyboard.Focus(txtNumKart);
                    return false;
                }

                if (txtNumPeygiri.Text == "0" || txtNumPeygiri.Text == "")
                {
                    new winMessageDialog(false, "اطلاعیه", "لطفا شماره پیگیری/شماره مرجع را وارد نمایید", "info").ShowDialog();
                    Keyboard.Focus(txtNumPeygiri);
                    return false;
                }

                if (txtNationalCode.Text == "0" || txtNationalCode.Text == "")
                {
                    new winMessageDialog(false, "اطلاعیه", "لطفا شماره ملی پرداخت کننده را وارد نمایید", "info").ShowDialog();
                    Keyboard.Focus(txtNationalCode);
                    return false;
                }

                if (txtNumSwich.Text == "0" || txtNumSwich.Text == "")
                {
                    new winMessageDialog(false, "اطلاعیه", "لطفا شماره سوییچ پرداخت را وارد نمایید", "info").ShowDialog();
                    Keyboard.Focus(txtNumSwich);
                    return false;
                }

                if (txtNumPazirande.Text == "0" || txtNumPazirande.Text == "")
                {
                    new winMessageDialog(false, "اطلاعیه", "لطفا شماره پذیرنده فروشگاهی را وارد نمایید", "info").ShowDialog();
                    Keyboard.Focus(txtNumPazirande);
                    return false;
                }

                if (txtNumPayane.Text == "0" || txtNumPayane.Text == "")
                {
                    new winMessageDialog(false, "اطلاعیه", "لطفا شماره پایانه را وارد نمایید", "info").ShowDialog();
                    Keyboard.Focus(txtNumPayane);
                    return false;
                }

            }

            return true;
        }

        private void txtSumPay_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Cancels any typed chunk containing a character other than a digit or '.', so typing
            // "5" is accepted while "a" or "-" is dropped.
            Regex regex = new Regex("[^0-9.]+"); //regex that matches disallowed text
            e.Handled = regex.IsMatch(e.Text);
        }

        private void btnShowHideInputs_Click(object sender, RoutedEventArgs e)
        {
            Visibility visi;

            if (showItems)
            {
                visi = Visibility.Collapsed;
                btnShowHideInputs.ToolTip = "نمایش آیتم های اختیاری";
                icoShowHide.Kind = PackIconMaterialKind.ChevronDown;
            }
            else
            {
                visi = Visibility.Visible;
                btnShowHideInputs.ToolTip = "مخفی کردن آیتم های اختیاری";
                icoShowHide.Kind = PackIconMaterialKind.ChevronUp;
            }

            // Flips the state after choosing the visibility, so a click from hidden (false) shows
            // all fourteen controls and sets the state to true.
            showItems = !showItems;

            lblDatePay.Visibility = visi;
            txtDatePay.Visibility = visi;
            lblNumKart.Visibility = visi;
            txtNumKart.Visibility = visi;
            lblNumPeygiri.Visibility = visi;
            txtNumPeygiri.Visibility = visi;
            lblNationalCode.Visibility = visi;
            txtNationalCode.Visibility = visi;
            lblNumSwich.Visibility = visi;
            txtNumSwich.Visibility = visi;
            lblNumPazirande.Visibility = visi;
            txtNumPazirande.Visibility = visi;
            lblNumPayane.Visibility = visi;
            txtNumPayane.Visibility = visi;
        }

        private void txtDatePay_GotFocus(object sender, RoutedEventArgs e)
        {
            // Converts the current date text with ConvertToMiladiWithTimeText and passes it to the
            // modal winDatePicker as its starting value, along with this window's Name and the
            // date box's name.
            var d = Utilities.ConvertToMiladiWithTimeText(txtDatePay.Text);
            new winDatePicker(Name, txtDatePay.Name, d) { Owner = this }.ShowDialog();
        }

        public void cbxKindChangeValu(long code)
        {
            // Unlike FillInputs, a code of 0 clears the selection rather than selecting an ID,
            // which makes CheckInputData ask for a payment method again.
            cbxKindSelect.SelectedValue = code != 0 ? (int?)code : null;
        }

        private void txtDatePay_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Also opens the picker on mouse down, so clicking a date box that already has focus
            // still opens it.
            txtDatePay_GotFocus(sender, e);
        }

        /// <summary>
        /// Uses the preview event so Escape and F12 are caught here before the focused control can
        /// handle them.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                btnExit_Click(sender, e);
                e.Handled = true;
            }

            if (e.Key == Key.F12)
            {
                // F12 runs the same path as the add button, including validation, so it can add or
                // update without clicking.
                btnAddPay_Click(sender, e);
                e.Handled = true;
            }
        }
    }
}
