/*
 * Plain class with no table attribute, holding eight string properties, the date among them, that
 * describe one ID and its tax and VAT settings.
 */
using System;

namespace SymeNia.Models
{
    public class StuffIdModel
    {
        public string ID { get; set; }
        public string DescriptionOfID { get; set; }
        public string Type { get; set; }
        public string Date { get; set; }
        public string SpecialOrGeneral { get; set; }
        public string TaxableOrFree { get; set; }
        public string VatCustomPurposes { get; set; }
        public string Vat { get; set; }
    }
}
