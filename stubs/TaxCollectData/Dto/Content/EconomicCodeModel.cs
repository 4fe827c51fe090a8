// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// a taxpayer found by its economic code in the replacement's register (TaxPayers.json).
namespace TaxCollectData.Library.Dto.Content
{
    public record EconomicCodeModel(string Name, string Status, string Type, string PostalCode, string Address, string NationalId);
}
