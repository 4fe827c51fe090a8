/*
 * Entity for the KindParvazInvoice table: an integer key, a ParvazName text and the InvoiceModel
 * rows that refer to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("KindParvazInvoice")]
    public class KindParvazInvoiceModel
    {
        [Key]
        public int ID { get; set; }
        public string ParvazName { get; set; }
        public ICollection<InvoiceModel> invoices { get; set; }
    }
}
