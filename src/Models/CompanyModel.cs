/*
 * Maps one row of the Company table: identity, tax identifiers, key strings, contact details and
 * the database name that ties the company to its own data. A foreign key links the row to
 * StatusModel.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("Company")]
    public class CompanyModel
    {
        [Key]
        public int ID { get; set; }
        public string CompanyName { get; set; }
        public string CharName { get; set; }
        public string BgColor { get; set; }
        public string CodeEghtesadi { get; set; }
        public string IdTax { get; set; }
        public string PvKey { get; set; }
        public string PubKey { get; set; }
        public string PubKeyOrg { get; set; }
        public string PostalCode { get; set; }
        public string Address { get; set; }
        public string Tell { get; set; }
        public string CodeShobe { get; set; }
        public string SabtGharardadId { get; set; }
        public string CodeGomrokEzhar { get; set; }
        /// <summary>
        /// printInvoiceTax looks the company up in the "Maindb" database by matching this value
        /// against AppSetting.DbName.
        /// </summary>
        public string DbName { get; set; }
        public int Status { get; set; }

        #region نسبت دادن مدل ها

        /// <summary>
        /// Makes the Status integer the foreign key that loads the related StatusModel row.
        /// </summary>
        [ForeignKey("Status")]
        public StatusModel statusModel { get; set; }
        #endregion
    }
}
