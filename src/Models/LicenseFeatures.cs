/*
 * Holds values read from a verified license; dates stay null when absent or unparsable, and
 * HaveSearch stays false.
 */
using System;

namespace SymeNia.Models
{
    public class LicenseFeatures
    {
        public string Owner { get; set; }
        public DateTime? ExpireDate { get; set; }
        public DateTime? SearchExpireDate { get; set; }
        public string CompanyId { get; set; }
        public bool HaveSearch { get; set; }
    }
}
