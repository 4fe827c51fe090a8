/*
 * WPF window that fills a printable electronic-invoice layout for one invoice and sends it to a
 * printer. The caller sets ID and Kind and then calls OpenForm. OpenForm reads the company from
 * the "Maindb" database by AppSetting.DbName, and reads the invoice, customer, lookups, detail
 * lines and first payment from the per-company database. It writes these into labels and the
 * detail list. btnPrint_Click prints the PrintArea element on A4 landscape.
 */
using SymeNia.Models;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using SymeNia.ViewModels;

namespace SymeNia.Prints
{
    /// <summary>
    /// Interaction logic for printInvoiceTax.xaml
    /// </summary>
    public partial class printInvoiceTax : Window
    {
        /// <summary>
        /// Selects the layout: 1 shows the customs, contract and settlement blocks, and 2 hides
        /// them. Any other value leaves the title and visibility unchanged.
        /// </summary>
        public int Kind = 1;
        /// <summary>
        /// Invoice primary key to print. While it is 0, OpenForm does nothing.
        /// </summary>
        public int ID;
        public printInvoiceTax()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run after ID and Kind are set. It makes one pass over two UnitOfWork instances,
        /// each disposed when its using block ends.
        /// </summary>
        public void OpenForm()
        {
            if (ID != 0)
            {
                if(Kind==1)
                {
                    lblTitle.Text = "صورتحساب الکترونیکی نوع اول";
                    stackDateKootazh.Visibility = Visibility.Visible;
                    stackIdGharardad.Visibility = Visibility.Visible;
                    stackIdGomrokEzhar.Visibility = Visibility.Visible;
                    stackIdKootazh.Visibility = Visibility.Visible;
                    stackIdParvaneGomroki.Visibility = Visibility.Visible;
                    stackIdGhabz.Visibility = Visibility.Visible;
                    gridTasvie.Visibility = Visibility.Visible;
                }
                // Hidden, unlike Collapsed, keeps each block's space in the layout, so the page
                // geometry stays the same for both kinds.
                if (Kind == 2)
                {
                    lblTitle.Text = "صورتحساب الکترونیکی نوع دوم";
                    stackDateKootazh.Visibility = Visibility.Hidden;
                    stackIdGharardad.Visibility = Visibility.Hidden;
                    stackIdGomrokEzhar.Visibility = Visibility.Hidden;
                    stackIdKootazh.Visibility = Visibility.Hidden;
                    stackIdParvaneGomroki.Visibility = Visibility.Hidden;
                    stackIdGhabz.Visibility = Visibility.Hidden;
                    gridTasvie.Visibility = Visibility.Hidden;
                }

                // The new instance is replaced by the repository result in the next block.
                CompanyModel Company = new CompanyModel();
                // Company rows live in the shared "Maindb" database, while invoice data lives in
                // the database named by AppSetting.DbName, so two contexts are opened one after
                // the other.
                using (UnitOfWork dbMaindb = new UnitOfWork("Maindb"))
                {
                    Company = dbMaindb.CompanyRepository.GetByDbName(AppSetting.DbName);
                }

                using (UnitOfWork db = new UnitOfWork(AppSetting.DbName))
                {
                    InvoiceModel InvoiceRow = db.InvoiceRepository.GetById(ID);
                    // Customer is found by its Code, not its ID, using the invoice's CustomerCode.
                    CustomerModel CustomerRow = db.CustomerRepository.GetByCode(InvoiceRow.CustomerCode);

                    lblTaxId.Text = InvoiceRow.TaxId;
                    lblCode.Text = InvoiceRow.Code.ToString();
                    // DateTime.Parse uses the current culture. For example, a stored "2024-01-05
                    // 14:30" prints as 2024/01/05 14:30.
                    lblDateSodoor.Text = System.DateTime.Parse(InvoiceRow.DateSodoorInvoice).ToString("yyyy/MM/dd HH:mm");
                    lblMarja.Text = InvoiceRow.Marja;
                    lblDateIjad.Text = System.DateTime.Parse(InvoiceRow.DateIjadInvoice).ToString("yyyy/MM/dd HH:mm");
                    lblCodeEghtesadiCompany.Text = Company.CodeEghtesadi;
                    lblNationalCodeCompany.Text = Company.CodeEghtesadi;
                    lblCodeShobeCompany.Text = Company.CodeShobe;
                    lblIdSabtGharardadCompany.Text = Company.SabtGharardadId;
                    lblIdKootazhCompany.Text = InvoiceRow.KootazhId;
                    lblParvaneGomrokiCompany.Text = InvoiceRow.CodeParvaneGomroki;
                    lblGomrokEzharCompany.Text = Company.CodeGomrokEzhar;
                    lblDateKootazhCompany.Text = InvoiceRow.KootazhDate;
                    lblPostalCpdeCompany.Text = Company.PostalCode;

                    lblCodeEghtesadiCustomer.Text = CustomerRow.CodeEghtesadi;
                    lblNationalCodeCustomer.Text = CustomerRow.NationalCode;
                    lblCodeShobeCustomer.Text = CustomerRow.CodeShobe;
                    lblIdGhabzCustomer.Text = InvoiceRow.ShomareGhabz;
                    lblPostalCodeCustomer.Text = CustomerRow.CodePosti;
                    lblPassportCustomer.Text = CustomerRow.PassportId;

                    // Olgoo 6 is the only case that queries the flight kind. Every other value
                    // blanks the label, so no stale text remains.
                    if (InvoiceRow.Olgoo == 6)
                    {
                        //نوع پرواز
                        KindParvazInvoiceModel KindParvazRow = db.KindParvazInvoiceRepository.GetById(InvoiceRow.KindParvaz);
                        lblNoeParvazCustomer.Text = KindParvazRow.ParvazName;
                    }
                    else
                    {
                        lblNoeParvazCustomer.Text = "";
                    }

                    //فاکتور
                    var Detail = db.InvoiceDetailRepository.GetByIDInvoice(InvoiceRow.ID);
                    ctrlDetail.ItemsSource = Detail;
                    // The positive section shows grouping and up to two decimals, while negative
                    // values use the second section with no decimals. For example, 1234567.891
                    // becomes "1,234,567.89" and -1234.6 becomes "-1,235".
                    lblSumVaznKhales.Text = InvoiceRow.SumVaznKhales.ToString("#,##0.##;-#,##0");
                    lblSumArzeshRiali.Text = InvoiceRow.SumArzeshRiali.ToString("#,##0.##;-#,##0");
                    lblSumArzeshArzi.Text = InvoiceRow.SumArzeshArzi.ToString("#,##0.##;-#,##0");
                    lblSumMabTakhfif.Text = InvoiceRow.SumTakhfif.ToString("#,##0.##;-#,##0");
                    lblSumMabGhablTakhfif.Text = InvoiceRow.SumMabGhablTakhfif.ToString("#,##0.##;-#,##0");
                    lblSumMabBaadTakhfif.Text = InvoiceRow.SumMabBaadTakhfif.ToString("#,##0.##;-#,##0");
                    lblSumMabMaliat.Text = InvoiceRow.SumMaliat.ToString("#,##0.##;-#,##0");
                    lblSumMabSaierMaliat.Text = InvoiceRow.SumSaierMaliat.ToString("#,##0.##;-#,##0");
                    lblSumMab.Text = InvoiceRow.SumInvoice.ToString("#,##0.##;-#,##0");
                    lblSumNaghd.Text = InvoiceRow.SumNaghd.ToString("#,##0.##;-#,##0");
                    lblSumMaliatAzPardakht.Text = InvoiceRow.SumMaliatAzPardakht.ToString("#,##0.##;-#,##0");
                    lblSumMabNaghd.Text = InvoiceRow.SumNaghd.ToString("#,##0.##;-#,##0");
                    lblSumMabNesie.Text = InvoiceRow.SumNesie.ToString("#,##0.##;-#,##0");
                    // If no settlement row matches, lblTasvie is not written and keeps whatever
                    // text it already had.
                    KindTasvieInvoiceModel KindTasvieRow = db.KindTasvieInvoiceRepository.GetById(InvoiceRow.Tasvie);
                    if (KindTasvieRow != null)
                    {
                        lblTasvie.Text = KindTasvieRow.KindTasvieName;
                    }

                    //تسویه
                    var Pay = db.InvoicePayRepository.GetByIDInvoice(InvoiceRow.ID).FirstOrDefault();
                    if (Pay != null)
                    {
                        lblKindPardakht.Text = Pay.KindPardakhtName;
                        lblMabPardakht.Text = Pay.SumPay.ToString("#,##0.##;-#,##0");
                        lblNumPeygiriPardakht.Text = Pay.NumPeygiri;
                        lblDatePardakht.Text = Pay.DatePay;
                    }
                    else
                    {
                        lblKindPardakht.Text = "";
                        lblMabPardakht.Text = "";
                        lblNumPeygiriPardakht.Text = "";
                        lblDatePardakht.Text = "";
                    }

                    lblTax17.Text = InvoiceRow.Tax17.ToString("#,##0.##;-#,##0");
                }
            }
        }

        /// <summary>
        /// Printing happens only if the user confirms the dialog. The page size and orientation are
        /// then forced to A4 landscape, whatever was chosen in the dialog, and the PrintArea visual
        /// is sent as a single job.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                PrintTicket ticket = printDialog.PrintTicket;
                ticket.PageMediaSize = new System.Printing.PageMediaSize(System.Printing.PageMediaSizeName.ISOA4);
                ticket.PageOrientation = System.Printing.PageOrientation.Landscape;
                printDialog.PrintTicket = ticket;
                printDialog.PrintVisual(PrintArea, "فاکتور رسمی");
            }
        }
    }
}
