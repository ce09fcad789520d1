/*
 * Maps the User table, one row per account, with required name, login, email and password-hash
 * columns and an int MemberShip level that the controller compares with 10.
 */
namespace WEBDotNETApp.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Table("User")]
    public class User
    {
        /// <summary>
        /// The application assigns Id as the current maximum plus one.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long Id { get; set; }

        [Required]
        [StringLength(50)]
        public string name { get; set; }

        [Required]
        [StringLength(50)]
        public string surname { get; set; }

        [Required]
        [StringLength(30)]
        public string loginName { get; set; }

        [Required]
        [StringLength(70)]
        public string email { get; set; }

        /// <summary>
        /// 68 characters fits the Base64 string that Crypto.HashPassword returns.
        /// </summary>
        [Required]
        [StringLength(68)]
        public string password { get; set; }

        public byte[] Avatar { get; set; }

        public int MemberShip { get; set; }
    }
}
