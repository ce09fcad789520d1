/*
 * Entity Framework context for accounts. It reads its connection string named UsersModel from
 * configuration and exposes the User table.
 */
namespace WEBDotNETApp.Models
{
    using System.Data.Entity;
    using System.ComponentModel.DataAnnotations.Schema;

    public class UsersModel : DbContext
    {
        public UsersModel()
            : base("name=UsersModel")
        {
        }

        public virtual DbSet<User> User { get; set; }

        /// <summary>
        /// Maps the five text columns of User as non-Unicode, so they are stored as varchar rather
        /// than nvarchar.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<User>()
                .Property(e => e.name)
                .IsUnicode(false);

            modelBuilder.Entity<User>()
                .Property(e => e.surname)
                .IsUnicode(false);

            modelBuilder.Entity<User>()
                .Property(e => e.loginName)
                .IsUnicode(false);

            modelBuilder.Entity<User>()
                .Property(e => e.email)
                .IsUnicode(false);

            modelBuilder.Entity<User>()
                .Property(e => e.password)
                .IsUnicode(false);
        }
    }
}
