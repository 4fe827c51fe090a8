/*
 * Holds two data shapes for an invoice header. ForInvoice gathers header fields, totals, and
 * copies of customer and issuing-company details, including key strings, into one object.
 * ForExportExcel flattens the header into captioned columns and adds a text name beside each
 * numeric code. The outer class has no state, and both nested classes are plain mutable property
 * bags with no validation.
 */
using System.ComponentModel;

namespace SymeNia.ViewModels
{
    public  class InvoiceViewModel
    {
        public InvoiceViewModel()
        {

        }

        /// <summary>
        /// Values held here do not follow later changes to the customer or company records they
        /// came from unless they are reassigned.
        /// </summary>
        public class ForInvoice
        {

            /// <summary>
            /// IDCustomer is a long; the customer name, type and codes below repeat data tied to
            /// it, and nothing here checks that they match.
            /// </summary>
            public long IDCustomer { get; set; }
            public int Radif{ get; set; }
            public long Code{ get; set; }
            public string Marja{ get; set; }
            /// <summary>
            /// Dates are strings, and each date is kept twice, plainly and with a Miladi suffix;
            /// the two copies are set independently.
            /// </summary>
            public string DateSodoorInvoice{ get; set; }
            public string DateIjadInvoice{ get; set; }
            public string DateSodoorInvoiceMiladi { get; set; }
            public string DateIjadInvoiceMiladi { get; set; }
            public string SabtGharardadId{ get; set; }
            public int Kind{ get; set; }
            public int Olgoo{ get; set; }
            public int Mozoo{ get; set; }
            public int Tasvie{ get; set; }
            public int KindParvaz{ get; set; }
            /// <summary>
            /// Tax17 and the Sum fields are doubles with no computed relation; for example,
            /// SumMabBaadTakhfif is not derived here from SumMabGhablTakhfif and SumTakhfif, so
            /// whoever fills the object must keep them consistent.
            /// </summary>
            public double Tax17{ get; set; }
            public string CodeParvaneGomroki{ get; set; }
            public string ShomareGhabz{ get; set; }
            public double SumMabGhablTakhfif{ get; set; }
            public double SumTakhfif{ get; set; }
            public double SumMabBaadTakhfif{ get; set; }
            public double SumMaliat{ get; set; }
            public double SumSaierMaliat{ get; set; }
            public double SumInvoice{ get; set; }
            /// <summary>
            /// SumNaghd and SumNesie are separate settable amounts, and nothing enforces that they
            /// add up to SumInvoice.
            /// </summary>
            public double SumNaghd{ get; set; }
            public double SumNesie { get; set; }
            public double SumMaliatAzPardakht{ get; set; }
            public string KootazhId{ get; set; }
            public string KootazhDate{ get; set; }
            public double SumVaznKhales{ get; set; }
            public double SumArzeshRiali{ get; set; }
            public double SumArzeshArzi{ get; set; }
            /// <summary>
            /// Status is a bare int with no name field in this shape, while ForExportExcel adds
            /// StatusName.
            /// </summary>
            public int Status{ get; set; }
            /// <summary>
            /// TaxId, RefrenceId and UId are free strings; empty and null are both possible and are
            /// not told apart here.
            /// </summary>
            public string TaxId{ get; set; }
            public string RefrenceId{ get; set; }
            public string UId{ get; set; }


            public string NameCustomer{ get; set; }
            public int KindCustomer{ get; set; }
            public string NationalCodeCustomer{ get; set; }
            public string CodeEghtesadiCustomer { get; set; }
            public string CodePostiCustomer{ get; set; }
            public string CodeShobeCustomer { get; set; }
            public string PassportIdCustomer { get; set; }

            /// <summary>
            /// Issuing-company fields, including the PvKeyCompany and PubKeyCompany key text,
            /// travel with every invoice instance, so anything that serializes or logs the object
            /// carries them too.
            /// </summary>
            public string CodeEghtesadiCompany { get; set; }
            public string PostalCodeCompany { get; set; }
            public string CodeShobeCompany { get; set; }
            public string CodeGomrokEzharCompany { get; set; }
            public string IdTaxCompany { get; set; }
            public string PvKeyCompany { get; set; }
            public string PubKeyCompany { get; set; }
        }
        /// <summary>
        /// Each property's DisplayName gives its Persian column caption; numeric codes such as
        /// Kind, Olgoo, Mozoo, Tasvie, KindParvaz and Status sit beside a string name property that
        /// must be filled separately.
        /// </summary>
        public class ForExportExcel
        {
            [DisplayName("آی دی")]
            public int ID { get; set; }

            [DisplayName("کد منحصربفرد")]
            public int Radif { get; set; }

