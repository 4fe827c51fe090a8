// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// one payment of an invoice, with the members (and the types) that AddInvoice sets.
namespace TaxCollectData.Library.Dto.Content
{
    public class PaymentDto
    {
        public string Iinn { get; set; }
        public string Acn { get; set; }
        public string Trmn { get; set; }
        public int Pmt { get; set; }
        public string Trn { get; set; }
        public string Pcn { get; set; }
        public string Pid { get; set; }
        public long Pv { get; set; }
    }
}
