/*
 * Lookup table KindInvoice. It holds a kind name and the invoices and olgoo rows that point to
 * each kind.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("KindInvoice")]
    public class KindInvoiceModel
    {
        /// <summary>
        /// Explicit parameterless constructor with an empty body.
        /// </summary>
        public KindInvoiceModel()
        {
        }

        [Key]
        public int ID { get; set; }
        public string KindName { get; set; }
        #region نسبت دادن مدل ها

        public ICollection<InvoiceModel> invoices { get; set; }

        public ICollection<OlgooInvoiceModel> olgooInvoices { get; set; }
        #endregion
    }
}
