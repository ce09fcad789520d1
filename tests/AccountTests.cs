/*
 * Drives the account pages of a running site through Site browsers and checks both the returned
 * HTML and the User table behind it. Each new Site keeps its own cookies, so a fresh one acts as a
 * second visitor who is not signed in. Sign-ups go through Site.SignUp. It gives each user a
 * unique login name, the email name plus "@mail.test" and the password "secret", which the later
 * sign-ins reuse. LastUrl holds the path after redirects, so it shows which page a form post ended
 * on.
 */
using System.Threading.Tasks;
using Xunit;

namespace WEBDotNETApp.Tests
{
    public class AccountTests
    {
        [Fact]
        public async Task TwoSignUpsInARowBothSucceedAndSignIn()
        {
            foreach (var site in new[] { new Site(), new Site() })
            {
                var name = await site.SignUp();
                Assert.Equal("/Home/Home", site.LastUrl);
                Assert.Contains("<span>" + name + "</span>", await site.Get("/Home/Home"));
                // Sql returns count(*) as a 64-bit integer, hence 1L. Exactly one row means each
                // sign-up stored its name once.
                Assert.Equal(1L, Site.Sql("SELECT count(*) FROM User WHERE loginName = $name", ("$name", name)));
            }
        }

        [Fact]
        public async Task TakenLoginNameReturnsToLoginWithItsMessage()
        {
            var name = await new Site().SignUp();
            var site = new Site();
            // A second browser signs up with the login name the first one already holds; only the
            // other fields differ.
            var page = await site.Post("/Home/Login", "/Home/onAddUser", ("signup_firstname", "Other"), ("signup_surname", "Player"), ("signup_username", name),
                ("signup_email", "other@mail.test"), ("signup_password", "pw"), ("signup_password2", "pw"));
            Assert.Equal("/Home/Login", site.LastUrl);
            Assert.Contains("That login name is taken.", page);
        }

        [Fact]
        public async Task SignInWithRightPasswordAndNotWithWrongOne()
        {
            var name = await new Site().SignUp();
            // The stored password must differ from the "secret" typed at sign-up, so the column
            // does not hold the typed text.
            Assert.NotEqual("secret", Site.Sql("SELECT password FROM User WHERE loginName = $name", ("$name", name)));
            var wrong = new Site();
            var page = await wrong.Post("/Home/Login", "/Home/onGetUser", ("login_email", name + "@mail.test"), ("login_password", "wrong"));
            Assert.Equal("/Home/Login", wrong.LastUrl);
            Assert.Contains("Wrong email or password.", page);
            // A failed sign-in must not show the user's name anywhere on the page.
            Assert.DoesNotContain(name, page);

            var right = new Site();
            page = await right.Post("/Home/Login", "/Home/onGetUser", ("login_email", name + "@mail.test"), ("login_password", "secret"));
            Assert.Equal("/Home/Home", right.LastUrl);
            Assert.Contains("<span>" + name + "</span>", page);
        }

        [Fact]
        public async Task SignOutForgetsTheUser()
        {
            var site = new Site();
            var name = await site.SignUp();
            // The referrer /Home/Home is where the sign-out link sits. The redirect must end on a
            // page that has the Login link and no user name.
            var page = await site.Get("/Home/onExitUser", "/Home/Home");
            Assert.DoesNotContain(name, page);
            Assert.Contains("href=\"/Home/Login\"", page);
        }

        [Fact]
        public async Task EditedProfileShowsTheNewValues()
        {
            var site = new Site();
            var name = await site.SignUp();
            // The Id comes back as an object and becomes text when it is joined to the query
            // string.
            var id = Site.Sql("SELECT Id FROM User WHERE loginName = $name", ("$name", name));
            // The edit form must be prefilled with the first name "First" that SignUp sent.
            Assert.Contains("value=\"First\"", await site.Get("/Home/EditUser?userId=" + id));
            var page = await site.Post("/Home/EditUser?userId=" + id, "/Home/onUpdateUser", ("edit_id2", id.ToString()), ("edit_firstname", "Renamed"),
                ("edit_surname", "Person"), ("edit_username", name), ("edit_email", "new-" + name + "@mail.test"), ("edit_password", "changed"), ("edit_password2", "changed"));
            Assert.Equal("/Home/Profile?userId=" + id, site.LastUrl);
            Assert.Contains("Name: Renamed", page);
            Assert.Contains("Email: new-" + name + "@mail.test", page);

            // A fresh browser shows that the new email and password now work for sign-in.
            var again = new Site();
            await again.Post("/Home/Login", "/Home/onGetUser", ("login_email", "new-" + name + "@mail.test"), ("login_password", "changed"));
            Assert.Equal("/Home/Home", again.LastUrl);
        }

        [Fact]
        public async Task ManageListsUsersAndDeleteRemovesOne()
        {
            var player = await new Site().SignUp();
            var admin = new Site();
            // SignUp sets MemberShip to 10 in the database and then signs in again, so this
            // browser's session carries the raised value.
            var adminName = await admin.SignUp(administrator: true);
            Assert.Contains("href=\"/Home/Manage\"", await admin.Get("/Home/Home"));
            var page = await admin.Get("/Home/Manage");
            Assert.Contains("<td>" + player + "</td>", page);
            Assert.Contains("<td>" + adminName + "</td>", page);
            // The administrator's own row must have no delete link. This is checked by the exact
            // href ending in its Id and a closing quote.
            Assert.DoesNotContain("DeleteUser?userId=" + Site.Sql("SELECT Id FROM User WHERE loginName = $name", ("$name", adminName)) + "\"", page);

            var id = Site.Sql("SELECT Id FROM User WHERE loginName = $name", ("$name", player));
            // Deleting with /Home/Manage as the referrer returns to the user list, which must
            // still hold the administrator row.
            page = await admin.Get("/Home/DeleteUser?userId=" + id, "/Home/Manage");
            Assert.Equal("/Home/Manage", admin.LastUrl);
            Assert.DoesNotContain("<td>" + player + "</td>", page);
            Assert.Contains("<td>" + adminName + "</td>", page);
        }
    }
}
