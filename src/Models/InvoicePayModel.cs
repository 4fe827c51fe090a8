/*
 * Maps one payment record of an invoice in the InvoicePay table. It holds terminal, card and
 * tracking strings, the paid amount and a payment kind resolved through a foreign key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("InvoicePay")]
    public class InvoicePayModel
    {
        [Key]
        public int ID { get; set; }
        /// <summary>
        /// Several rows can share one IDInvoice, but printInvoiceTax shows only the first row its
        /// repository returns for an invoice.
        /// </summary>
        public int IDInvoice { get; set; }
        public int Radif { get; set; }
        public string NumSwich { get; set; }
        public string NumPazirande { get; set; }
        public string NumPayane { get; set; }
        public int KindPardakht { get; set; }
        public string NumPeygiri { get; set; }
        public string NumKart { get; set; }
        public string NationalCode { get; set; }
        public string DatePay { get; set; }
        /// <summary>
        /// Formatted on the print as "#,##0.##;-#,##0".
        /// </summary>
        public double SumPay { get; set; }
        #region نسبت دادن مدل ها

        [ForeignKey("IDInvoice"), Column("ID")]
        public InvoiceModel InvoiceModel { get; set; }


        /// <summary>
        /// KindPardakht is the foreign key to KindPardakhtModel.
        /// </summary>
        [ForeignKey("KindPardakht"), Column("ID")]
        public KindPardakhtModel kindPardakhtModel { get; set; }
        #endregion
    }
}
