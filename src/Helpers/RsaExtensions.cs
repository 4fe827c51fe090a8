/*
 * Adds an RSA extension that parses a PEM string with BouncyCastle's PemReader and, when the
 * object read is an RSA key, copies its parameters into the given RSA instance.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;

namespace ObtaRex.Helpers
{
    public static class RsaExtensions
    {
        /// <summary>
        /// Only the first PEM object is read; text with no PEM block makes ReadObject return null,
        /// and that or any non-RSA object such as a certificate raises FormatException.
        /// </summary>
        public static void ImportFromPem(this RSA rsa, string pem)
        {
            if (rsa == null)
                throw new ArgumentNullException(nameof(rsa));
            if (string.IsNullOrWhiteSpace(pem))
                throw new ArgumentNullException(nameof(pem));

            pem = pem.Trim();

            using (var sr = new StringReader(pem))
            {
                var reader = new PemReader(sr);
                var keyObject = reader.ReadObject();

                if (keyObject is RsaKeyParameters rsaKey)
                {
                    var parameters = DotNetUtilities.ToRSAParameters(rsaKey);
                    rsa.ImportParameters(parameters);
                }
                else
                {
                    throw new FormatException("PEM format is not recognized as a public RSA key.");
                }
            }
        }
    }
}