            /// <summary>
            /// CustomerCode and Code are longs while ID and Radif are ints, which matches the types
            /// of ForInvoice's Radif and Code.
            /// </summary>
            [DisplayName("کد طرف حساب")]
            public long CustomerCode { get; set; }

            [DisplayName("نام طرف حساب")]
            public string CustomerName { get; set; }

            [DisplayName("شماره فاکتور حسابداری")]
            public long Code { get; set; }

            [DisplayName("صورتحساب مرجع")]
            public string Marja { get; set; }

            [DisplayName("تاریخ صدور")]
            public string DateSodoorInvoice { get; set; }

            [DisplayName("تاریخ ایجاد")]
            public string DateIjadInvoice { get; set; }

            [DisplayName("تاریخ صدور میلادی")]
            public string DateSodoorInvoiceMiladi { get; set; }

            [DisplayName("تاریخ ایجاد میلادی")]
            public string DateIjadInvoiceMiladi { get; set; }

            [DisplayName("شناسه یکتای ثبت قرارداد فروشنده")]
            public string SabtGharardadId { get; set; }

            [DisplayName("کد نوع")]
            public int Kind { get; set; }

            [DisplayName("نام نوع")]
            public string KindName { get; set; }

            [DisplayName("کد الگو")]
            public int Olgoo { get; set; }

            [DisplayName("نام الگو")]
            public string OlgooName { get; set; }

            [DisplayName("کد موضوع")]
            public int Mozoo { get; set; }

            [DisplayName("نام موضوع")]
            public string MozooName { get; set; }

            [DisplayName("کد تسویه")]
            public int Tasvie { get; set; }

            [DisplayName("نام تسویه")]
            public string TasvieName { get; set; }

            [DisplayName("کد نوع پرواز")]
            public int KindParvaz { get; set; }

            /// <summary>
            /// ParvazName pairs with KindParvaz, so it does not follow the naming of the other code
            /// and name pairs.
            /// </summary>
            [DisplayName("نام نوع پرواز")]
            public string ParvazName { get; set; }

            [DisplayName("مالیات موضوع ماده 17")]
            public double Tax17 { get; set; }

            [DisplayName("شماره پروانه گمرکی")]
            public string CodeParvaneGomroki { get; set; }


            [DisplayName("شماره اشتراک/ شناسه قبض بهره بردار")]
            public string ShomareGhabz { get; set; }

            [DisplayName("مجموع مبلغ قبل از کسر تخفیف")]
            public double SumMabGhablTakhfif { get; set; }


            [DisplayName("مجموع تخفیفات")]
            public double SumTakhfif { get; set; }

            [DisplayName("مجموع مبلغ پس از کسر تخفیف")]
            public double SumMabBaadTakhfif { get; set; }

            [DisplayName("مجموع مالیات بر ارزش افزوده")]
            public double SumMaliat { get; set; }

            [DisplayName("مجموع سایر مالیات، عوارض و وجوه قانونی")]
            public double SumSaierMaliat { get; set; }

            [DisplayName("مجموع صورتحساب")]
            public double SumInvoice { get; set; }

            [DisplayName("مبلغ پرداختی نقدی")]
            public double SumNaghd { get; set; }

            [DisplayName("مبلغ پرداختی نسیه")]
            public double SumNesie { get; set; }

            [DisplayName("مجموع سهم مالیات بر ارزش افزوده از پرداخت")]
            public double SumMaliatAzPardakht { get; set; }

            [DisplayName("شماره کوتاژ اظهارنامه گمرکی")]
            public string KootazhId { get; set; }

            [DisplayName("تاریخ کوتاژ اظهارنامه گمرکی")]
            public string KootazhDate { get; set; }

            [DisplayName("مجموع وزن خالص")]
            public double SumVaznKhales { get; set; }

            [DisplayName("مجموع ارزش ریالی")]
            public double SumArzeshRiali { get; set; }

            [DisplayName("مجموع ارزش ارزی")]
            public double SumArzeshArzi { get; set; }

            [DisplayName("کد وضعیت")]
            public int Status { get; set; }

            [DisplayName("نام وضعیت")]
            public string StatusName { get; set; }

            [DisplayName("شماره منحصر به فرد مالیاتی")]
            public string TaxId { get; set; }

            /// <summary>
            /// RefrenceId and UId use plain English captions rather than Persian ones.
            /// </summary>
            [DisplayName("Refrence")]
            public string RefrenceId { get; set; }

            /// <summary>
            /// This shape has no customer fields beyond code and name, and none of ForInvoice's
            /// company or key fields.
            /// </summary>
            [DisplayName("UId")]
            public string UId { get; set; }


        }
    }
}
