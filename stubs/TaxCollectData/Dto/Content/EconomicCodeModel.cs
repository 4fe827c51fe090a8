// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// a taxpayer found by its economic code in the replacement's register (TaxPayers.json).
using System.Text;

namespace TaxCollectData.Library.Dto.Content
{
    /// <summary>
    /// ToString() gives "EconomicCodeModel { Name = ..., Status = ..., Type = ..., PostalCode = ..., Address = ..., NationalId = ... }",
    /// the format AddCustomer.btnSearchCode_Click splits on ',', '{', '}' and '='. So that the split keeps working,
    /// ASCII commas in the values are written as the Persian comma '،' and the characters '{', '}' and '=' are dropped.
    /// </summary>
    public record EconomicCodeModel(string Name, string Status, string Type, string PostalCode, string Address, string NationalId)
    {
        public override string ToString()
        {
            var sb = new StringBuilder("EconomicCodeModel { ");
            sb.Append("Name = ").Append(Clean(Name));
            sb.Append(", Status = ").Append(Clean(Status));
            sb.Append(", Type = ").Append(Clean(Type));
            sb.Append(", PostalCode = ").Append(Clean(PostalCode));
            sb.Append(", Address = ").Append(Clean(Address));
            sb.Append(", NationalId = ").Append(Clean(NationalId));
            return sb.Append(" }").ToString();
        }

        private static string Clean(string value)
        {
            if (value == null) return "";
            return value.Replace(',', '\u060C').Replace("{", "").Replace("}", "").Replace("=", "").Replace('\r', ' ').Replace('\n', ' ').Trim();
        }
    }
}
