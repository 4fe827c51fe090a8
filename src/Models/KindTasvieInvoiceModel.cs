/*
 * Maps the KindTasvieInvoice table to an integer key, a KindTasvieName text and the collection of
 * InvoiceModel rows that reference it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("KindTasvieInvoice")]
    public class KindTasvieInvoiceModel
    {
        [Key]
        public int ID { get; set; }
        public string KindTasvieName { get; set; }
        public ICollection<InvoiceModel> invoices { get; set; }
    }
}
