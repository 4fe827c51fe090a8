/*
 * Entity for the MozooInvoice table: a keyed MozooName row with navigation to the InvoiceModel
 * records that point at it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("MozooInvoice")]
    public class MozooInvoiceModel
    {
        [Key]
        public int ID { get; set; }
        public string MozooName { get; set; }

        public ICollection<InvoiceModel> invoices { get; set; }

    }
}
