/*
 * Maps the ApplicationSetting table, where each row holds a string Key and a string Value under an
 * integer ID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("ApplicationSetting")]
    public class ApplicationSettingModel
    {
        [Key]
        public int ID { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
