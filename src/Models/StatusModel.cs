/*
 * Status table entity: a keyed StatusName serving as a navigation target for KalaModel,
 * CustomerModel and CompanyModel rows, each exposed as its own collection.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("Status")]
    public class StatusModel
    {
        [Key]
        public int ID { get; set; }
        public string StatusName { get; set; }
        public ICollection<KalaModel> Kalas { get; set; }
        public ICollection<CustomerModel> customers { get; set; }
        public ICollection<CompanyModel> companies { get; set; }

    }
}
