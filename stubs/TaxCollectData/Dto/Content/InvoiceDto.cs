// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// the invoice packet that AddInvoice sends: header, rows (body) and payments.
using System.Collections.Generic;

namespace TaxCollectData.Library.Dto.Content
{
    public class InvoiceDto
    {
        public InvoiceHeaderDto Header { get; set; }
        public List<InvoiceBodyDto> Body { get; set; }
        public List<PaymentDto> Payments { get; set; }
    }
}
