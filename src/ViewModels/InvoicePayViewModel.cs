/*
 * Row shape for one invoice payment, carrying terminal and card references as text, a numeric
 * payment type with its name, the date as a string and the amount as a double.
 */
namespace SymeNia.ViewModels
{
    public class InvoicePayViewModel
    {
        public int ID { get; set; }
        public int Radif { get; set; }
        public string NumSwich { get; set; }
        public string NumPazirande { get; set; }
        public string NumPayane { get; set; }
        public int KindPardakht { get; set; }
        public string KindPardakhtName { get; set; }
        public string NumPeygiri { get; set; }
        public string NumKart { get; set; }
        public string NationalCode { get; set; }
        public string DatePay { get; set; }
        public double SumPay { get; set; }
    }
}
