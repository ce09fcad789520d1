/*
 * Maps one saved ship row: a ship type id, five weapon slots held as Name and Rare string pairs of
 * up to 20 characters, and five nullable fitting ids. The controller treats a row whose ten
 * strings are "" and whose fittings are -1 as empty, and points fleets at such rows.
 */
namespace WEBDotNETApp.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class Ships
    {
        /// <summary>
        /// The database does not generate Id, so callers must supply it; onAddFleet uses maximum
        /// plus one.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int Id { get; set; }

        public int shipId { get; set; }

        [StringLength(20)]
        public string WeaponName1 { get; set; }

        [StringLength(20)]
        public string WeaponRare1 { get; set; }

        [StringLength(20)]
        public string WeaponName2 { get; set; }

        [StringLength(20)]
        public string WeaponRare2 { get; set; }

        [StringLength(20)]
        public string WeaponName3 { get; set; }

        [StringLength(20)]
        public string WeaponRare3 { get; set; }

        [StringLength(20)]
        public string WeaponName4 { get; set; }

        [StringLength(20)]
        public string WeaponRare4 { get; set; }

        [StringLength(20)]
        public string WeaponName5 { get; set; }

        [StringLength(20)]
        public string WeaponRare5 { get; set; }

        public int? Fitting1 { get; set; }

        public int? Fitting2 { get; set; }

        public int? Fitting3 { get; set; }

        public int? Fitting4 { get; set; }

        public int? Fitting5 { get; set; }
    }
}
