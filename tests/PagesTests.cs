/*
 * Checks that public pages open for a visitor who is not signed in and show what is in the
 * database.
 */
using System.Threading.Tasks;
using Xunit;

namespace WEBDotNETApp.Tests
{
    public class PagesTests
    {
        [Fact]
        public async Task RootAndHomeOpenTheHomePage()
        {
            var site = new Site();
            // The root path and /Home/Home must both render the Home heading.
            Assert.Contains("<h1>Home</h1>", await site.Get("/"));
            Assert.Contains("<h1>Home</h1>", await site.Get("/Home/Home"));
        }

        [Fact]
        public async Task WeaponRowInDatabaseShowsOnItems()
        {
            // The row goes straight into the Weapon table. The column name with a slash has to be
            // quoted.
            Site.Sql("INSERT INTO Weapon (Name, Rare, CPU, IsActiveAttackType, IsAbilityAttackType, Target, Range, DamageType, Speed, ActiveRecharge, AbilityRecharge, Penetration, Energy, \"ActiveDamage/repair\", AbilityDamage) " +
                "VALUES ($name, 'Epic', '7', 1, 0, 'Ship', '9', 'Kinetic', 'Fast', '4', '8', '3', '12', '250', '60')", ("$name", "Seeded cannon"));
            var items = await new Site().Get("/Home/Items");
            // IsActiveAttackType 1 and IsAbilityAttackType 0 must appear as True and False after
            // the CPU value 7.
            Assert.Matches("<td>Seeded cannon</td><td>Epic</td><td>7</td><td>True</td><td>False</td>", items);
            Assert.Contains("<td>Kinetic</td>", items);
        }
    }
}
