/*
 * Maps the Setting table as key and value text pairs, each row identified by an integer ID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("Setting")]
    public class SettingModel
    {
        [Key]
        public int ID { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        
    }
}
