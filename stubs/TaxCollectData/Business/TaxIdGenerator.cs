// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// the tax id (شماره منحصر به فرد مالیاتی) of the published layout:
//   memory id (6 characters) + days since 1970-01-01 (5 hex digits) + serial (10 hex digits) + Verhoeff check digit,
// the check digit computed over: the memory id with each letter replaced by its character code (decimal),
// the day count padded to 6 decimal digits and the serial padded to 12 decimal digits. Upper case.
using System;
using System.Globalization;
using System.Text;

namespace TaxCollectData.Library.Business
{
    public sealed class TaxIdGenerator
    {
        internal const int TaxIdLength = 22;
        internal const long MaxSerial = 999_999_999_999L; // 12 decimal digits (fits in 10 hex digits)
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal TaxIdGenerator()
        {
        }

        /// <param name="memoryId">The memory id of the taxpayer, taken as it is (null as empty): a plain save builds the id
        /// before any memory id exists, and SendInvoices refuses an id that is not well formed.</param>
        /// <param name="serial">The invoice's serial number (0 .. 999999999999).</param>
        /// <param name="date">The issue date; a Local date is taken in UTC, others as they are.</param>
        public string GenerateTaxId(string memoryId, long serial, DateTime date)
        {
            string id = memoryId?.Trim().ToUpperInvariant() ?? "";
            if (serial < 0 || serial > MaxSerial)
                throw new ArgumentOutOfRangeException(nameof(serial), serial, "The serial must be between 0 and " + MaxSerial + ".");
            if (date.Kind == DateTimeKind.Local)
                date = date.ToUniversalTime();
            long days = (long)Math.Floor((DateTime.SpecifyKind(date, DateTimeKind.Utc) - Epoch).TotalDays);
            if (days < 0 || days > 0xFFFFF)
                throw new ArgumentOutOfRangeException(nameof(date), date, "The date must be on or after 1970-01-01.");

            string hex = id + days.ToString("X5", CultureInfo.InvariantCulture) + serial.ToString("X10", CultureInfo.InvariantCulture);
            return hex + CheckDigit(id, days, serial).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Checks a tax id against the layout for the given memory id; returns null when it is well formed, else the reason.</summary>
        internal static string Validate(string taxId, string memoryId)
        {
            if (string.IsNullOrWhiteSpace(taxId))
                return "شماره منحصر به فرد مالیاتی خالی است";
            string id;
            try { id = NormalizeMemoryId(memoryId); }
            catch (ArgumentException) { return "شناسه حافظه مالیاتی نامعتبر است"; }
            string t = taxId.Trim().ToUpperInvariant();
            if (t.Length != TaxIdLength)
                return "طول شماره منحصر به فرد مالیاتی باید " + TaxIdLength + " نویسه باشد";
            if (!t.StartsWith(id, StringComparison.Ordinal))
                return "شماره منحصر به فرد مالیاتی با شناسه حافظه مالیاتی " + id + " آغاز نمی شود";
            if (!long.TryParse(t.Substring(6, 5), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out long days))
                return "بخش تاریخ شماره منحصر به فرد مالیاتی هگزادسیمال نیست";
            if (!long.TryParse(t.Substring(11, 10), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out long serial))
                return "بخش سریال شماره منحصر به فرد مالیاتی هگزادسیمال نیست";
            if (serial > MaxSerial)
                return "سریال شماره منحصر به فرد مالیاتی بیش از حد مجاز است";
            char check = t[21];
            if (check < '0' || check > '9' || check - '0' != CheckDigit(id, days, serial))
                return "رقم کنترلی شماره منحصر به فرد مالیاتی نادرست است";
            return null;
        }

        internal static string NormalizeMemoryId(string memoryId)
        {
            string id = memoryId?.Trim().ToUpperInvariant();
            if (id == null || id.Length != 6)
                throw new ArgumentException("The memory id must have 6 characters.", nameof(memoryId));
            foreach (char c in id)
                if (!((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z')))
                    throw new ArgumentException("The memory id may hold only digits and Latin letters.", nameof(memoryId));
            return id;
        }

        private static int CheckDigit(string memoryId, long days, long serial)
        {
            var digits = new StringBuilder();
            foreach (char c in memoryId)
            {
                if (c >= '0' && c <= '9') digits.Append(c);
                else digits.Append(((int)c).ToString(CultureInfo.InvariantCulture));
            }
            digits.Append(days.ToString("D6", CultureInfo.InvariantCulture));
            digits.Append(serial.ToString("D12", CultureInfo.InvariantCulture));
            return Verhoeff.Generate(digits.ToString());
        }
    }

    /// <summary>The Verhoeff check digit (dihedral group D5).</summary>
    internal static class Verhoeff
    {
        private static readonly int[,] D =
        {
            { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 },
            { 1, 2, 3, 4, 0, 6, 7, 8, 9, 5 },
            { 2, 3, 4, 0, 1, 7, 8, 9, 5, 6 },
            { 3, 4, 0, 1, 2, 8, 9, 5, 6, 7 },
            { 4, 0, 1, 2, 3, 9, 5, 6, 7, 8 },
            { 5, 9, 8, 7, 6, 0, 4, 3, 2, 1 },
            { 6, 5, 9, 8, 7, 1, 0, 4, 3, 2 },
            { 7, 6, 5, 9, 8, 2, 1, 0, 4, 3 },
            { 8, 7, 6, 5, 9, 3, 2, 1, 0, 4 },
            { 9, 8, 7, 6, 5, 4, 3, 2, 1, 0 },
        };

        private static readonly int[,] P =
        {
            { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 },
            { 1, 5, 7, 6, 2, 8, 3, 0, 9, 4 },
            { 5, 8, 0, 3, 7, 9, 6, 1, 4, 2 },
            { 8, 9, 1, 6, 0, 4, 3, 5, 2, 7 },
            { 9, 4, 5, 3, 1, 2, 7, 6, 8, 0 },
            { 4, 2, 8, 6, 5, 7, 3, 9, 0, 1 },
            { 2, 7, 9, 3, 8, 0, 6, 4, 1, 5 },
            { 7, 0, 4, 6, 9, 1, 3, 2, 5, 8 },
        };

        private static readonly int[] Inv = { 0, 4, 3, 2, 1, 5, 6, 7, 8, 9 };

        /// <summary>The check digit to append to <paramref name="digits"/>.</summary>
        internal static int Generate(string digits)
        {
            int c = 0;
            for (int i = 0; i < digits.Length; i++)
                c = D[c, P[(i + 1) % 8, digits[digits.Length - 1 - i] - '0']];
            return Inv[c];
        }
    }
}
