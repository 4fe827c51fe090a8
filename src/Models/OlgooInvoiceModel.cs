/*
 * Entity for the OlgooInvoice table holding a code and a name, tied through the IDKind foreign key
 * to a KindInvoiceModel parent and listing the InvoiceModel rows that use it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("OlgooInvoice")]
    public class OlgooInvoiceModel
    {
        [Key]
        public int ID { get; set; }
        public int IDKind { get; set; }
        public int Code { get; set; }
        public string OlgooName { get; set; }
        [ForeignKey("IDKind")]
        [Column("ID")]
        public KindInvoiceModel kindInvoiceModel { get; set; }

        public ICollection<InvoiceModel> invoices { get; set; }
    }
}
