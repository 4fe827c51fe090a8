/*
 * Dialog that adds or edits one line of an invoice. The user picks an active KalaModel from a
 * combo box and types quantities and amounts; the window derives the remaining amount fields and
 * stores the result as an InvoiceDetailViewModel in the InvoiceBody of the open AddInvoice window.
 * The caller sets KindInvoice and OlgooInvoice, plus IDDetail, detailForUpdate and
 * IndexDetailForUpdate when editing, and then calls OpenForm, which loads the combo items,
 * collapses fields that do not apply and prefills the inputs. Picking a kala loads its rates and
 * sets the kala field, which ChangeValues needs before it computes anything. ChangeValues then
 * runs one Calc method chosen by KindInvoice and OlgooInvoice, and every derived value lives only
 * as text in the boxes, parsed again at each step.
 */
using System;
using SymeNia.Models;
using System.Windows;
using System.Linq;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using SymeNia.ViewModels;
using SymeNia.MainPages;

namespace SymeNia.AddPages
{
    /// <summary>
    /// Interaction logic for AddInvoiceDetail.xaml
    /// </summary>
    public partial class AddInvoiceDetail : Window
    {
        /// <summary>
        /// Items for the kala combo. FillKala replaces this collection with the active kala records
        /// and hands it to dsKala rather than to the combo directly.
        /// </summary>
        ObservableCollection<KalaModel> itemscbxKala = new ObservableCollection<KalaModel>();
        private static readonly Regex _regex = new Regex("[^0-9.-]+"); //regex that matches disallowed text
        /// <summary>
        /// Zero means add mode, where btnSave_Click appends a new line and keeps the window open.
        /// Any other value means edit mode, which prefills from detailForUpdate and replaces the
        /// line at IndexDetailForUpdate.
        /// </summary>
        public long IDDetail = 0;
        /// <summary>
        /// Together with OlgooInvoice, this chooses which fields HideByOlgoo collapses, which Calc
        /// method ChangeValues runs and which inputs CheckInputData requires. The shown code acts
        /// on kinds 1 and 2, and both values must be set before OpenForm.
        /// </summary>
        public int KindInvoice = 0;
        public int OlgooInvoice = 0;
        /// <summary>
        /// Position in the AddInvoice window's InvoiceBody that an edit overwrites; it is read only
        /// when IDDetail is nonzero.
        /// </summary>
        public int IndexDetailForUpdate = 0;
        /// <summary>
        /// Source values for edit mode. FillInputs reads them, and btnSave_Click copies their Radif
        /// onto the replacement line.
        /// </summary>
        public InvoiceDetailViewModel detailForUpdate;
        /// <summary>
        /// When true, adding a line shows no success notification.
        /// </summary>
        public bool fromExcel = false;
        /// <summary>
        /// Kala record for the current combo selection, loaded by cbxKalaSelectionChange; while it
        /// is null, ChangeValues computes nothing.
        /// </summary>
        KalaModel kala = new KalaModel();
        public AddInvoiceDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// FillKala runs first so the combo has items before FillInputs selects one by value.
        /// HideByOlgoo reads KindInvoice and OlgooInvoice, so the caller must set them before this
        /// call.
        /// </summary>
        public void OpenForm()
        {
            FillKala();
            HideByOlgoo();
            if (IDDetail != 0)
            {
                FillInputs();
            }
            cbxKalaSelect.Focus();
        }

        /// <summary>
        /// Requires detailForUpdate to be set. The combo value is set before the text boxes, so the
        /// rates loaded by the selection change are in place when ChangeValues runs at the end.
        /// </summary>
        private void FillInputs()
        {
            cbxKalaSelect.SelectedValue = detailForUpdate.IDKala;
            txtTedad.Text = detailForUpdate.Tedad.ToString();
            txtMablagh.Text = detailForUpdate.Mablagh.ToString();
            txtMabTakhfif.Text = detailForUpdate?.MabTakhfif.ToString();
            txtVaznKhales.Text = detailForUpdate?.VaznKhales.ToString();
            txtNoeArz.Text = detailForUpdate?.NoeArz;
            txtNerkhArzBaRial.Text = detailForUpdate?.NerkhArzBaRial.ToString();
            txtArzeshArzi.Text = detailForUpdate?.ArzeshArzi.ToString();
            txtHagholAmalId.Text = detailForUpdate?.HagholAmalId;
            txtOjratSakht.Text = detailForUpdate?.OjratSakht.ToString();
            txtSoodForooshande.Text = detailForUpdate?.SoodForooshande.ToString();
            txtHagholAmal.Text = detailForUpdate?.HagholAmal.ToString();
            txtDiffBuySellArz.Text = detailForUpdate?.DiffBuySellArz.ToString();
            ChangeValues();
        }

