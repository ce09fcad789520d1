/*
 * Maps the Weapon table of the item catalog. A weapon is identified by Name and Rare together.
 * Nearly all its stats are short required strings rather than numbers, written exactly as
 * onAddWeapon and onUpdateWeapon receive them from the form.
 */
namespace WEBDotNETApp.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    [Table("Weapon")]
    public class Weapon
    {
        /// <summary>
        /// Key part 0. Together with Rare (part 1) it forms the composite key, so a given Name can
        /// appear once per Rare value.
        /// </summary>
        [Key]
        [Column(Order = 0)]
        [StringLength(20)]
        public string Name { get; set; }

        [Key]
        [Column(Order = 1)]
        [StringLength(20)]
        public string Rare { get; set; }

        [Required]
        [StringLength(3)]
        public string CPU { get; set; }

        public bool IsActiveAttackType { get; set; }

        public bool IsAbilityAttackType { get; set; }

        [Required]
        [StringLength(8)]
        public string Target { get; set; }

        [Required]
        [StringLength(4)]
        public string Range { get; set; }

        [Required]
        [StringLength(10)]
        public string DamageType { get; set; }

        [Required]
        [StringLength(10)]
        public string Speed { get; set; }

        [Required]
        [StringLength(8)]
        public string ActiveRecharge { get; set; }

        [Required]
        [StringLength(8)]
        public string AbilityRecharge { get; set; }

        [Required]
        [StringLength(4)]
        public string Penetration { get; set; }

        [Required]
        [StringLength(4)]
        public string Energy { get; set; }

        /// <summary>
        /// The column name contains a slash, which a property name cannot, so the attribute maps it
        /// explicitly.
        /// </summary>
        [Column("ActiveDamage/repair")]
        [Required]
        [StringLength(10)]
        public string ActiveDamage_repair { get; set; }

        [Required]
        [StringLength(10)]
        public string AbilityDamage { get; set; }

        /// <summary>
        /// AOE, Armor and Icon are optional, and the controller's add and update handlers do not
        /// set them.
        /// </summary>
        [StringLength(4)]
        public string AOE { get; set; }

        [StringLength(3)]
        public string Armor { get; set; }

        public byte[] Icon { get; set; }
    }
}
