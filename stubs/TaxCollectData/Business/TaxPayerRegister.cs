// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// the register of taxpayers that the economic-code inquiry reads: TaxPayers.json beside the program
// (AppContext.BaseDirectory), a JSON array of objects with EconomicCode, Name, Status, Type, PostalCode,
// Address and NationalId. No file, or a code that is not in it, means "not found".
using System;
using System.IO;
using System.Text;
using System.Text.Json;
using TaxCollectData.Library.Dto.Content;

namespace TaxCollectData.Library.Business
{
    internal static class TaxPayerRegister
    {
        internal const string FileName = "TaxPayers.json";

        internal static string FilePath => Path.Combine(AppContext.BaseDirectory, FileName);

        internal static EconomicCodeModel Find(string economicCode)
        {
            string code = NormalizeDigits(economicCode);
            if (code.Length == 0)
                return null;
            string path = FilePath;
            if (!File.Exists(path))
                return null;

            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(File.ReadAllText(path), options);
            }
            catch (JsonException e)
            {
                throw new InvalidDataException("The register of taxpayers (" + path + ") is not valid JSON: " + e.Message, e);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Array)
                    throw new InvalidDataException("The register of taxpayers (" + path + ") must be a JSON array.");
                foreach (JsonElement entry in doc.RootElement.EnumerateArray())
                {
                    if (entry.ValueKind != JsonValueKind.Object)
                        continue;
                    if (NormalizeDigits(Get(entry, "EconomicCode")) != code)
                        continue;
                    return new EconomicCodeModel(
                        Get(entry, "Name"),
                        Get(entry, "Status"),
                        Get(entry, "Type"),
                        Get(entry, "PostalCode"),
                        Get(entry, "Address"),
                        Get(entry, "NationalId"));
                }
            }
            return null;
        }

        /// <summary>The property's value as text (strings as they are, numbers as written), matching the name case-insensitively.</summary>
        private static string Get(JsonElement entry, string name)
        {
            foreach (JsonProperty p in entry.EnumerateObject())
            {
                if (!string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                    continue;
                switch (p.Value.ValueKind)
                {
                    case JsonValueKind.String: return p.Value.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False: return p.Value.GetRawText();
                    default: return null;
                }
            }
            return null;
        }

        /// <summary>Trims and turns Persian and Arabic-Indic digits into ASCII digits.</summary>
        private static string NormalizeDigits(string text)
        {
            if (text == null) return "";
            var sb = new StringBuilder(text.Length);
            foreach (char c in text.Trim())
            {
                if (c >= '\u06F0' && c <= '\u06F9') sb.Append((char)('0' + (c - '\u06F0')));
                else if (c >= '\u0660' && c <= '\u0669') sb.Append((char)('0' + (c - '\u0660')));
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
