// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// the invoice header, with the members (and the types) that AddInvoice sets.
namespace TaxCollectData.Library.Dto.Content
{
    public class InvoiceHeaderDto
    {
        /// <summary>Tax id (شماره منحصر به فرد مالیاتی), 22 characters.</summary>
        public string Taxid { get; set; }
        /// <summary>Issue time, Unix milliseconds.</summary>
        public long Indatim { get; set; }
        /// <summary>Creation time, Unix milliseconds.</summary>
        public long Indati2m { get; set; }
        public int Inty { get; set; }
        public string Inno { get; set; }
        public string Irtaxid { get; set; }
        public int Inp { get; set; }
        public int Ins { get; set; }
        public string Tins { get; set; }
        public int Tob { get; set; }
        public string Bid { get; set; }
        public string Tinb { get; set; }
        public string Sbc { get; set; }
        public string Bpc { get; set; }
        public string Bbc { get; set; }
        public int Ft { get; set; }
        public string Bpn { get; set; }
        public string Scln { get; set; }
        public string Scc { get; set; }
        public string Cdcn { get; set; }
        public int? Cdcd { get; set; }
        public string Crn { get; set; }
        public string Billid { get; set; }
        public decimal Tprdis { get; set; }
        public decimal Tdis { get; set; }
        public decimal Tadis { get; set; }
        public decimal Tvam { get; set; }
        public decimal Todam { get; set; }
        /// <summary>Total of the invoice; must equal the sum of the rows' Tsstam.</summary>
        public decimal Tbill { get; set; }
        public decimal Tonw { get; set; }
        public decimal Torv { get; set; }
        public decimal Tocv { get; set; }
        public int Setm { get; set; }
        public decimal Cap { get; set; }
        public decimal Insp { get; set; }
        public decimal Tvop { get; set; }
        public decimal Tax17 { get; set; }
    }
}
