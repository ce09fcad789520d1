/*
 * Sets up request routing when the ASP.NET application starts, and declares the Entity Framework 6
 * code-first models and contexts for the data. Application_Start registers areas, then Web API
 * routes, then MVC routes, all into the shared RouteTable.Routes collection, where registration
 * order decides which pattern matches first. Two DbContext classes split the tables: LocalItems
 * covers Fitting, Ship and Weapon, and FleetModel covers Fleets and Ships. Constructor_model
 * carries lists of entity types from both contexts. Most stats are stored as short strings, which
 * the OnModelCreating overrides map to non-Unicode columns, many of them fixed-length.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace WEBDotNETApp
{
    /// <summary>
    /// Conventional MVC routing table. Global calls it after the Web API configuration, so api
    /// routes sit ahead of the catch-all pattern added here.
    /// </summary>
    public class RouteConfig
    {
        /// <summary>
        /// Appends to the collection passed in rather than replacing it, so calling it a second
        /// time would try to add another route named Default and throw.
        /// </summary>
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Routes are tried in the order they are added, so this rule must come before the
            // default route. Otherwise a request such as trace.axd would match
            // {controller}/{action}/{id} with "trace.axd" as the controller.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // With every segment defaulted, "/" resolves to Home/Home and "/Home" to Home/Home;
            // id may be left out entirely.
            routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Home", id = UrlParameter.Optional });
        }
    }

    /// <summary>
    /// Passed to GlobalConfiguration.Configure, which calls it with the global HttpConfiguration
    /// and then finalizes that configuration.
    /// </summary>
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Attribute routes are collected first, so they are matched before the convention
            // route below.
            config.MapHttpAttributeRoutes();
            // There is no action segment here: Web API picks the action by HTTP verb and
            // parameters. GET api/{controller}/5 binds 5 to a Get(int id) method, GET
            // api/{controller} reaches the parameterless Get, and id may be left out.
            config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{id}", new { id = RouteParameter.Optional });
        }
    }

    public class Global : HttpApplication
    {
        /// <summary>
        /// Runs once per application domain, before the first request is served.
        /// </summary>
        void Application_Start(object sender, EventArgs e)
        {
            AreaRegistration.RegisterAllAreas();

            // Web API routes go into the same RouteTable.Routes collection, so registering them
            // before the MVC default keeps a path like /api/x from being claimed by
            // {controller}/{action}/{id} with "api" as the controller.
            GlobalConfiguration.Configure(WebApiConfig.Register);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }
    }
}

namespace WEBDotNETApp.Models
{
    /// <summary>
    /// View model that bundles three lists of LocalItems entity types with two lists of FleetModel
    /// entity types. No list is initialized here, so each stays null until assigned.
    /// </summary>
    public class Constructor_model
    {
        public List<Weapon> weaponsList { get; set; }
        public List<Ship> shipsList { get; set; }
        public List<Fitting> fittingsList { get; set; }
        public List<Ships> ships { get; set; }
        public List<Fleets> fleets { get; set; }
    }

    /// <summary>
    /// Explicit table name, in place of the pluralized name that EF's convention would derive from
    /// the class name.
    /// </summary>
    [Table("Fitting")]
    public class Fitting
    {
        [Key]
        public int id { get; set; }

        /// <summary>
        /// EF checks Required and StringLength during SaveChanges, so a missing or over-long name
        /// fails the save with a DbEntityValidationException before any SQL runs. StringLength also
        /// sets the column size, which LocalItems turns into varchar(20).
        /// </summary>
        [Required]
        [StringLength(20)]
        public string name { get; set; }

        [Required]
        [StringLength(20)]
        public string rare { get; set; }

        /// <summary>
        /// Numeric-looking but kept as text of at most three characters. LocalItems makes this a
        /// fixed char(3) column, so on SQL Server a shorter value comes back right-padded with
        /// spaces: "5" is read as "5  ".
        /// </summary>
        [Required]
        [StringLength(3)]
        public string cpu { get; set; }

        [StringLength(10)]
        public string attackType { get; set; }

        /// <summary>
        /// One-character field in a fixed char(1) column. It is not Required, so null is allowed.
        /// </summary>
        [StringLength(1)]
        public string isActiveType { get; set; }

        [StringLength(1)]
        public string isPassiveType { get; set; }

        [StringLength(1)]
        public string isAbilityType { get; set; }

        [StringLength(6)]
        public string armor { get; set; }

        [StringLength(6)]
        public string shield { get; set; }

        [StringLength(5)]
        public string target { get; set; }

        [StringLength(2)]
        public string range { get; set; }

        [StringLength(5)]
        public string repairDamage { get; set; }

        [StringLength(4)]
        public string energy { get; set; }

        [StringLength(6)]
        public string recharge { get; set; }

        [StringLength(6)]
        public string abilityRecharge { get; set; }
        /// <summary>
        /// Has no attribute, so EF maps the byte array to a nullable varbinary(max) column by
        /// convention.
        /// </summary>
        public byte[] icon { get; set; }
    }

    /// <summary>
    /// Context over the Fleets and Ships tables. Each instance tracks its own entities and holds
    /// its connection until it is disposed.
    /// </summary>
    public class FleetModel : DbContext
    {
        /// <summary>
        /// The "name=" form requires a connection string called FleetModel in the config file. If
        /// none exists, EF throws instead of creating a database by convention.
        /// </summary>
        public FleetModel()
            : base("name=FleetModel")
        {
        }

        public virtual DbSet<Fleets> Fleets { get; set; }
        public virtual DbSet<Ships> Ships { get; set; }

        /// <summary>
        /// EF calls this once per context type per AppDomain and caches the model, so changes here
        /// take effect only after a restart. Each call maps one of the five weapon name or rarity
        /// properties of Ships to varchar instead of nvarchar.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Ships>()
                .Property(e => e.WeaponName1)
                .IsUnicode(false);

            modelBuilder.Entity<Ships>()
                .Property(e => e.WeaponRare1)
                .IsUnicode(false);

            modelBuilder.Entity<Ships>()
                .Property(e => e.WeaponName2)
                .IsUnicode(false);

            modelBuilder.Entity<Ships>()
                .Property(e => e.WeaponRare2)
                .IsUnicode(false);

            modelBuilder.Entity<Ships>()
                .Property(e => e.WeaponName3)
                .IsUnicode(false);

            modelBuilder.Entity<Ships>()
                .Property(e => e.WeaponRare3)
                .IsUnicode(false);

            modelBuilder.Entity<Ships>()
                .Property(e => e.WeaponName4)
                .IsUnicode(false);

            modelBuilder.Entity<Ships>()
                .Property(e => e.WeaponRare4)
                .IsUnicode(false);

            modelBuilder.Entity<Ships>()
                .Property(e => e.WeaponName5)
                .IsUnicode(false);

            modelBuilder.Entity<Ships>()
                .Property(e => e.WeaponRare5)
                .IsUnicode(false);
        }
    }

    /// <summary>
    /// One row per fleet with three optional ship slots. No navigation properties or foreign keys
    /// are declared, so EF enforces no link between a slot value and a ship row.
    /// </summary>
    public class Fleets
    {
        /// <summary>
        /// DatabaseGeneratedOption.None turns off the identity column that EF would otherwise
        /// create for a long key. The inserter must therefore supply FleetId, and a duplicate value
        /// fails the insert with a key violation.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public long FleetId { get; set; }

        public long UserId { get; set; }

        /// <summary>
        /// Nullable, so an empty slot is stored as NULL rather than 0.
        /// </summary>
        public int? ShipIdOne { get; set; }

        public int? ShipIdTwo { get; set; }

        public int? ShipIdThree { get; set; }
    }

    /// <summary>
    /// Web API controller whose two Get overloads return fixed strings. The one that runs is chosen
    /// by the verb and by whether an id is present.
    /// </summary>
    public class HomeController2 : ApiController
    {
        /// <summary>
        /// Answers a GET with no id. Web API serializes the array as the response body, for example
        /// ["value1","value2"] in JSON.
        /// </summary>
        public IEnumerable<string> Get()
        {
            return new string[] { "value1", "value2" };
        }

        public string Get(int id)
        {
            return "value";
        }

        public void Post([FromBody] string value)
        {
        }

        public void Put(int id, [FromBody] string value)
        {
        }

        public void Delete(int id)
        {
        }
    }

    /// <summary>
    /// Context over the Fitting, Ship and Weapon tables, reading its LocalItems connection string
    /// the same way FleetModel reads its own.
    /// </summary>
    public class LocalItems : DbContext
    {
        /// <summary>
        /// As with FleetModel, a missing LocalItems connection string makes construction fail
        /// rather than fall back to a conventional database.
        /// </summary>
        public LocalItems()
            : base("name=LocalItems")
        {
        }

        public virtual DbSet<Fitting> Fitting { get; set; }
        public virtual DbSet<Ship> Ship { get; set; }
        public virtual DbSet<Weapon> Weapon { get; set; }

        /// <summary>
        /// Every property listed here becomes varchar. Those also marked IsFixedLength become
        /// char(n), with n taken from the entity's StringLength attribute; for example, Ship.tier
        /// with StringLength(2) becomes char(2).
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Fitting>()
                .Property(e => e.name)
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.rare)
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.cpu)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.attackType)
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.isActiveType)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.isPassiveType)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.isAbilityType)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.armor)
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.shield)
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.target)
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.range)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.repairDamage)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.energy)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.recharge)
                .IsUnicode(false);

            modelBuilder.Entity<Fitting>()
                .Property(e => e.abilityRecharge)
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.name)
                .IsUnicode(false);

            // Targets the property that Ship maps to the database column named class.
            modelBuilder.Entity<Ship>()
                .Property(e => e._class)
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.shield)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.shield_sec)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.armor)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.weapons)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.fittings)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.rigging)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.cells)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.cpu)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.energy)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.energy_sec)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.speed_move)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.speed_turn)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.impactRange)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.energyRange)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.explosiveRange)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.repairStrength)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.impactDamage)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.energyDamage)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.explosiveDamage)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Ship>()
                .Property(e => e.tier)
                .IsFixedLength()
                .IsUnicode(false);

            // Fixed length combined with StringLength(255) gives char(255), so on SQL Server every
            // description is read back 255 characters long: a 40-character text returns with 215
            // trailing spaces.
            modelBuilder.Entity<Ship>()
                .Property(e => e.description)
                .IsFixedLength()
                .IsUnicode(false);

            // Weapon follows the same pattern. CPU, Range, Energy, ActiveDamage_repair,
            // AbilityDamage and Armor are fixed-length, and the rest are variable-length varchar.
            modelBuilder.Entity<Weapon>()
                .Property(e => e.Name)
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.Rare)
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.CPU)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.Target)
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.Range)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.DamageType)
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.Speed)
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.ActiveRecharge)
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.AbilityRecharge)
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.Penetration)
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.Energy)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.ActiveDamage_repair)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.AbilityDamage)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.AOE)
                .IsUnicode(false);

            modelBuilder.Entity<Weapon>()
                .Property(e => e.Armor)
                .IsFixedLength()
                .IsUnicode(false);
        }
    }

    /// <summary>
    /// Keeps the table name Ship rather than the pluralized name EF would derive from the class.
    /// </summary>
    [Table("Ship")]
    public class Ship
    {
        /// <summary>
        /// The shipId is assigned by whoever inserts the row, not by the database, and it is the
        /// value that Ships.shipId refers to; the Fleets ShipId slots hold Ships.Id.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int shipId { get; set; }

        [StringLength(20)]
        public string name { get; set; }

        /// <summary>
        /// class is a C# keyword, so the property carries a prefix and Column maps it back to the
        /// real column name.
        /// </summary>
        [Column("class")]
        [StringLength(20)]
        public string _class { get; set; }

        [Required]
        [StringLength(7)]
        public string shield { get; set; }

        /// <summary>
        /// The column name contains a slash, which a C# identifier cannot hold, so the property
        /// uses an underscore and Column restores the real name. The same applies to energy/sec,
        /// speed/move and speed/turn.
        /// </summary>
        [Column("shield/sec")]
        [Required]
        [StringLength(3)]
        public string shield_sec { get; set; }

        [Required]
        [StringLength(7)]
        public string armor { get; set; }

        /// <summary>
        /// weapons, fittings, rigging and cells each hold one character in a char(1) column.
        /// Because they are Required, a null or empty string fails validation on save.
        /// </summary>
        [Required]
        [StringLength(1)]
        public string weapons { get; set; }

        [Required]
        [StringLength(1)]
        public string fittings { get; set; }

        [Required]
        [StringLength(1)]
        public string rigging { get; set; }

        [Required]
        [StringLength(1)]
        public string cells { get; set; }

        [Required]
        [StringLength(5)]
        public string cpu { get; set; }

        [Required]
        [StringLength(5)]
        public string energy { get; set; }

        [Column("energy/sec")]
        [Required]
        [StringLength(3)]
        public string energy_sec { get; set; }

        [Column("speed/move")]
        [Required]
        [StringLength(4)]
        public string speed_move { get; set; }

        [Column("speed/turn")]
        [Required]
        [StringLength(4)]
        public string speed_turn { get; set; }

        [StringLength(4)]
        public string impactRange { get; set; }

        [StringLength(4)]
        public string energyRange { get; set; }

        [StringLength(4)]
        public string explosiveRange { get; set; }

        [StringLength(4)]
        public string repairStrength { get; set; }

        [StringLength(4)]
        public string impactDamage { get; set; }

        [StringLength(4)]
        public string energyDamage { get; set; }

        [StringLength(4)]
        public string explosiveDamage { get; set; }

        [StringLength(2)]
        public string tier { get; set; }
        /// <summary>
        /// Two separate image blobs, each mapped by convention to a nullable varbinary(max) column.
        /// </summary>
        public byte[] iconV { get; set; }
        public byte[] iconH { get; set; }

        /// <summary>
        /// StringLength caps the text at 255 characters, and a longer value fails validation on
        /// save.
        /// </summary>
        [StringLength(255)]
        public string description { get; set; }
    }
}
