// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// the status of one sent invoice, as the inquiries (by time range, by reference number) return it.
namespace TaxCollectData.Library.Dto.Content
{
    public class InquiryResultModel
    {
        public string ReferenceNumber { get; set; }
        public string Uid { get; set; }
        /// <summary>SUCCESS, FAILED, PENDING or NOT_FOUND.</summary>
        public string Status { get; set; }
        /// <summary>The tax id of the invoice (null when NOT_FOUND).</summary>
        public string TaxId { get; set; }
        /// <summary>Why the invoice failed, or why nothing was found; null on SUCCESS.</summary>
        public string Message { get; set; }
    }
}
