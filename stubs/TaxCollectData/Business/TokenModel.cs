// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// the token TaxApis.RequestToken returns (AppSetting keeps it and drops it when ExpiresIn < 300).
namespace TaxCollectData.Library.Business
{
    public class TokenModel
    {
        /// <summary>A JWT-shaped token (header.payload.signature, base64url), signed RS256 with the company's private key.</summary>
        public string Token { get; set; }
        /// <summary>Lifetime of the token in seconds.</summary>
        public long ExpiresIn { get; set; }
    }
}
