/*
 * Lookup table KindCustomer. Each row names a customer kind, and customers reference it through
 * CustomerModel.Kind.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace SymeNia.Models
{
    [Table("KindCustomer")]
    public class KindCustomerModel
    {
        [Key]
        public int ID { get; set; }
        public string KindName { get; set; }
        #region نسبت دادن مدل ها

        public ICollection<CustomerModel> customers { get; set; }

        #endregion
    }
}
