/*
 * Lookup entity for the KindPardakht table, mapped by data annotations: a keyed KindName row
 * linked to the InvoicePayModel records that refer to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("KindPardakht")]

    public class KindPardakhtModel
    {
        [Key]
        public int ID { get; set; }
        public string KindName { get; set; }
        public ICollection<InvoicePayModel> invoicePayModel { get; set; }
    }
}