        /// <summary>
        /// The combo first moves to its first item, the inputs are emptied and recomputed, and then
        /// the selection and the kala field are cleared. After that, ChangeValues does nothing
        /// until another kala is picked.
        /// </summary>
        private void ClearInputs()
        {
            cbxKalaSelect.SelectedIndex = 0;
            txtTedad.Text = "";
            txtMablagh.Text = "";
            txtMabTakhfif.Text = "";
            txtVaznKhales.Text = "";
            txtNoeArz.Text = "";
            txtNerkhArzBaRial.Text = "";
            txtArzeshArzi.Text = "";
            txtHagholAmalId.Text = "";
            txtOjratSakht.Text = "";
            txtSoodForooshande.Text = "";
            txtHagholAmal.Text = "";
            txtDiffBuySellArz.Text = "";
            ChangeValues();
            cbxKalaSelect.SelectedValue = null;
            kala = null;
        }

        /// <summary>
        /// Collapses inputs that do not apply to the current KindInvoice and OlgooInvoice; nothing
        /// here makes a field visible again. Example: KindInvoice 1 with OlgooInvoice 2 hides
        /// VaznKhales, ArzeshArzi, OjratSakht, SoodForooshande and HagholAmal, but keeps NoeArz,
        /// NerkhArzBaRial and DiffBuySellArz visible.
        /// </summary>
        private void HideByOlgoo()
        {
            // VaznKhales and ArzeshArzi stay visible only for KindInvoice 1 with OlgooInvoice 7.
            if ((KindInvoice == 1 && (OlgooInvoice != 7)) || KindInvoice == 2)
            {
                lblVaznKhales.Visibility = Visibility.Collapsed;
                txtVaznKhales.Visibility = Visibility.Collapsed;
                lblArzeshArzi.Visibility = Visibility.Collapsed;
                txtArzeshArzi.Visibility = Visibility.Collapsed;
            }

            if (KindInvoice == 1 && OlgooInvoice == 5)
            {
                lblNoeArz.Visibility = Visibility.Collapsed;
                txtNoeArz.Visibility = Visibility.Collapsed;
                lblNerkhArzBaRial.Visibility = Visibility.Collapsed;
                txtNerkhArzBaRial.Visibility = Visibility.Collapsed;
            }

            // OjratSakht, SoodForooshande and HagholAmal stay visible only when OlgooInvoice is 3,
            // under either kind.
            if ((KindInvoice == 1 && OlgooInvoice != 3) || (KindInvoice == 2 && OlgooInvoice != 3))
            {
                lblOjratSakht.Visibility = Visibility.Collapsed;
                txtOjratSakht.Visibility = Visibility.Collapsed;
                lblSoodForooshande.Visibility = Visibility.Collapsed;
                txtSoodForooshande.Visibility = Visibility.Collapsed;
                lblHagholAmal.Visibility = Visibility.Collapsed;
                txtHagholAmal.Visibility = Visibility.Collapsed;
            }

            // MabTakhfif is hidden for OlgooInvoice 7 here and 6 below, yet CalcSaderat and
            // CalcHavapeyma still subtract whatever text it holds.
            if (KindInvoice == 1 && OlgooInvoice == 7)
            {
                lblMabTakhfif.Visibility = Visibility.Collapsed;
                txtMabTakhfif.Visibility = Visibility.Collapsed;
            }

            if (KindInvoice == 1 && OlgooInvoice == 6)
            {
                lblMabTakhfif.Visibility = Visibility.Collapsed;
                txtMabTakhfif.Visibility = Visibility.Collapsed;
            }

            // NoeArz and NerkhArzBaRial stay visible only for KindInvoice 1 with OlgooInvoice 2 or
            // 7; this also covers the OlgooInvoice 5 block above.
            if ((KindInvoice == 1 && (OlgooInvoice != 7 && OlgooInvoice != 2)) || KindInvoice == 2)
            {
                lblNoeArz.Visibility = Visibility.Collapsed;
                txtNoeArz.Visibility = Visibility.Collapsed;
                lblNerkhArzBaRial.Visibility = Visibility.Collapsed;
                txtNerkhArzBaRial.Visibility = Visibility.Collapsed;
            }

            // DiffBuySellArz stays visible only for KindInvoice 1 with OlgooInvoice 2, the one
            // case where CheckInputData requires it and CalcForushArzi reads it.
            if (KindInvoice == 2 ||  (KindInvoice == 1 && OlgooInvoice != 2))
            {
                lblDiffBuySellArz.Visibility = Visibility.Collapsed;
                txtDiffBuySellArz.Visibility = Visibility.Collapsed;
            }

        }
        /// <summary>
        /// Starts with MabGhablTakhfif = floor(Tedad × Mablagh), lets one Calc method fill the
        /// rest, then floors and regroups the shown totals. Empty boxes count as zero through
        /// Utilities.ZeroIfEmpty. A Calc method that resets an input calls back into this method,
        /// so one call can run the whole computation twice.
        /// </summary>
        public void ChangeValues()
        {
            try
            {
                if (kala != null)
                {
                    // Example: Tedad 3 and Mablagh 1500.5 give floor(4501.5) = 4501, shown as
                    // "4,501". The format's positive section groups thousands and keeps up to two
                    // decimals; its negative section drops decimals. Later double.Parse calls read
                    // these grouped strings back, because their default number style allows
                    // thousands separators.
                    txtMabGhablTakhfif.Text = Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtTedad.Text)) * double.Parse(Utilities.ZeroIfEmpty(txtMablagh.Text))).ToString("#,##0.##;-#,##0");

