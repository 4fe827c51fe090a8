/*
 * Maps the Kala table: an item's codes, display name and colour, tax identifier, rates and subject
 * strings. Its unit, kind and status are resolved through foreign keys, and the detail lines that
 * use the item are exposed as a collection.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace SymeNia.Models
{
    [Table("Kala")]
    public class KalaModel
    {
        [Key]
        public long ID { get; set; }
        public long Code { get; set; }
        public string CharName { get; set; }
        public string BgColor { get; set; }
        /// <summary>
        /// String identifier, separate from the numeric ID and Code.
        /// </summary>
        public string TaxId { get; set; }
        public string KalaName { get; set; }
        public int Kind { get; set; }
        public int Vahed { get; set; }
        /// <summary>
        /// Rates are doubles; nothing in this class applies them to detail amounts.
        /// </summary>
        public double NerkhArzesh { get; set; }
        public double NerkhVojooh { get; set; }
        public string MozooVojooh { get; set; }
        public string MozooSaierMaliat { get; set; }
        public double NerkhSaierMaliat { get; set; }
        public int Status { get; set; }
        #region نسبت دادن مدل ها

        /// <summary>
        /// Vahed is the foreign key to VahedModel.
        /// </summary>
        [ForeignKey("Vahed"), Column("ID")]
        public VahedModel vahedModel { get; set; }


        /// <summary>
        /// Kind is the foreign key to KindKalaModel, whose Kalas collection is the inverse side.
        /// </summary>
        [ForeignKey("Kind"), Column("ID")]
        public KindKalaModel kindkalaModel { get; set; }

        [ForeignKey("Status"), Column("ID")]
        public StatusModel statusModel { get; set; }

        /// <summary>
        /// This is the inverse of InvoiceDetailModel.kalaModel.
        /// </summary>
        public ICollection<InvoiceDetailModel> invoiceDetailModel { get; set; }

        #endregion
    }
}
