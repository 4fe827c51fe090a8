/*
 * Flat, mutable record for one invoice line, holding item, unit, quantity, currency, discount,
 * tax, fee and payment figures with no logic, so any totals must be computed and kept consistent
 * by whoever fills it.
 */
namespace SymeNia.ViewModels
{
    public class InvoiceDetailViewModel
    {
        public int ID { get; set; }
        /// <summary>
        /// IDInvoice is an int while IDKala is a long, so item ids beyond the int range fit here
        /// but invoice ids do not.
        /// </summary>
        public int IDInvoice { get; set; }
        public int Radif { get; set; }
        public long IDKala { get; set; }

        public string KalaName { set; get; }
        public string KalaIdTax { set; get; }

        public string Vahed { get; set; }
        public int VahedId { get; set; }
        /// <summary>
        /// Quantities and amounts from here down are doubles and carry binary rounding;
        /// DecimalToDisplayConverter unboxes exactly this type.
        /// </summary>
        public double Tedad { get; set; }
        public double VaznKhales { get; set; }
        public double Mablagh { get; set; }
        public double MizanArz { get; set; }
        public string NoeArz { get; set; }
        public double NerkhArzBaRial { get; set; }
        public double ArzeshRiali { get; set; }
        public double ArzeshArzi { get; set; }
        public double MabGhablTakhfif { get; set; }
        public double MabTakhfif { get; set; }
        public double MabBaadTakhfif { get; set; }
        public double NerkhMaliat { get; set; }
        public double MabMaliat { get; set; }
        public string MozooSaierMaliat { get; set; }
        public double NerkhSaierMaliat { get; set; }
        public double MabSaierMaliat { get; set; }
        public string MozooSaierVojooh { get; set; }
        public double NerkhSaierVojooh { get; set; }
        public double MabSaierVojooh { get; set; }
        public double OjratSakht { get; set; }
        public double SoodForooshande { get; set; }
        public double HagholAmal { get; set; }
        public double SumOjrat { get; set; }
        public double Naghd { get; set; }
        public double SumMaliatAzPardakht { get; set; }
        public string HagholAmalId { get; set; }
        public double SumMablagh { get; set; }
        public double DiffBuySellArz { get; set; }
    }
}