                    // Combinations not listed, such as KindInvoice 2 with OlgooInvoice 2, run no
                    // Calc method, so only MabGhablTakhfif and the reformatting below change.
                    switch (KindInvoice)
                    {
                        case 1:
                            switch (OlgooInvoice)
                            {
                                case 1: // فروش عادی
                                    CalcForush();
                                    break;
                                case 2: // فروش ارزی
                                    CalcForushArzi();
                                    break;
                                case 3: // طلا
                                    CalcTala();
                                    break;
                                case 4: // پیمانکاری
                                    CalcPeymankari();
                                    break;
                                case 5: // خدماتی
                                    CalcKhadamati();
                                    break;
                                case 6: // هواپیما
                                    CalcHavapeyma();
                                    break;
                                case 7: // صادرات
                                    CalcSaderat();
                                    break;
                            }
                            break;
                        case 2:
                            switch (OlgooInvoice)
                            {
                                case 1: // فروش
                                    CalcForush(); 
                                    break;
                                case 3: // طلا
                                    CalcTala(); 
                                    break;
                            }
                            break;
                    }
                    
                    // The Calc methods write plain ToString results that may carry fractions.
                    // These lines floor them and apply the grouped format; for example, a
                    // MabMaliat of 405.09 is shown as "405".
                    txtMabGhablTakhfif.Text = Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabGhablTakhfif.Text))).ToString("#,##0.##;-#,##0");
                    txtMabTakhfif.Text = Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabTakhfif.Text))).ToString("#,##0.##;-#,##0");
                    txtMabMaliat.Text = Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabMaliat.Text))).ToString("#,##0.##;-#,##0");
                    txtMabSaierMaliat.Text = Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabSaierMaliat.Text))).ToString("#,##0.##;-#,##0");
                    txtMabSaierVojooh.Text = Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabSaierVojooh.Text))).ToString("#,##0.##;-#,##0");
                    txtSumMablagh.Text = Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtSumMablagh.Text))).ToString("#,##0.##;-#,##0");

                }
            }
            catch (Exception ex)
            {
                // Reached when a box holds text that double.Parse cannot read, such as "1.2.3".
                // Fields written before the failure keep their new values, and the rest keep their
                // old ones.
                winMessageDialog win = new winMessageDialog(false, "خطا", "خطای اطلاعات ورودی" + Environment.NewLine + ex.Message, "error");
                win.ShowDialog();
            }
        }

        /// <summary>
        /// Used for OlgooInvoice 1 under either kind. MabBaadTakhfif = MabGhablTakhfif −
        /// MabTakhfif, each tax amount is its rate as a percent of that, MizanArz = Mablagh /
        /// NerkhArzBaRial, and SumMablagh is MabBaadTakhfif plus the three tax amounts. Example:
        /// 4501 − 501 gives 4000; with NerkhMaliat 9 and the other rates 0, MabMaliat is 360 and
        /// SumMablagh 4360.
        /// </summary>
        private void CalcForush()
        {
            txtMabBaadTakhfif.Text = (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabGhablTakhfif.Text))) - Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabTakhfif.Text)))).ToString("#,##0.##;-#,##0");
            // A negative result sets MabTakhfif to zero and reruns everything through
            // ChangeValues. With MabTakhfif at zero, the nested run makes MabBaadTakhfif equal to
            // MabGhablTakhfif, and this call then continues from that value.
            if (double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text)) < 0)
            {
                winMessageDialog win = new winMessageDialog(false, "هشدار", "مبلغ بعد از تخفیف نباید کمتر از صفر باشد", "warning");
                win.ShowDialog();
                txtMabTakhfif.Text = "0";
                ChangeValues();
            }

            txtMabMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();
            txtMabSaierMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();
            txtMabSaierVojooh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierVojooh.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();

            // The divisor is floored before the zero test, so a rate below 1, such as 0.5, counts
            // as zero and MizanArz becomes "0". Example: Mablagh 500000 at rate 50000 gives
            // MizanArz 10.
            if (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text))) != 0)
            {
                txtMizanArz.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMablagh.Text)) / Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text)))).ToString();
            }
            else
            {
                txtMizanArz.Text = "0";
            }

            txtSumMablagh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMabMaliat.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabSaierMaliat.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabSaierVojooh.Text))).ToString();
        }

        /// <summary>
        /// Used for KindInvoice 1 with OlgooInvoice 2. MabBaadTakhfif = floor(DiffBuySellArz) ×
        /// MizanArz − MabTakhfif, the taxes are taken on MabBaadTakhfif, and SumMablagh adds them
        /// to MabGhablTakhfif. Example: Tedad 100, Mablagh 50000, DiffBuySellArz 200 and
        /// NerkhMaliat 9 give MabGhablTakhfif 5,000,000, MabBaadTakhfif 20,000, MabMaliat 1,800 and
        /// SumMablagh 5,001,800.
        /// </summary>
        private void CalcForushArzi()
        {
            // Tedad becomes MizanArz and Mablagh becomes NerkhArzBaRial on every recompute, so the
            // NerkhArzBaRial that FillInputs loaded is replaced.
            txtMizanArz.Text = txtTedad.Text;
            txtNerkhArzBaRial.Text = txtMablagh.Text;
            txtMabGhablTakhfif.Text = Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMizanArz.Text)) * double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text))).ToString("#,##0.##;-#,##0");
            txtMabBaadTakhfif.Text = (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtDiffBuySellArz.Text)) * double.Parse(Utilities.ZeroIfEmpty(txtMizanArz.Text))) - Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabTakhfif.Text)))).ToString("#,##0.##;-#,##0");
            if (double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text)) < 0)
            {
                winMessageDialog win = new winMessageDialog(false, "هشدار", "مبلغ بعد از تخفیف نباید کمتر از صفر باشد", "warning");
                win.ShowDialog();
                txtMabTakhfif.Text = "0";
                ChangeValues();
            }

            txtMabMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();
            txtMabSaierMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();
            txtMabSaierVojooh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierVojooh.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();
            txtSumMablagh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMabMaliat.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabGhablTakhfif.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabSaierMaliat.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabSaierVojooh.Text))).ToString();
        }

        /// <summary>
        /// Used for OlgooInvoice 3 under either kind. SumOjrat is the floored sum of OjratSakht,
        /// SoodForooshande and HagholAmal, and MabBaadTakhfif = MabGhablTakhfif + SumOjrat −
        /// MabTakhfif. Example: MabGhablTakhfif 50000, SumOjrat 1000 and NerkhMaliat 1 give
        /// MabMaliat floor(90 + 500) = 590 and MabBaadTakhfif 51000.
        /// </summary>
        private void CalcTala()
        {
            // OjratSakht above the unit Mablagh is reset to zero after a warning, and the whole
            // computation reruns before this call goes on.
            if (double.Parse(Utilities.ZeroIfEmpty(txtOjratSakht.Text)) > double.Parse(Utilities.ZeroIfEmpty(txtMablagh.Text)))
            {
                winMessageDialog win = new winMessageDialog(false, "هشدار", "مبلغ اجرت ساخت باید کمتر از مبلغ واحد باشد", "warning");
                win.ShowDialog();
                txtOjratSakht.Text = "0";
                ChangeValues();
            }

            txtHagholAmal.Text = (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtHagholAmal.Text)))).ToString();
            txtSoodForooshande.Text = (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtSoodForooshande.Text)))).ToString();
            txtSumOjrat.Text = (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtOjratSakht.Text))) + Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtSoodForooshande.Text))) + Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtHagholAmal.Text)))).ToString();

            // MabMaliat is a fixed 9 percent of SumOjrat plus NerkhMaliat percent of
            // MabGhablTakhfif, floored once as a whole.
            txtMabMaliat.Text = Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtSumOjrat.Text)) * 9 / 100 + double.Parse(Utilities.ZeroIfEmpty(txtNerkhMaliat.Text)) * double.Parse(Utilities.ZeroIfEmpty(txtMabGhablTakhfif.Text)) / 100).ToString();
            txtOjratSakht.Text = (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtOjratSakht.Text)))).ToString();

            if (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text))) != 0)
            {
                txtMizanArz.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMablagh.Text)) / Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text)))).ToString();
            }
            else
            {
                txtMizanArz.Text = "0";
            }

            // The same negative rule as in CalcForush applies, with SumOjrat included in the
            // amount being checked.
            txtMabBaadTakhfif.Text = (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabGhablTakhfif.Text))) + Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtSumOjrat.Text))) - Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabTakhfif.Text)))).ToString("#,##0.##;-#,##0");
            if (double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text)) < 0)
            {
                winMessageDialog win = new winMessageDialog(false, "هشدار", "مبلغ بعد از تخفیف نباید کمتر از صفر باشد", "warning");
                win.ShowDialog();
                txtMabTakhfif.Text = "0";
                ChangeValues();
            }
            // Unlike the other methods, the two remaining tax amounts are based on SumOjrat only,
            // not on the line amount.
            txtMabSaierMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtSumOjrat.Text))) / 100).ToString();
            txtMabSaierVojooh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierVojooh.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtSumOjrat.Text))) / 100).ToString();

            txtSumMablagh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMabMaliat.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabSaierMaliat.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabSaierVojooh.Text))).ToString();
        }

        /// <summary>
        /// Used for KindInvoice 1 with OlgooInvoice 4, with the same steps and results as
        /// CalcForush.
        /// </summary>
        private void CalcPeymankari()
        {
            txtMabBaadTakhfif.Text = (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabGhablTakhfif.Text))) - Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabTakhfif.Text)))).ToString("#,##0.##;-#,##0");
            if (double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text)) < 0)
            {
                winMessageDialog win = new winMessageDialog(false, "هشدار", "مبلغ بعد از تخفیف نباید کمتر از صفر باشد", "warning");
                win.ShowDialog();
                txtMabTakhfif.Text = "0";
                ChangeValues();
            }

            txtMabMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();
            txtMabSaierMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();
            txtMabSaierVojooh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierVojooh.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();

            if (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text))) != 0)
            {
                txtMizanArz.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMablagh.Text)) / Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text)))).ToString();
            }
            else
            {
                txtMizanArz.Text = "0";
            }

            txtSumMablagh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMabMaliat.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabSaierMaliat.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabSaierVojooh.Text))).ToString();
        }

        /// <summary>
        /// Used for KindInvoice 1 with OlgooInvoice 5, again with the same steps and results as
        /// CalcForush.
        /// </summary>
        private void CalcKhadamati()
        {
            txtMabBaadTakhfif.Text = (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabGhablTakhfif.Text))) - Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabTakhfif.Text)))).ToString("#,##0.##;-#,##0");
            if (double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text)) < 0)
            {
                winMessageDialog win = new winMessageDialog(false, "هشدار", "مبلغ بعد از تخفیف نباید کمتر از صفر باشد", "warning");
                win.ShowDialog();
                txtMabTakhfif.Text = "0";
                ChangeValues();
            }

            txtMabMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();
            txtMabSaierMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();
            txtMabSaierVojooh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierVojooh.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();

            if(Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text))) != 0)
            {
                txtMizanArz.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMablagh.Text)) / Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text)))).ToString();
            }
            else
            {
                txtMizanArz.Text = "0";
            }

            txtSumMablagh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMabMaliat.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabSaierMaliat.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabSaierVojooh.Text))).ToString();
        }

        /// <summary>
        /// Used for KindInvoice 1 with OlgooInvoice 6. MabMaliat is taken on the floored unit
        /// Mablagh, while the other two tax amounts use MabBaadTakhfif. Example: Mablagh 2,000,000
        /// and NerkhMaliat 9 give MabMaliat 180,000 and SumMablagh 2,180,000.
        /// </summary>
        private void CalcHavapeyma()
        {
            txtMabBaadTakhfif.Text = (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabGhablTakhfif.Text))) - Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabTakhfif.Text)))).ToString("#,##0.##;-#,##0");
            if (double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text)) < 0)
            {
                winMessageDialog win = new winMessageDialog(false, "هشدار", "مبلغ بعد از تخفیف نباید کمتر از صفر باشد", "warning");
                win.ShowDialog();
                txtMabTakhfif.Text = "0";
                ChangeValues();
            }

            txtMabMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMablagh.Text))) / 100).ToString();
            txtMabSaierMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();
            txtMabSaierVojooh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierVojooh.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text))) / 100).ToString();

            if (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text))) != 0)
            {
                txtMizanArz.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMablagh.Text)) / Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text)))).ToString();
            }
            else
            {
                txtMizanArz.Text = "0";
            }

            // The total is Mablagh plus MabMaliat only, so Tedad, MabTakhfif and the other two tax
            // amounts do not affect it.
            txtSumMablagh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMablagh.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabMaliat.Text))).ToString();
        }

        /// <summary>
        /// Used for KindInvoice 1 with OlgooInvoice 7. MabBaadTakhfif is still computed and
        /// checked, but the taxes and SumMablagh are based on ArzeshRiali instead. Example: Tedad
        /// 10, Mablagh 1234.5 and NerkhMaliat 0 give ArzeshRiali 12345 and SumMablagh 12345.
        /// </summary>
        private void CalcSaderat()
        {
            txtMabBaadTakhfif.Text = (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabGhablTakhfif.Text))) - Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtMabTakhfif.Text)))).ToString("#,##0.##;-#,##0");
            if (double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text)) < 0)
            {
                winMessageDialog win = new winMessageDialog(false, "هشدار", "مبلغ بعد از تخفیف نباید کمتر از صفر باشد", "warning");
                win.ShowDialog();
                txtMabTakhfif.Text = "0";
                ChangeValues();
            }

            if (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text))) != 0)
            {
                txtMizanArz.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMablagh.Text)) / Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text)))).ToString();
            }
            else
            {
                txtMizanArz.Text = "0";
            }

            // ArzeshRiali = floor(Tedad × Mablagh), written first as the raw product and then
            // floored in place.
            txtArzeshRiali.Text = (double.Parse(Utilities.ZeroIfEmpty(txtTedad.Text)) * double.Parse(Utilities.ZeroIfEmpty(txtMablagh.Text))).ToString();
            txtArzeshRiali.Text = (Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtArzeshRiali.Text)))).ToString();
            txtMabMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtArzeshRiali.Text))) / 100).ToString();
            txtMabSaierMaliat.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierMaliat.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtArzeshRiali.Text))) / 100).ToString();
            txtMabSaierVojooh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierVojooh.Text)) * Math.Floor(double.Parse(Utilities.ZeroIfEmpty(txtArzeshRiali.Text))) / 100).ToString();

            txtSumMablagh.Text = (double.Parse(Utilities.ZeroIfEmpty(txtMabMaliat.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtArzeshRiali.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabSaierMaliat.Text)) + double.Parse(Utilities.ZeroIfEmpty(txtMabSaierVojooh.Text))).ToString();
        }


        /// <summary>
        /// Recomputes when focus leaves the quantity box, so the derived fields follow the typed
        /// value.
        /// </summary>
        private void txtTedad_LostFocus(object sender, RoutedEventArgs e)
        {
            ChangeValues();
        }

        /// <summary>
        /// Reads only active kala records. The combo shows KalaName and uses Code as its value,
        /// which cbxKalaSelectionChange and btnSave_Click parse as a long.
        /// </summary>
        private void FillKala()
        {
            using (UnitOfWork unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                var activeKala = unitOfWork.KalaRepository.GetAllActive();
                itemscbxKala = new ObservableCollection<KalaModel>(activeKala);

                cbxKalaSelect.DisplayMemberPath = "KalaName";
                cbxKalaSelect.SelectedValuePath = "Code";
                dsKala.ItemsSource = itemscbxKala;
            }
        }

        #region Events
        /// <summary>
        /// A left-button press on the border lets the user drag the window.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Also reached through F12. ChangeValues runs first so the stored derived amounts match
        /// the current inputs, and then CheckInputData gates the save. The kala is fetched again by
        /// the selected code, and each box becomes a property of a new InvoiceDetailViewModel;
        /// Naghd and SumMaliatAzPardakht are set to zero.
        /// </summary>
        public void btnSave_Click(object sender, RoutedEventArgs e)
        {
            ChangeValues();
            if (CheckInputData())
            {
                try
                {
                    // Local lookup, separate from the kala field that ChangeValues checks.
                    KalaModel kala = new KalaModel();
                    using (UnitOfWork unitOfWork = new UnitOfWork(AppSetting.DbName))
                    {
                        kala = unitOfWork.KalaRepository.GetByCode(long.Parse(cbxKalaSelect.SelectedValue.ToString()));
                    }

                    var detail = new InvoiceDetailViewModel
                    {
                        IDKala = kala.Code,
                        KalaName = kala.KalaName,
                        KalaIdTax = kala.TaxId,
                        Vahed = lblVahed.Text,
                        VahedId = kala.Vahed,
                        Tedad = double.Parse(Utilities.ZeroIfEmpty(txtTedad.Text)),
                        VaznKhales = double.Parse(Utilities.ZeroIfEmpty(txtVaznKhales.Text)),
                        Mablagh = double.Parse(Utilities.ZeroIfEmpty(txtMablagh.Text)),
                        MizanArz = double.Parse(Utilities.ZeroIfEmpty(txtMizanArz.Text)),
                        NoeArz = txtNoeArz.Text,
                        NerkhArzBaRial = double.Parse(Utilities.ZeroIfEmpty(txtNerkhArzBaRial.Text)),
                        ArzeshRiali = double.Parse(Utilities.ZeroIfEmpty(txtArzeshRiali.Text)),
                        ArzeshArzi = double.Parse(Utilities.ZeroIfEmpty(txtArzeshArzi.Text)),
                        MabGhablTakhfif = double.Parse(Utilities.ZeroIfEmpty(txtMabGhablTakhfif.Text)),
                        MabTakhfif = double.Parse(Utilities.ZeroIfEmpty(txtMabTakhfif.Text)),
                        MabBaadTakhfif = double.Parse(Utilities.ZeroIfEmpty(txtMabBaadTakhfif.Text)),
                        MabMaliat = double.Parse(Utilities.ZeroIfEmpty(txtMabMaliat.Text)),
                        NerkhMaliat = double.Parse(Utilities.ZeroIfEmpty(txtNerkhMaliat.Text)),
                        MozooSaierMaliat = txtMozooSaierMaliat.Text,
                        NerkhSaierMaliat = double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierMaliat.Text)),
                        MabSaierMaliat = double.Parse(Utilities.ZeroIfEmpty(txtMabSaierMaliat.Text)),
                        MozooSaierVojooh = txtMozoSaierVojooh.Text,
                        NerkhSaierVojooh = double.Parse(Utilities.ZeroIfEmpty(txtNerkhSaierVojooh.Text)),
                        MabSaierVojooh = double.Parse(Utilities.ZeroIfEmpty(txtMabSaierVojooh.Text)),
                        OjratSakht = double.Parse(Utilities.ZeroIfEmpty(txtOjratSakht.Text)),
                        SoodForooshande = double.Parse(Utilities.ZeroIfEmpty(txtSoodForooshande.Text)),
                        HagholAmal = double.Parse(Utilities.ZeroIfEmpty(txtHagholAmal.Text)),
                        SumOjrat = double.Parse(Utilities.ZeroIfEmpty(txtSumOjrat.Text)),
                        Naghd = 0,
                        SumMaliatAzPardakht = 0,
                        HagholAmalId = txtHagholAmalId.Text,
                        DiffBuySellArz = double.Parse(Utilities.ZeroIfEmpty(txtDiffBuySellArz.Text)),

                        SumMablagh = double.Parse(Utilities.ZeroIfEmpty(txtSumMablagh.Text))
                    };

                    // The line goes into the InvoiceBody of the first open AddInvoice window.
                    // Exceptions from parsing, the lookup or this update are shown by the error
                    // dialog in the catch.
                    var invoiceWindow = Application.Current.Windows.OfType<AddInvoice>().FirstOrDefault();
                    var detailItems = invoiceWindow?.InvoiceBody;

                    // Add mode appends the line and clears the form, keeping the window open for
                    // the next line.
                    if (IDDetail == 0)
                    {
                        detailItems.Add(detail);
                        ClearInputs();

                        if (!fromExcel)
                        {
                            SymeNia.UtilityPages.winNotification win = new SymeNia.UtilityPages.winNotification("کالا/خدمت جدید با موفقیت در صورت حساب افزوده شد", "success");
                            win.ShowInTaskbar = false;
                            win.Owner = Application.Current.MainWindow;
                            win.Show();
                        }
                    }
                    else
                    {
                        // Edit mode keeps the original Radif, overwrites the entry at
                        // IndexDetailForUpdate and closes.
                        detail.Radif = detailForUpdate.Radif;
                        detailItems[IndexDetailForUpdate] = detail;
                        this.Close();
                    }
                }
                catch (Exception ex)
                {
                    winMessageDialog win = new winMessageDialog(false, "خطا", "خطای ثبت اطلاعات" + Environment.NewLine + ex.Message, "error");
                    win.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Checks the required inputs in order and stops at the first missing one, showing an info
        /// dialog, focusing that field and returning false. Text is compared literally with "" and
        /// "0", so "0.0" counts as entered. Mablagh is required only for KindInvoice 1 other than
        /// OlgooInvoice 7, and DiffBuySellArz only for KindInvoice 1 with OlgooInvoice 2.
        /// </summary>
        private bool CheckInputData()
        {
            if (cbxKalaSelect.SelectedValue == null)
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعیه", "لطفا کالا را انتخاب نمایید", "info");
                win.ShowDialog();
                Keyboard.Focus(cbxKalaSelect);
                return false;
            }
            else if (txtTedad.Text == "0" || txtTedad.Text == "")
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعیه", "لطفا تعداد را وارد نمایید", "info");
                win.ShowDialog();
                Keyboard.Focus(txtTedad);
                return false;
            }
            else if ((txtMablagh.Text == "0" || txtMablagh.Text == "") && (KindInvoice == 1 && OlgooInvoice != 7))
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعیه", "لطفا مبلغ واحد را وارد نمایید", "info");
                win.ShowDialog();
                Keyboard.Focus(txtMablagh);
                return false;
            }
            else if ((txtDiffBuySellArz.Text == "0" || txtDiffBuySellArz.Text == "") && KindInvoice == 1 && OlgooInvoice == 2)
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعیه", "لطفا تفاوت نرخ خرید و فروش یا کارمزد ارز را وارد نمایید", "info");
                win.ShowDialog();
                Keyboard.Focus(txtDiffBuySellArz);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Rejects typed text holding any character other than digits and dots, so a minus sign
        /// cannot be typed here. Whether the result parses is checked later by ChangeValues.
        /// </summary>
        private void txtTedad_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var regex = new Regex("[^0-9.]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// As a preview handler, this runs before the focused control sees the key. Escape closes
        /// the window and F12 saves, and marking the event handled keeps the key from reaching that
        /// control.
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
                btnSave_Click(sender, e);
                e.Handled = true;
            }
        }

        private void cbxKalaSelect_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            cbxKalaSelectionChange();
        }

        /// <summary>
        /// The kala field and label are reset first, so with no selection ChangeValues does
        /// nothing. With a selection, it loads the kala by its parsed code and shows the name after
        /// the label prefix, cut to 40 characters plus " ..." when longer. It then shows the unit
        /// name, copies the kala's rates and subjects into their boxes (NerkhArzesh into
        /// txtNerkhMaliat) and recomputes.
        /// </summary>
        public void cbxKalaSelectionChange()
        {
            kala = null;
            lblSumMablagh.Text = "جمع مبلغ کل ";
            if (cbxKalaSelect.SelectedValue != null)
            {
                using (UnitOfWork unitOfWork = new UnitOfWork(AppSetting.DbName))
                {
                    var code = long.Parse(cbxKalaSelect.SelectedValue.ToString());
                    kala = unitOfWork.KalaRepository.GetByCode(code);

                    if (kala.KalaName.Length > 40)
                        lblSumMablagh.Text = "جمع مبلغ کل " + kala.KalaName.Substring(0, 40) + " ...";
                    else
                        lblSumMablagh.Text = "جمع مبلغ کل " + kala.KalaName;

                    var vahed = unitOfWork.VahedRepository.GetById(kala.Vahed);
                    lblVahed.Text = vahed.VahedName;

                    txtNerkhMaliat.Text = kala.NerkhArzesh.ToString();
                    txtMozooSaierMaliat.Text = kala.MozooSaierMaliat;
                    txtNerkhSaierMaliat.Text = kala.NerkhSaierMaliat.ToString();
                    txtMozoSaierVojooh.Text = kala.MozooVojooh;
                    txtNerkhSaierVojooh.Text = kala.NerkhVojooh.ToString();
                    ChangeValues();
                }
            }
        }

        /// <summary>
        /// Selects the kala with the given code; zero clears the selection instead.
        /// </summary>
        public void cbxKalaChangeValu(long code)
        {
            cbxKalaSelect.SelectedValue = code != 0 ? code : (long?)null;
        }
        #endregion

    }
}
