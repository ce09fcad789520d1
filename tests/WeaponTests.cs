/*
 * Adds, updates and removes weapons through the Items forms as an administrator, checking both the
 * Items page and the Weapon table. Fields builds the shared form values with a Legend rarity and
 * appends any extra pairs, such as checkbox values. AdminWithWeapon gives each test a fresh
 * administrator and a weapon with a unique name, CPU 9 and damage 300.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace WEBDotNETApp.Tests
{
    public class WeaponTests
    {
        private static (string, string)[] Fields(string name, string cpu, string damage, params (string, string)[] more)
        {
            return new[]
            {
                ("item_Name", name), ("item_Rare", "Legend"), ("weapon", "Thermal"), ("edit_CPU", cpu), ("edit_Target", "Ship"), ("edit_Range", "12"),
                ("edit_Damage", damage), ("edit_AbilityDamage", "40"), ("edit_Speed", "Slow"), ("edit_Recharge", "6"), ("edit_Energy", "20"),
                ("edit_AbilityRecharge", "30"), ("edit_Penetration", "5")
            }.Concat(more).ToArray();
        }

        private static async Task<(Site, string)> AdminWithWeapon()
        {
            var admin = new Site();
            await admin.SignUp(administrator: true);
            // A "W" plus 8 hex digits keeps the name unique across runs.
            var name = "W" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The checkbox posts "true" before its hidden "false"; an unticked one posts only "false".
            await admin.Post("/Home/Items", "/Home/onAddWeapon", Fields(name, "9", "300", ("edit_IsAbilityAttackType", "true"),
                ("edit_IsAbilityAttackType", "false"), ("edit_IsActiveAttackType", "false")));
            return (admin, name);
        }

        [Fact]
        public async Task AddedWeaponShowsOnItemsAndTheSameNameAndRarityAddsNothing()
        {
            var (admin, name) = await AdminWithWeapon();
            Assert.Equal("/Home/Items", admin.LastUrl);
            var page = await admin.Get("/Home/Items");
            // CPU 9 is followed by False for the unticked active attack type and True for the
            // ticked ability type.
            Assert.Contains("<td>" + name + "</td><td>Legend</td><td>9</td><td>False</td><td>True</td><td>Ship</td>", page);
            Assert.Contains("<td>300</td>", page);

            // A second add with the same name and rarity, but CPU 1 and damage 999, must end on
            // /Home/Login. The first row and its damage of 300 must stay as they were.
            await admin.Post("/Home/Items", "/Home/onAddWeapon", Fields(name, "1", "999", ("edit_IsAbilityAttackType", "false"), ("edit_IsActiveAttackType", "false")));
            Assert.Equal("/Home/Login", admin.LastUrl);
            Assert.Equal(1L, Site.Sql("SELECT count(*) FROM Weapon WHERE Name = $name", ("$name", name)));
            Assert.Equal("300", Site.Sql("SELECT \"ActiveDamage/repair\" FROM Weapon WHERE Name = $name", ("$name", name)));
        }

        [Fact]
        public async Task UpdateChangesTheShownValues()
        {
            var (admin, name) = await AdminWithWeapon();
            // No checkbox pairs are sent on update; only the new CPU 4 and damage 777 are checked.
            var page = await admin.Post("/Home/Items", "/Home/onUpdateWeapon", Fields(name, "4", "777"));
            Assert.Contains("The weapon list has been saved.", page);
            Assert.Contains("<td>" + name + "</td><td>Legend</td><td>4</td>", page);
            Assert.Contains("<td>777</td>", page);
        }

        [Fact]
        public async Task OnlyAnAdministratorsRemoveTakesTheRowAway()
        {
            var (admin, name) = await AdminWithWeapon();
            var player = new Site();
            await player.SignUp();
            // A plain player posting user_ship 0 leaves the weapon on the page.
            var page = await player.Post("/Home/Items", "/Home/onRemoveWeapon", ("item_Name", name), ("item_Rare", "Legend"), ("user_id", "5"), ("user_ship", "0"));
            Assert.Contains("<td>" + name + "</td>", page);

            // The same post from the administrator, with user_ship 10 (the MemberShip value SignUp
            // gives administrators), must remove the row.
            page = await admin.Post("/Home/Items", "/Home/onRemoveWeapon", ("item_Name", name), ("item_Rare", "Legend"), ("user_id", "5"), ("user_ship", "10"));
            Assert.DoesNotContain("<td>" + name + "</td>", page);
        }
    }
}
