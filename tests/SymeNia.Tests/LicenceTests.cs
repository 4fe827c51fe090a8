using SymeNia.Helpers;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Xunit;

namespace SymeNia.Tests
{
    public class LicenceTests
    {
        /// <summary>
        /// The verifier reads this file. Each case writes it and deletes it afterwards.
        /// </summary>
        private static readonly string LicenceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test.eztsplic");
        private static readonly string AnyPublicKey;

        /// <summary>
        /// A fresh key that signs nothing, so no licence here can pass. These tests cover only
        /// refusals.
        /// </summary>
        static LicenceTests()
        {
            using (RSA rsa = RSA.Create(2048))
            {
                AnyPublicKey = rsa.ExportSubjectPublicKeyInfoPem();
            }
        }

        private static Exception CheckFile(string content)
        {
            if (content != null)
            {
                // null leaves the file absent, to test the missing-file case.
                File.WriteAllText(LicenceFile, content, Encoding.Unicode);
            }
            try
            {
                return Record.Exception(() => LicHelper.LoadAndVerifyLicense(AnyPublicKey));
            }
            finally
            {
                // Deleted even when verification throws, so one case never sees another's file.
                File.Delete(LicenceFile);
            }
        }

        private static string Packed(string xml)
        {
            // A licence is UTF-16 XML encoded as base64.
            return Convert.ToBase64String(Encoding.Unicode.GetBytes(xml));
        }

        [Fact]
        public void RefusesMissingEmptyAndNonBase64Files()
        {
            Assert.IsType<FileNotFoundException>(CheckFile(null));
            Assert.IsType<InvalidDataException>(CheckFile(""));
            Assert.IsType<FormatException>(CheckFile("this is not base64!"));
        }

        [Fact]
        public void RefusesUnsignedAndForeignSignedLicences()
        {
            const string licence = "<License><Owner>Someone</Owner><CompanyId>7</CompanyId></License>";
            Assert.Contains("No Signature", CheckFile(Packed(licence)).Message);

            // Signed with another key, so the signature is well formed but cannot verify against
            // AnyPublicKey. The enveloped transform leaves the signature element out of what is
            // signed.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(licence);
            using (RSA otherKey = RSA.Create(2048))
            {
                var signedXml = new SignedXml(doc) { SigningKey = otherKey };
                var reference = new Reference("");
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signedXml.AddReference(reference);
                signedXml.ComputeSignature();
                doc.DocumentElement.AppendChild(doc.ImportNode(signedXml.GetXml(), true));
            }
            Assert.Contains("verification failed", CheckFile(Packed(doc.OuterXml)).Message);
        }
    }
}
