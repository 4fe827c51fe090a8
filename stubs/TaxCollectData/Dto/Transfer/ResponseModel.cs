// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// the answer of the tax system to SendInvoices: Body.Result holds one PacketResponse per invoice sent.
using System.Collections.Generic;

namespace TaxCollectData.Library.Dto.Transfer
{
    public class ResponseModel<T>
    {
        /// <summary>When the tax system answered, Unix milliseconds.</summary>
        public long Timestamp { get; set; }
        public T Body { get; set; }
    }

    public class AsyncResponseModel
    {
        public List<PacketResponse> Result { get; set; } = new List<PacketResponse>();
    }

    public class PacketResponse
    {
        public string Uid { get; set; }
        public string ReferenceNumber { get; set; }
        /// <summary>The tax id of the invoice this packet carried.</summary>
        public string TaxId { get; set; }
    }
}
