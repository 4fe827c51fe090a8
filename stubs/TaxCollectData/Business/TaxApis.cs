// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// the calls of the program to the tax system, with the tax system's receiving side doing the work here:
// token, sending invoices (each judged from its own content and recorded in TaxSystemRecords.json),
// inquiries by time range (Persian dates) and by reference number, and the economic-code look-up (TaxPayers.json).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using TaxCollectData.Library.Dto.Content;
using TaxCollectData.Library.Dto.Transfer;

namespace TaxCollectData.Library.Business
{
    public sealed class TaxApis
    {
        /// <summary>Lifetime of a token, in seconds.</summary>
        internal const long TokenLifetimeSeconds = 3600;

        internal const string Success = "SUCCESS";
        internal const string Failed = "FAILED";
        internal const string NotFound = "NOT_FOUND";

        private readonly TaxApiService service;

        internal TaxApis(TaxApiService service)
        {
            this.service = service;
        }

        /// <summary>
        /// A token signed (RS256) with the private key given to Init. Throws when Init was not given a valid
        /// memory id or a private key that parses and signs.
        /// </summary>
        public TokenModel RequestToken()
        {
            string memoryId = RequireMemoryId();
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string header = Base64Url(JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { ["alg"] = "RS256", ["typ"] = "JWT" }));
            string payload = Base64Url(JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object>
            {
                ["sub"] = memoryId,
                ["iat"] = now,
                ["exp"] = now + TokenLifetimeSeconds,
                ["jti"] = Guid.NewGuid().ToString("N"),
            }));
            string signingInput = header + "." + payload;
            byte[] signature = Sign(Encoding.ASCII.GetBytes(signingInput));
            return new TokenModel { Token = signingInput + "." + Base64Url(signature), ExpiresIn = TokenLifetimeSeconds };
        }

        /// <summary>
        /// Receives invoices: gives each a Uid and a reference number, decides its status from its content
        /// (SUCCESS when the tax id is well formed for this memory id, it has rows and Tbill equals the sum of
        /// the rows' Tsstam; else FAILED with the reason) and records it. Throws when Init was not done.
        /// </summary>
        public ResponseModel<AsyncResponseModel> SendInvoices(List<InvoiceDto> invoices)
        {
            if (invoices == null)
                throw new ArgumentNullException(nameof(invoices));
            if (invoices.Count == 0)
                throw new ArgumentException("No invoice was given.", nameof(invoices));
            string memoryId = RequireMemoryId();
            // The client signs the packet with the taxpayer's key, as the real one does.
            Sign(JsonSerializer.SerializeToUtf8Bytes(invoices));

            DateTimeOffset receivedAt = DateTimeOffset.Now;
            var received = new List<ReceivedInvoice>();
            foreach (InvoiceDto invoice in invoices)
            {
                string reason = Judge(invoice, memoryId);
                received.Add(new ReceivedInvoice
                {
                    Uid = Guid.NewGuid().ToString(),
                    ReferenceNumber = Guid.NewGuid().ToString(),
                    MemoryId = memoryId,
                    TaxId = invoice?.Header?.Taxid,
                    Inno = invoice?.Header?.Inno,
                    ReceivedAt = receivedAt,
                    Status = reason == null ? Success : Failed,
                    Message = reason,
                    Invoice = invoice,
                });
            }
            RecordStore.Use(records => { records.AddRange(received); return (true, 0); });

            return new ResponseModel<AsyncResponseModel>
            {
                Timestamp = receivedAt.ToUnixTimeMilliseconds(),
                Body = new AsyncResponseModel
                {
                    Result = received.Select(r => new PacketResponse { Uid = r.Uid, ReferenceNumber = r.ReferenceNumber, TaxId = r.TaxId }).ToList(),
                },
            };
        }

        /// <summary>
        /// Status of every invoice of this memory id received from the start of <paramref name="start"/> to the end of
        /// <paramref name="end"/>, both Persian (Jalali) dates written yyyyMMdd (separators are ignored).
        /// </summary>
        public List<InquiryResultModel> InquiryByTimeRange(string start, string end)
        {
            string memoryId = RequireMemoryIdOnly();
            DateTime from = ParsePersianDate(start, nameof(start));
            DateTime to = ParsePersianDate(end, nameof(end));
            if (to < from)
                (from, to) = (to, from);
            to = to.AddDays(1);

            return RecordStore.Use(records => (false, records
                .Where(r => r.MemoryId == memoryId)
                .Where(r => r.ReceivedAt.LocalDateTime >= from && r.ReceivedAt.LocalDateTime < to)
                .OrderBy(r => r.ReceivedAt)
                .Select(ToResult)
                .ToList()));
        }

        /// <summary>Status of the given reference numbers; one not received for this memory id gives Status NOT_FOUND.</summary>
        public List<InquiryResultModel> InquiryByReferenceId(List<string> referenceIds)
        {
            if (referenceIds == null)
                throw new ArgumentNullException(nameof(referenceIds));
            string memoryId = RequireMemoryIdOnly();

            return RecordStore.Use(records => (false, referenceIds.Select(refId =>
            {
                string wanted = refId?.Trim();
                ReceivedInvoice found = string.IsNullOrEmpty(wanted) ? null : records.LastOrDefault(r =>
                    r.MemoryId == memoryId && string.Equals(r.ReferenceNumber, wanted, StringComparison.OrdinalIgnoreCase));
                return found != null
                    ? ToResult(found)
                    : new InquiryResultModel { ReferenceNumber = refId, Status = NotFound, Message = "صورت حسابی با این شماره ارجاع در سامانه یافت نشد" };
            }).ToList()));
        }

        /// <summary>The taxpayer with this economic code in the register (TaxPayers.json beside the program), or null.</summary>
        public EconomicCodeModel GetEconomicCodeInformation(string economicCode)
        {
            return TaxPayerRegister.Find(economicCode);
        }

        // ---------------------------------------------------------------- receiving side

        /// <summary>Null when the invoice is accepted, else the reasons it is not (Persian, joined with '،').</summary>
        internal static string Judge(InvoiceDto invoice, string memoryId)
        {
            if (invoice == null)
                return "صورت حساب خالی است";
            var reasons = new List<string>();
            InvoiceHeaderDto header = invoice.Header;
            if (header == null)
                reasons.Add("سرآمد صورت حساب وجود ندارد");
            else
            {
                string taxIdProblem = TaxIdGenerator.Validate(header.Taxid, memoryId);
                if (taxIdProblem != null)
                    reasons.Add(taxIdProblem);
            }

            List<InvoiceBodyDto> rows = invoice.Body?.Where(b => b != null).ToList() ?? new List<InvoiceBodyDto>();
            if (rows.Count == 0)
                reasons.Add("صورت حساب هیچ ردیف کالا یا خدماتی ندارد");
            else if (header != null)
            {
                decimal sum = rows.Sum(b => b.Tsstam);
                if (header.Tbill != sum)
                    reasons.Add("مبلغ کل صورت حساب (" + header.Tbill.ToString(CultureInfo.InvariantCulture)
                        + ") با جمع مبلغ کل ردیف ها (" + sum.ToString(CultureInfo.InvariantCulture) + ") برابر نیست");
            }
            return reasons.Count == 0 ? null : string.Join("، ", reasons);
        }

        private static InquiryResultModel ToResult(ReceivedInvoice r)
        {
            return new InquiryResultModel { ReferenceNumber = r.ReferenceNumber, Uid = r.Uid, Status = r.Status, TaxId = r.TaxId, Message = r.Message };
        }

        // ---------------------------------------------------------------- helpers

        private string RequireMemoryIdOnly()
        {
            string memoryId = service.MemoryId;
            if (memoryId == null)
                throw new InvalidOperationException("TaxApiService.Init was not called with a memory id.");
            try
            {
                return TaxIdGenerator.NormalizeMemoryId(memoryId);
            }
            catch (ArgumentException e)
            {
                throw new InvalidOperationException("The memory id given to TaxApiService.Init is not valid: " + e.Message, e);
            }
        }

        private string RequireMemoryId()
        {
            string memoryId = RequireMemoryIdOnly();
            if (string.IsNullOrWhiteSpace(service.PrivateKey))
                throw new InvalidOperationException("TaxApiService.Init was not called with a private key.");
            return memoryId;
        }

        /// <summary>Signs with the key given to Init (RSA, SHA-256, PKCS#1 v1.5) and checks the signature; throws when the key is unusable.</summary>
        private byte[] Sign(byte[] data)
        {
            try
            {
                using (RSA rsa = PrivateKeyReader.Read(service.PrivateKey))
                {
                    byte[] signature = rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    if (!rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                        throw new CryptographicException("The signature made with the private key does not verify.");
                    return signature;
                }
            }
            catch (Exception e) when (e is CryptographicException || e is ArgumentException || e is FormatException)
            {
                throw new InvalidOperationException("The private key given to TaxApiService.Init cannot sign: " + e.Message, e);
            }
        }

        private static DateTime ParsePersianDate(string text, string name)
        {
            string digits = new string((text ?? "").Where(c => c >= '0' && c <= '9').ToArray());
            if (digits.Length != 8)
                throw new ArgumentException("A Persian date written yyyyMMdd is needed, not '" + text + "'.", name);
            int year = int.Parse(digits.Substring(0, 4), CultureInfo.InvariantCulture);
            int month = int.Parse(digits.Substring(4, 2), CultureInfo.InvariantCulture);
            int day = int.Parse(digits.Substring(6, 2), CultureInfo.InvariantCulture);
            try
            {
                return new PersianCalendar().ToDateTime(year, month, day, 0, 0, 0, 0);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new ArgumentException("'" + text + "' is not a valid Persian date.", name, e);
            }
        }

        private static string Base64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
