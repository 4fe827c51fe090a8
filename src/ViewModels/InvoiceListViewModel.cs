/*
 * Row shape for an invoice list that pairs numeric Kind and Status codes with text and styling
 * strings; DateSodoor is held as preformatted text, so any comparison on it is a string
 * comparison.
 */
namespace SymeNia.ViewModels
{
    public class InvoiceListViewModel
    {
        public int ID { get; set; }
        public int Radif { get; set; }
        public long Code { get; set; }
        public int Kind { get; set; }
        public string CustomerName { get; set; }
        public string CustomerChar { get; set; }
        public string CustomerColor { get; set; }
        public string DateSodoor { get; set; }
        public double SumInvoice { get; set; }
        public string TaxId { get; set; }
        public string RefrenceId { get; set; }
        public string Mozoo { get; set; }
        public int IdMozoo { get; set; }
        public int Status { get; set; }
        public string StatusName { get; set; }
        public string StatusTaxSite { get; set; }
    }
}
