/*
 * Maps the Customer table. It holds the customer's identifiers, contact data and a Kind and
 * Status, each resolved to a lookup row through a foreign key. It also exposes the invoices that
 * reference the customer.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace SymeNia.Models
{
    [Table("Customer")]
    public class CustomerModel
    {
        [Key]
        public long ID { get; set; }
        /// <summary>
        /// Invoices point at a customer through InvoiceModel.CustomerCode, a long like this field,
        /// and printInvoiceTax fetches the customer with GetByCode.
        /// </summary>
        public long Code { get; set; }
        public string CharName { get; set; }
        public string BgColor { get; set; }
        public string CustomerName { get; set; }
        //حقیقی
        //حقوقی
        public int Kind { get; set; }
        public string NationalCode { get; set; }
        public string CodeEghtesadi { get; set; }
        public string CodePosti { get; set; }
        public string Tell { get; set; }
        public string Address { get; set; }
        public string CodeShobe { get; set; }
        public string PassportId { get; set; }
        public int Status { get; set; }

        #region نسبت دادن مدل ها

        /// <summary>
        /// Kind is the foreign key to a KindCustomerModel row, whose customers collection is the
        /// inverse side.
        /// </summary>
        [ForeignKey("Kind")]
        public KindCustomerModel kindCustomerModel { get; set; }

        [ForeignKey("Status")]
        public StatusModel statusModel { get; set; }

        /// <summary>
        /// This is the inverse of InvoiceModel.Customer.
        /// </summary>
        public ICollection<InvoiceModel> invoices { get; set; }

        #endregion
    }
}
