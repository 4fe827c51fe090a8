/*
 * Finds a license file in the application's base directory, decodes it from Base64 into UTF-16
 * XML, checks its XML digital signature against an RSA public key given as PEM, and maps the
 * signed License element's children into a LicenseFeatures object. LoadAndVerifyLicense drives the
 * whole path and throws at the first failing step, so a caller gets either a verified result or an
 * exception. IsCoveredBySignature and IsSameOrDescendant confirm that the License element read
 * lies inside content the signature references. Singleton offers a static slot for one loaded
 * result.
 */
using SymeNia.Models;
using ObtaRex.Helpers;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace SymeNia.Helpers
{
    public class LicHelper
    {
        /// <summary>
        /// Throws FileNotFoundException, InvalidDataException, FormatException, XmlException or
        /// CryptographicException depending on which step fails.
        /// </summary>
        public static LicenseFeatures LoadAndVerifyLicense(string publicKeyPem)
        {
            // BaseDirectory is where the application was loaded from, not the current working
            // directory.
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;

            // Find the first file with .eztsplic extension
            string licenseFilePath = Directory.GetFiles(baseDirectory, "*.eztsplic")
                                             .FirstOrDefault();

            // Directory.GetFiles gives no guaranteed order, so with several matching files any one
            // may be picked; no match gives null.
            if (licenseFilePath == null)
            {
                throw new FileNotFoundException("License file not found.");
            }

            // Read the Base64 encoded string from the license file
            string base64LicenseContent = File.ReadAllText(licenseFilePath, Encoding.Unicode);

            if (string.IsNullOrWhiteSpace(base64LicenseContent))
            {
                throw new InvalidDataException("License file is empty.");
            }

            // Convert the Base64 string back to Byte array
            byte[] byteArray;
            try
            {
                // The decoded bytes are read back as UTF-16, the same encoding used to read the
                // file, so both layers of the license must be written in UTF-16.
                byteArray = Convert.FromBase64String(base64LicenseContent);
            }
            catch (FormatException ex)
            {
                throw new FormatException("License content is not valid base64.", ex);
            }
            // Convert the Byte array back to the original string
            string licenseXmlContent = Encoding.Unicode.GetString(byteArray);

            // PreserveWhitespace must stay true because digests cover the exact text, and
            // reformatted whitespace would fail verification; a null XmlResolver stops external
            // resources from being fetched during load.
            var xmlDoc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
            xmlDoc.LoadXml(licenseXmlContent);

            // Find the Signature element
            var signatureNodes = xmlDoc.GetElementsByTagName("Signature");
            // Only the first match is used, and GetElementsByTagName compares the qualified name,
            // so a prefixed ds:Signature would not be found.
            if (signatureNodes.Count == 0)
                throw new CryptographicException("No Signature element found in the license.");

            var signedXml = new SignedXml(xmlDoc);
            signedXml.LoadXml((XmlElement)signatureNodes[0]);

            // Load the public key from PEM format
            using (RSA rsa = RSA.Create())
            {
                // CheckSignature then verifies the signature over SignedInfo and recomputes each
                // reference digest, so any change to signed content fails.
                rsa.ImportFromPem(publicKeyPem);

                // Verify the signature
                if (!signedXml.CheckSignature(rsa))
                    throw new CryptographicException("License signature verification failed.");

                // Parse and return the license features
                var features = new LicenseFeatures();

                // Find the License element
                var licenseNode = xmlDoc.SelectSingleNode("//License");
                // The XPath returns the first no-namespace License element at any depth.
                if (licenseNode == null)
                    throw new XmlException("License element not found in the XML.");

                // A valid signature alone does not show that this particular License element was
                // signed, since an unsigned one could come first in document order.
                if (!IsCoveredBySignature(signedXml, xmlDoc, licenseNode, (XmlElement)signatureNodes[0]))
                    throw new CryptographicException("License element is not covered by the signature.");

                // Extract license details from the License element
                foreach (XmlNode element in licenseNode.ChildNodes)
                {
                    // Only direct children are read, matched case-sensitively by name; a repeated
                    // name leaves the last value because each case overwrites the field.
                    switch (element.Name)
                    {
                        case "Owner":
                            features.Owner = element.InnerText;
                            break;

                        case "ExpireDate":
                            // TryParse uses the current culture, so a numeric day-month string may
                            // read differently between machines; failure leaves the date null.
                            if (DateTime.TryParse(element.InnerText, out var expireDate))
                                features.ExpireDate = expireDate;
                            else
                                features.ExpireDate = null; // Explicitly handle null if parsing fails
                            break;
                        case "SearchExpireDate":
                            if (DateTime.TryParse(element.InnerText, out var searchExpireDate))
                                features.SearchExpireDate = searchExpireDate;
                            else
                                features.SearchExpireDate = null; // Explicitly handle null if parsing fails
                            break;

                        case "CompanyId":
                            features.CompanyId = element.InnerText;
                            break;

                        case "HaveSearch":
                            // Only true or false in any letter case parse; any other text leaves
                            // HaveSearch false.
                            if (bool.TryParse(element.InnerText, out var haveSearch))
                                features.HaveSearch = haveSearch;
                            break;

                        default:
                            // Skip unknown elements
                            break;
                    }
                }

                return features;
            }
        }

        /// <summary>
        /// An empty reference URI covers the whole document and "#id" covers the element with that
        /// Id; other URI forms are ignored, and a node inside the Signature element is rejected
        /// first.
        /// </summary>
        private static bool IsCoveredBySignature(SignedXml signedXml, XmlDocument xmlDoc, XmlNode node, XmlElement signatureElement)
        {
            if (IsSameOrDescendant(node, signatureElement))
                return false;

            foreach (Reference reference in signedXml.SignedInfo.References)
            {
                if (string.IsNullOrEmpty(reference.Uri))
                    return true;

                if (reference.Uri.StartsWith("#", StringComparison.Ordinal))
                {
                    // GetIdElement searches Id, ID and id attributes; no match gives null and this
                    // reference is skipped.
                    var target = signedXml.GetIdElement(xmlDoc, reference.Uri.Substring(1));
                    if (target != null && IsSameOrDescendant(node, target))
                        return true;
                }
            }

            return false;
        }

        private static bool IsSameOrDescendant(XmlNode node, XmlNode ancestor)
        {
            // Walks ParentNode links until null, so a node counts as its own descendant.
            for (var current = node; current != null; current = current.ParentNode)
            {
                if (current == ancestor)
                    return true;
            }
            return false;
        }
    }
    public class Singleton
    {
        /// <summary>
        /// Shared process-wide through a public static field; it is null until assigned.
        /// </summary>
        public static LicenseFeatures Lic;
    }
}
