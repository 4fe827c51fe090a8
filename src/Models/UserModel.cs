/*
 * Maps the User table to rows of an integer key, a user name and a password held as text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SymeNia.Models
{
    [Table("User")]
    public class UserModel
    {
        [Key]
        public int ID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
