/*
 * Builds fleets through the constructor form and checks the Fleets and Ships tables. AddFleet
 * posts three ship ids together with the user's Id, as if sent from /Home/Constructor. The tests
 * expect ids 1, 2 and 3 to show as Ship One, Ship Two and Ship Three.
 */
using System.Threading.Tasks;
using Xunit;

namespace WEBDotNETApp.Tests
{
    public class ConstructorTests
    {
        private static Task<string> AddFleet(Site site, object userId, string ship1, string ship2, string ship3)
        {
            return site.Post("/Home/Constructor", "/Home/onAddFleet", ("shipId1", ship1), ("shipId2", ship2), ("shipId3", ship3), ("id", userId.ToString()));
        }

        [Fact]
        public async Task ThreeShipsMakeAFleetThatShowsOnBothPagesOnce()
        {
            var site = new Site();
            var name = await site.SignUp();
            var id = Site.Sql("SELECT Id FROM User WHERE loginName = $name", ("$name", name));
            Assert.Contains("name=\"shipId3\"", await site.Get("/Home/Constructor"));

            var page = await AddFleet(site, id, "3", "1", "2");
            Assert.Equal("/Home/ConstructorForFleet", site.LastUrl);
            Assert.Contains("The fleet has been created.", page);
            // The posted order 3, 1, 2 is kept in the table cells as Ship Three, Ship One, Ship
            // Two.
            Assert.Contains("<td>Ship Three</td><td>Ship One</td><td>Ship Two</td>", page);

            await AddFleet(site, id, "3", "1", "2");
            // Posting the same three ships again must still leave only one Fleets row for this
            // user.
            Assert.Equal(1L, Site.Sql("SELECT count(*) FROM Fleets WHERE UserId = $id", ("$id", id)));
            Assert.Contains("<td>Ship Three</td><td>Ship One</td><td>Ship Two</td>", await site.Get("/Home/Constructor"));
        }

        [Fact]
        public async Task OtherShipsMakeASecondFleetAndReuseEmptyShips()
        {
            var site = new Site();
            var name = await site.SignUp();
            var id = Site.Sql("SELECT Id FROM User WHERE loginName = $name", ("$name", name));
            await AddFleet(site, id, "1", "2", "3");
            // This count is taken after the first fleet exists and is compared once the second
            // fleet is added.
            var ships = Site.Sql("SELECT count(*) FROM Ships");
            // The same ship id may appear twice in one fleet.
            var page = await AddFleet(site, id, "2", "2", "1");
            Assert.Contains("<td>Ship Two</td><td>Ship Two</td><td>Ship One</td>", page);
            Assert.Equal(2L, Site.Sql("SELECT count(*) FROM Fleets WHERE UserId = $id", ("$id", id)));
            // The Ships count is unchanged, so the second fleet added no Ships rows.
            Assert.Equal(ships, Site.Sql("SELECT count(*) FROM Ships"));
        }
    }
}
