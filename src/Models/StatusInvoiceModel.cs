/*
 * Entity for the StatusInvoice table: an integer key, a StatusName text and the InvoiceModel rows
 * carrying that status.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("StatusInvoice")]
    public class StatusInvoiceModel
    {
        [Key]
        public int ID { get; set; }
        public string StatusName { get; set; }

        public ICollection<InvoiceModel> invoicess { get; set; }
    }
}
