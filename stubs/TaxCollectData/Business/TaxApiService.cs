// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// the entry point. The program calls Init with the working company's memory id (IdTax), private key (PvKey)
// and base url, then uses TaxIdGenerator and TaxApis.
namespace TaxCollectData.Library.Business
{
    public sealed class TaxApiService
    {
        public static TaxApiService Instance { get; } = new TaxApiService();

        private readonly object sync = new object();
        private string memoryId;
        private string privateKey;

        private TaxApiService()
        {
            TaxIdGenerator = new TaxIdGenerator();
            TaxApis = new TaxApis(this);
        }

        public TaxIdGenerator TaxIdGenerator { get; }

        public TaxApis TaxApis { get; }

        /// <summary>
        /// Sets the taxpayer the calls act for. Never throws: a missing memory id or a key that does not parse
        /// makes RequestToken and SendInvoices throw later. Calling it again replaces the previous taxpayer.
        /// </summary>
        /// <param name="memoryId">The 6-character memory id (شناسه یکتای حافظه مالیاتی).</param>
        /// <param name="privateKeyPem">RSA private key: PEM (PRIVATE KEY / RSA PRIVATE KEY) or bare base64 of PKCS#8 or PKCS#1.</param>
        /// <param name="baseUrl">Address of the tax system; not used, the replacement answers here.</param>
        public void Init(string memoryId, string privateKeyPem, string baseUrl)
        {
            lock (sync)
            {
                this.memoryId = string.IsNullOrWhiteSpace(memoryId) ? null : memoryId.Trim().ToUpperInvariant();
                this.privateKey = privateKeyPem;
            }
        }

        internal string MemoryId { get { lock (sync) return memoryId; } }

        internal string PrivateKey { get { lock (sync) return privateKey; } }
    }
}
