/*
 * Entity for the Vahed table: an integer key, a VahedName text and the KalaModel rows that refer
 * to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("Vahed")]
    public class VahedModel
    {
        [Key]
        public int ID { get; set; }
        public string VahedName { get; set; }
        public ICollection<KalaModel> Kalas { get; set; }
    }
}
