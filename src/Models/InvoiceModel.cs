/*
 * Maps the Invoice table header. It links one customer, several lookup tables (kind, olgoo, mozoo,
 * settlement, flight kind, status), a collection of detail lines and a collection of payments.
 * Dates are kept as strings, and the totals are doubles stored on the header itself.
 * printInvoiceTax reads one row by ID and prints these fields and totals.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("Invoice")]
    public class InvoiceModel
    {
        [Key]
        public int ID { get; set; }
        public int Radif { get; set; }
        /// <summary>
        /// Long, to match CustomerModel.Code; printInvoiceTax passes it to
        /// CustomerRepository.GetByCode.
        /// </summary>
        public long CustomerCode { get; set; }
        public long Code { get; set; }
        public string Marja { get; set; }
        /// <summary>
        /// Kept as text. printInvoiceTax runs it through DateTime.Parse and reformats it as
        /// "yyyy/MM/dd HH:mm", so a value the current culture cannot parse makes the print throw.
        /// DateIjadInvoice is handled the same way.
        /// </summary>
        public string DateSodoorInvoice { get; set; }
        //تاریخ صدور فاکتور به شمسی
        public string SabtGharardadId { get; set; }
        public string DateIjadInvoice { get; set; }
        //تاریخ ایجاد فاکتور به شمسی
        public string DateSodoorInvoiceMiladi { get; set; }
        //تاریخ صدور فاکتور به میلادی
        public string DateIjadInvoiceMiladi { get; set; }
        //تاریخ ایجاد فاکتور به میلادی
        public int Kind { get; set; }
        /// <summary>
        /// printInvoiceTax treats the value 6 as the only case that looks up and shows the
        /// KindParvaz name.
        /// </summary>
        public int Olgoo { get; set; }
        public int Mozoo { get; set; }
        public int Tasvie { get; set; }
        /// <summary>
        /// Read only when Olgoo is 6; it is passed to KindParvazInvoiceRepository.GetById.
        /// </summary>
        public int KindParvaz { get; set; }
        /// <summary>
        /// Printed last in the tax print, with the same number format as the totals.
        /// </summary>
        public double Tax17 { get; set; }
        public string CodeParvaneGomroki { get; set; }
        public string ShomareGhabz { get; set; }
        /// <summary>
        /// The header totals are stored values. Nothing in this model computes them from the detail
        /// rows, and the print shows them as they are saved.
        /// </summary>
        public double SumMabGhablTakhfif { get; set; }
        public double SumTakhfif { get; set; }
        public double SumMabBaadTakhfif { get; set; }
        public double SumMaliat { get; set; }
        public double SumSaierMaliat { get; set; }
        public double SumInvoice { get; set; }
        public double SumNaghd { get; set; }
        public double SumNesie { get; set; }
        public double SumMaliatAzPardakht { get; set; }
        /// <summary>
        /// KootazhId and KootazhDate are shown unformatted on the print, and KootazhDate stays a
        /// string.
        /// </summary>
        public string KootazhId { get; set; }
        public string KootazhDate { get; set; }
        public double SumVaznKhales { get; set; }
        public double SumArzeshRiali { get; set; }
        public double SumArzeshArzi { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Printed as the invoice's tax identifier at the top of printInvoiceTax.
        /// </summary>
        public string TaxId { get; set; }
        public string RefrenceId { get; set; }
        public string UId { get; set; }
        public string StatusTaxSite { get; set; }


        #region نسبت دادن مدل ها
        /// <summary>
        /// Makes CustomerCode the foreign-key property for the Customer navigation.
        /// </summary>
        [ForeignKey("CustomerCode"), Column("Code")]
        public CustomerModel Customer { get; set; }

        [ForeignKey("Kind"), Column("ID")]
        public KindInvoiceModel kindInvoiceModel { get; set; }

        /// <summary>
        /// Olgoo is the foreign key to OlgooInvoiceModel; each following navigation uses its own
        /// integer column in the same way.
        /// </summary>
        [ForeignKey("Olgoo"), Column("Code")]
        public OlgooInvoiceModel olgooInvoiceModel { get; set; }

        [ForeignKey("KindParvaz"), Column("ID")]
        public KindParvazInvoiceModel kindParvazInvoiceModel { get; set; }

        [ForeignKey("Mozoo"), Column("ID")]
        public MozooInvoiceModel mozooInvoiceModel { get; set; }

        [ForeignKey("Tasvie"), Column("ID")]
        public KindTasvieInvoiceModel kindTasvieInvoiceModel { get; set; }

        [ForeignKey("Status"), Column("ID")]
        public StatusInvoiceModel statusInvoiceModel { get; set; }

        /// <summary>
        /// These collections are inverses of InvoiceDetailModel.InvoiceModel and
        /// InvoicePayModel.InvoiceModel.
        /// </summary>
        public ICollection<InvoiceDetailModel> invoiceDetailModel { get; set; }

        public ICollection<InvoicePayModel> invoicePayModel { get; set; }

        #endregion
    }
}
