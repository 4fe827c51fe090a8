/*
 * Describes one item by tax identifier, type, dates, a decimal Vat value and description; each
 * date has a matching string property that is set independently of its DateTime.
 */
using System;

namespace SymeNia.Models
{
    public class StuffDto
    {
        public long TaxId { get; set; }
       
        public string ItemType { get; set; }
        public DateTime ItemDate { get; set; }
        public string ItemDateInPersian { get; set; }
        public DateTime ItemRunDate { get; set; }
        public string ItemRunDateInPersian { get; set; }
        public string TaxType { get; set; }
        public decimal Vat { get; set; }
        public string DescriptionOfId { get; set; }
        public int Id { get; set; }
    }
}
