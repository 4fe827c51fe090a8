// Replacement for TaxCollectData.Library (the سامانه مودیان client), which no registry serves:
// reads the company's RSA private key (PvKey) as users paste it: a PEM with headers, or bare base64 of PKCS#8 or PKCS#1.
using System;
using System.Security.Cryptography;
using System.Text;

namespace TaxCollectData.Library.Business
{
    internal static class PrivateKeyReader
    {
        /// <summary>Returns an RSA holding the key; throws CryptographicException / ArgumentException when it does not parse.</summary>
        internal static RSA Read(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentException("No private key was given (Init).");
            string text = key.Trim().Replace("\\n", "\n");
            var rsa = RSA.Create();
            try
            {
                if (text.Contains("-----BEGIN", StringComparison.Ordinal))
                {
                    if (text.Contains("ENCRYPTED", StringComparison.Ordinal))
                        throw new CryptographicException("The private key is encrypted; a key without a password is needed.");
                    rsa.ImportFromPem(text);
                    return rsa;
                }

                byte[] der = FromBase64(text);
                try
                {
                    rsa.ImportPkcs8PrivateKey(der, out _);
                }
                catch (CryptographicException)
                {
                    rsa.ImportRSAPrivateKey(der, out _);
                }
                return rsa;
            }
            catch
            {
                rsa.Dispose();
                throw;
            }
        }

        private static byte[] FromBase64(string text)
        {
            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
                if (!char.IsWhiteSpace(c)) sb.Append(c);
            try
            {
                return Convert.FromBase64String(sb.ToString());
            }
            catch (FormatException e)
            {
                throw new CryptographicException("The private key is neither a PEM nor base64.", e);
            }
        }
    }
}
