/*
 * Serves the site's pages and form posts across three stores: accounts (sign-up, sign-in, profile
 * editing, deletion), the weapon catalog (add, edit, remove), and fleets built from three ship
 * rows. Sign-in state lives in Session. onGetUser and onAddUser fill UserId, UserLoginName,
 * UserEmail and MemberShip, and onExitUser removes them. Most write actions require MemberShip to
 * equal 10, or UserId to match the edited record. The form handlers return void and end with a
 * redirect, usually to the referring page, leaving flags such as NewWeapon or Status_authorization
 * in Session for the next request. onAddFleet stores the chosen fleet id in Session and redirects
 * to ConstructorForFleet, which shows the same catalog data as Constructor.
 */
using System;
using System.Data.Entity;
using System.Web.Mvc;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Web.Helpers;
using WEBDotNETApp.Models;

namespace WEBDotNETApp.Controllers
{
    public class HomeController : Controller
    {
        /// <summary>
        /// MVC creates a controller instance per request, so these three contexts last one request
        /// and are released in Dispose. The items context holds weapons, ships and fittings, the
        /// users context holds accounts, and the fleet context holds saved ships and fleets.
        /// </summary>
        private LocalItems itemsDB = new LocalItems();
        private UsersModel usersDB = new UsersModel();
        private FleetModel fleetDB = new FleetModel();

        public ActionResult Items()
        {
            var weaponsList = itemsDB.Weapon.ToList();
            return View(weaponsList);
        }

        public ActionResult Home()
        {
            return View();
        }

        /// <summary>
        /// Resets both fleet markers to -1 on every visit to the login page. onAddFleet is the only
        /// action here that sets them to a fleet id and to 1.
        /// </summary>
        public ActionResult Login()
        {
            Session["UserFleet"] = -1;
            Session["NewFleet"] = -1;
            return View();
        }

        public ActionResult About()
        {
            return View();
        }

        /// <summary>
        /// Passes every stored account to the view; no session value is checked here.
        /// </summary>
        public ActionResult Manage()
        {
            var usersList = usersDB.User.ToList();
            return View(usersList);
        }

        /// <summary>
        /// First throws InvalidOperationException when no user has userId, so an unknown id fails
        /// the request rather than giving an empty page. The single user is wrapped in a list so
        /// the view receives a sequence.
        /// </summary>
        public ActionResult Profile(long userId)
        {
            var user = new List<User>();
            user.Add(usersDB.User.First(x => x.Id == userId));
            return View(user);
        }

        /// <summary>
        /// Same lookup, same failure on an unknown id, and same one-item list as Profile, but
        /// rendered with the EditUser view.
        /// </summary>
        public ActionResult EditUser(long userId)
        {
            var user = new List<User>();
            user.Add(usersDB.User.First(x => x.Id == userId));
            return View(user);
        }

        /// <summary>
        /// Loads the full ship, weapon and fitting catalogs plus every saved ship and fleet into
        /// one Constructor_model, then wraps it in a one-item list. Nothing is filtered by the
        /// signed-in user.
        /// </summary>
        public ActionResult Constructor()
        {
            var constructor_model = new Constructor_model();
            constructor_model.shipsList = itemsDB.Ship.ToList();
            constructor_model.weaponsList = itemsDB.Weapon.ToList();
            constructor_model.fittingsList = itemsDB.Fitting.ToList();
            constructor_model.ships = fleetDB.Ships.ToList();
            constructor_model.fleets = fleetDB.Fleets.ToList();

            var result = new List<Constructor_model>();
            result.Add(constructor_model);

            return View(result);
        }

        /// <summary>
        /// View() inside Constructor is called without a view name, so MVC resolves the name from
        /// the current route's action. This action therefore renders its own ConstructorForFleet
        /// view with the same data.
        /// </summary>
        public ActionResult ConstructorForFleet()
        {
            return Constructor();
        }

        /// <summary>
        /// Only a session whose MemberShip holds the boxed int 10 may delete. The query also
        /// excludes level-10 accounts, so asking to delete one makes First throw instead of
        /// removing it.
        /// </summary>
        public void DeleteUser(long userId)
        {
            if (!Equals(Session["MemberShip"], 10))
            {
                Response.Redirect("~/Home/Login");
                return;
            }
            User user_to_delete = usersDB.User.First(x => x.Id == userId && x.MemberShip != 10);
            usersDB.User.Remove(user_to_delete);
            usersDB.SaveChanges();
            // Returns to the page that sent the request, taken from the Referer header.
            string url = Request.ServerVariables["HTTP_REFERER"];
            Response.Redirect(url);
        }

        [HttpPost]
        public void onGetUser(string login_email, string login_password)
        {
            // The email filter runs in SQL. AsEnumerable then switches to in-memory LINQ, because
            // Crypto.VerifyHashedPassword cannot be translated to SQL; it checks login_password
            // against each stored hash using that hash's own salt.
            var user = usersDB.User.Where(x => x.email == login_email).AsEnumerable().Where(x => Crypto.VerifyHashedPassword(x.password, login_password)).ToList();
            if (user.Any())
            {
                // Only the first account whose email and password both match is used; break stops
                // after it is copied into Session. MemberShip is stored as a boxed int, which the
                // Equals(..., 10) checks in the other actions rely on.
                foreach (var item in user)
                {
                    // успешно найден
                    Session["UserId"] = item.Id;
                    Session["UserLoginName"] = item.loginName;
                    Session["UserEmail"] = item.email;
                    Session["MemberShip"] = item.MemberShip;
                    break;
                }
                Response.Redirect("~/Home/Home");
            }
            else
            {
                // Records the failed attempt in Session before returning to the login page.
                Session["Status_authorization"] = 1;
                Response.Redirect("~/Home/Login");
            }
        }

        [HttpPost]
        public void onAddUser(string signup_firstname, string signup_surname, string signup_username, string signup_email, string signup_password, string signup_password2)
        {
            // Only loginName is checked for duplicates, so email can repeat across accounts; this
            // is why onGetUser may find several rows for one email.
            var user = usersDB.User.Where(x => x.loginName == signup_username);
            int count_detected_user = user.Count();
            if (count_detected_user == 0)
            {
                // Ids are not database-generated, so the next one is the current maximum plus one.
                // With ids 3 and 7 the new user gets 8; on an empty table the nullable Max yields
                // null, giving 0 + 1 = 1. New accounts start at MemberShip 0 and keep only the
                // Crypto.HashPassword hash of the password.
                User new_user = new User()
                {
                    Id = (usersDB.User.Max(x => (long?)x.Id) ?? 0) + 1,
                    loginName = signup_username,
                    email = signup_email,
                    password = Crypto.HashPassword(signup_password),
                    name = signup_firstname,
                    surname = signup_surname,
                    MemberShip = 0
                };
                usersDB.User.Add(new_user);
                usersDB.SaveChanges();
                // Reads the row back by the login name just saved, which the count above found
                // free, and signs the new user in.
                var cur_user = usersDB.User.First(x => x.loginName == signup_username);
                // успешно найден
                Session["UserId"] = cur_user.Id;
                Session["UserLoginName"] = cur_user.loginName;
                Session["UserEmail"] = cur_user.email;
                Session["MemberShip"] = 0;
                Response.Redirect("~/Home/Home");
            }
            else
            {
                // Marks the taken login name in Session and sends the visitor back to login.
                Session["NewUser"] = 1;
                Response.Redirect("~/Home/Login");
            }
        }

        [HttpPost]
        public void onAddWeapon(string item_Name, string item_Rare, string weapon, string edit_CPU, string edit_Target, string edit_Range, string edit_Damage, string edit_AbilityDamage, string edit_Speed, string edit_Recharge, string edit_Energy, string edit_AbilityRecharge, string edit_Penetration, bool edit_IsAbilityAttackType, bool edit_IsActiveAttackType)
        {
            // Name and Rare together form the Weapon key, so this count is 0 or 1.
            var item = itemsDB.Weapon.Where(x => x.Name == item_Name && x.Rare == item_Rare);
            int count_detected_weapon = item.Count();
            // A duplicate weapon and a session without level 10 take the same path: nothing is
            // saved and the visitor goes to login.
            if (count_detected_weapon == 0 && Equals(Session["MemberShip"], 10))
            {
                Weapon new_weapon = new Weapon()
                {
                    Name = item_Name,
                    Rare = item_Rare,
                    DamageType = weapon,
                    CPU = edit_CPU,
                    Target = edit_Target,
                    Range = edit_Range,
                    ActiveDamage_repair = edit_Damage,
                    AbilityDamage = edit_AbilityDamage,
                    Speed = edit_Speed,
                    ActiveRecharge = edit_Recharge,
                    Energy = edit_Energy,
                    AbilityRecharge = edit_AbilityRecharge,
                    Penetration = edit_Penetration,
                    IsAbilityAttackType = edit_IsAbilityAttackType,
                    IsActiveAttackType = edit_IsActiveAttackType
                };
                itemsDB.Weapon.Add(new_weapon);
                itemsDB.SaveChanges();
                // NewWeapon = 1 stays in Session for the page reached after the redirect; the
                // update and remove handlers set the same flag.
                Session["NewWeapon"] = 1;
                string url = Request.ServerVariables["HTTP_REFERER"];
                Response.Redirect(url);
            }
            else
            {
                Response.Redirect("~/Home/Login");
            }
        }

        [HttpPost]
        public void onUpdateWeapon(string item_Name, string item_Rare, string weapon, string edit_CPU, string edit_Target, string edit_Range, string edit_Damage, string edit_AbilityDamage, string edit_Speed, string edit_Recharge, string edit_Energy, string edit_AbilityRecharge, string edit_Penetration)
        {
            // Same level-10 gate as DeleteUser, checked before anything is loaded.
            if (!Equals(Session["MemberShip"], 10))
            {
                Response.Redirect("~/Home/Login");
                return;
            }
            // Because Name and Rare form the key, this loop touches at most one row. With no match
            // nothing changes and SaveChanges has nothing to write, yet the flag and redirect
            // still happen. Name, Rare and the two attack-type flags are not altered here.
            var items = itemsDB.Weapon.Where(x => x.Name == item_Name && x.Rare == item_Rare);
            foreach (var item in items)
            {
                item.CPU = edit_CPU;
                item.Target = edit_Target;
                item.Range = edit_Range;
                item.ActiveDamage_repair = edit_Damage;
                item.AbilityDamage = edit_AbilityDamage;
                item.Speed = edit_Speed;
                item.ActiveRecharge = edit_Recharge;
                item.Energy = edit_Energy;
                item.AbilityRecharge = edit_AbilityRecharge;
                item.Penetration = edit_Penetration;

            }
            itemsDB.SaveChanges();
            Session["NewWeapon"] = 1;
            string url = Request.ServerVariables["HTTP_REFERER"];
            Response.Redirect(url);
        }

        [HttpPost]
        public void onRemoveWeapon(string item_Name, string item_Rare, long user_id, int user_ship)
        {
            // Without level 10 nothing is removed, but the visitor is still sent back to the
            // referring page. First throws when no weapon has this Name and Rare.
            if (Equals(Session["MemberShip"], 10))
            {
                var item = itemsDB.Weapon.First(x => x.Name == item_Name && x.Rare == item_Rare);
                itemsDB.Weapon.Remove(item);
                itemsDB.SaveChanges();
                Session["NewWeapon"] = 1;
                
            }
            string url = Request.ServerVariables["HTTP_REFERER"];
            Response.Redirect(url);
        }

        [HttpPost]
        public void onUpdateUser(long edit_id2, string edit_firstname, string edit_surname, string edit_username, string edit_email, string edit_password, string edit_password2)
        {
            // Passes when the session belongs to the edited account or has level 10. UserId was
            // stored as a long, so Equals with the long edit_id2 compares values. A signed-out
            // session has neither key and is redirected.
            if (!Equals(Session["UserId"], edit_id2) && !Equals(Session["MemberShip"], 10))
            {
                Response.Redirect("~/Home/Login");
                return;
            }
            var user = usersDB.User.First(x => x.Id == edit_id2);
            user.name = edit_firstname;
            user.surname = edit_surname;
            user.loginName = edit_username;
            // The password is replaced with a fresh hash on every save, whatever other fields
            // changed.
            user.password = Crypto.HashPassword(edit_password);
            user.email = edit_email;
            usersDB.SaveChanges();
            // The destination depends on the edited account's level, not the session's: a level-10
            // account leads to Manage, and any other to that account's Profile page.
            if(user.MemberShip == 10)
            {
                Response.Redirect("~/Home/Manage");
            }
            else
            {
                Response.Redirect("~/Home/Profile?userId=" + user.Id);
            }
        }

        /// <summary>
        /// Clears only the four sign-in keys; UserFleet, NewFleet and the flags stay in Session.
        /// </summary>
        public void onExitUser()
        {
            Session.Remove("UserId");
            Session.Remove("UserLoginName");
            Session.Remove("UserEmail");
            Session.Remove("MemberShip");
            string url = Request.ServerVariables["HTTP_REFERER"];
            Response.Redirect(url);
        }

        /// <summary>
        /// Sends one fixed message through an SmtpClient whose host and port are not set here, so
        /// they come from the application's mail settings. SSL is switched on before sending.
        /// </summary>
        public void PushEmail(int id_mess)
        {
            SmtpClient smtp = new SmtpClient()
            {
                Credentials = new NetworkCredential("sender@mail.example", "password"), //почта и пароль от нее
                EnableSsl = true //данные передаются по защищенному протоколу.
            };
            //отправка письма
            smtp.Send("sender@mail.example", "recipient@mail.example", "Адміністрація проекту AQ First Contact Constructor", "Дякую що зариєструвалися. \n З повагою Адміністратор \n Kiran");
            smtp.Dispose();
            // Send throws on a failed delivery, so MessCompl is set to 1 only after a successful
            // send, and then the visitor returns to the referring page.
            Session["MessCompl"] = 1;
            string url = Request.ServerVariables["HTTP_REFERER"];
            Response.Redirect(url);
        }

        /// <summary>
        /// Builds or finds a fleet of three ship types for user id. A ship row counts as empty when
        /// all five weapon names and rarities are "" and all five fittings are -1. Each fleet
        /// points at an empty row for each of its three ship types.
        /// </summary>
        [HttpPost]
        public void onAddFleet(int shipId1, int shipId2, int shipId3, long id)
        {
            var condition_empty_ship = fleetDB.Ships.Where(x => shipId1 == x.shipId && shipId2 == x.shipId && shipId3 == x.shipId && x.WeaponName1 == "" && x.WeaponName2 == "" && x.WeaponName3 == "" && x.WeaponName4 == "" && x.WeaponName5 == "" && x.WeaponRare1 == "" && x.WeaponRare2 == "" && x.WeaponRare3 == "" && x.WeaponRare4 == "" && x.WeaponRare5 == "" && x.Fitting1 == -1 && x.Fitting2 == -1 && x.Fitting3 == -1 && x.Fitting4 == -1 && x.Fitting5 == -1);
            int count_empty_ship = condition_empty_ship.Count();
            if (count_empty_ship == 0) //все корабли заполнены вы во фит
            {
                //если не найден шип создаем новый.
                var ship_check1 = fleetDB.Ships.Where(x => x.shipId == shipId1 && x.WeaponName1 == "" && x.WeaponName2 == "" && x.WeaponName3 == "" && x.WeaponName4 == "" && x.WeaponName5 == "" && x.WeaponRare1 == "" && x.WeaponRare2 == "" && x.WeaponRare3 == "" && x.WeaponRare4 == "" && x.WeaponRare5 == "" && x.Fitting1 == -1 && x.Fitting2 == -1 && x.Fitting3 == -1 && x.Fitting4 == -1 && x.Fitting5 == -1);
                // For each of the three ship types, a new empty row is added only when none exists
                // yet. It is saved at once so that the next Max and the lookups below can see it.
                int count_empty_check1 = ship_check1.Count();
                if (count_empty_check1 == 0)
                {
                    // Ships.Id is not database-generated, so it follows the same maximum-plus-one
                    // rule as users: if the highest Id is 12 this row gets 13, and on an empty
                    // table it gets 1.
                    Ships ship1 = new Ships()
                    {
                        Id = (fleetDB.Ships.Max(x => (int?)x.Id) ?? 0) + 1,
                        shipId = shipId1,
                        WeaponName1 = "",
                        WeaponName2 = "",
                        WeaponName3 = "",
                        WeaponName4 = "",
                        WeaponName5 = "",
                        WeaponRare1 = "",
                        WeaponRare2 = "",
                        WeaponRare3 = "",
                        WeaponRare4 = "",
                        WeaponRare5 = "",
                        Fitting1 = -1,
                        Fitting2 = -1,
                        Fitting3 = -1,
                        Fitting4 = -1,
                        Fitting5 = -1
                    };
                    fleetDB.Ships.Add(ship1);
                    fleetDB.SaveChanges();
                }
                var ship_check2 = fleetDB.Ships.Where(x => x.shipId == shipId2 && x.WeaponName1 == "" && x.WeaponName2 == "" && x.WeaponName3 == "" && x.WeaponName4 == "" && x.WeaponName5 == "" && x.WeaponRare1 == "" && x.WeaponRare2 == "" && x.WeaponRare3 == "" && x.WeaponRare4 == "" && x.WeaponRare5 == "" && x.Fitting1 == -1 && x.Fitting2 == -1 && x.Fitting3 == -1 && x.Fitting4 == -1 && x.Fitting5 == -1);
                int count_empty_check2 = ship_check2.Count();
                if (count_empty_check2 == 0)
                {
                    Ships ship2 = new Ships()
                    {
                        Id = (fleetDB.Ships.Max(x => (int?)x.Id) ?? 0) + 1,
                        shipId = shipId2,
                        WeaponName1 = "",
                        WeaponName2 = "",
                        WeaponName3 = "",
                        WeaponName4 = "",
                        WeaponName5 = "",
                        WeaponRare1 = "",
                        WeaponRare2 = "",
                        WeaponRare3 = "",
                        WeaponRare4 = "",
                        WeaponRare5 = "",
                        Fitting1 = -1,
                        Fitting2 = -1,
                        Fitting3 = -1,
                        Fitting4 = -1,
                        Fitting5 = -1
                    };
                    fleetDB.Ships.Add(ship2);
                    fleetDB.SaveChanges();
                }
                var ship_check3 = fleetDB.Ships.Where(x => x.shipId == shipId3 && x.WeaponName1 == "" && x.WeaponName2 == "" && x.WeaponName3 == "" && x.WeaponName4 == "" && x.WeaponName5 == "" && x.WeaponRare1 == "" && x.WeaponRare2 == "" && x.WeaponRare3 == "" && x.WeaponRare4 == "" && x.WeaponRare5 == "" && x.Fitting1 == -1 && x.Fitting2 == -1 && x.Fitting3 == -1 && x.Fitting4 == -1 && x.Fitting5 == -1);
                int count_empty_check3 = ship_check3.Count();
                if (count_empty_check3 == 0)
                {
                    Ships ship3 = new Ships()
                    {
                        Id = (fleetDB.Ships.Max(x => (int?)x.Id) ?? 0) + 1,
                        shipId = shipId3,
                        WeaponName1 = "",
                        WeaponName2 = "",
                        WeaponName3 = "",
                        WeaponName4 = "",
                        WeaponName5 = "",
                        WeaponRare1 = "",
                        WeaponRare2 = "",
                        WeaponRare3 = "",
                        WeaponRare4 = "",
                        WeaponRare5 = "",
                        Fitting1 = -1,
                        Fitting2 = -1,
                        Fitting3 = -1,
                        Fitting4 = -1,
                        Fitting5 = -1
                    };
                    fleetDB.Ships.Add(ship3);
                    fleetDB.SaveChanges();
                }
            }
            


            // Each lookup finds the empty row for its ship type, which the block above made sure
            // exists.
            var currentShip1 = fleetDB.Ships.First(x => x.shipId == shipId1 && x.WeaponName1 == "" && x.WeaponName2 == "" && x.WeaponName3 == "" && x.WeaponName4 == "" && x.WeaponName5 == "" && x.WeaponRare1 == "" && x.WeaponRare2 == "" && x.WeaponRare3 == "" && x.WeaponRare4 == "" && x.WeaponRare5 == "" && x.Fitting1 == -1 && x.Fitting2 == -1 && x.Fitting3 == -1 && x.Fitting4 == -1 && x.Fitting5 == -1);
            var currentShip2 = fleetDB.Ships.First(x => x.shipId == shipId2 && x.WeaponName1 == "" && x.WeaponName2 == "" && x.WeaponName3 == "" && x.WeaponName4 == "" && x.WeaponName5 == "" && x.WeaponRare1 == "" && x.WeaponRare2 == "" && x.WeaponRare3 == "" && x.WeaponRare4 == "" && x.WeaponRare5 == "" && x.Fitting1 == -1 && x.Fitting2 == -1 && x.Fitting3 == -1 && x.Fitting4 == -1 && x.Fitting5 == -1);
            var currentShip3 = fleetDB.Ships.First(x => x.shipId == shipId3 && x.WeaponName1 == "" && x.WeaponName2 == "" && x.WeaponName3 == "" && x.WeaponName4 == "" && x.WeaponName5 == "" && x.WeaponRare1 == "" && x.WeaponRare2 == "" && x.WeaponRare3 == "" && x.WeaponRare4 == "" && x.WeaponRare5 == "" && x.Fitting1 == -1 && x.Fitting2 == -1 && x.Fitting3 == -1 && x.Fitting4 == -1 && x.Fitting5 == -1);


            // The fleet is matched by owner and by the three ship row ids in slot order, so the
            // same types in a different order form a separate fleet.
            var condition_empty_fleet = fleetDB.Fleets.Where(x => x.UserId == id && x.ShipIdOne == currentShip1.Id && x.ShipIdTwo == currentShip2.Id && x.ShipIdThree == currentShip3.Id);
            int count_empty_fleet = condition_empty_fleet.Count();
            if (count_empty_fleet == 0) //если найден не создаем дубликат фита.
            {
                // FleetId uses the maximum-plus-one rule: a highest value of 4 gives 5, and no
                // fleets gives 1.
                Fleets new_fleet = new Fleets()
                {
                    FleetId = (fleetDB.Fleets.Max(x => (long?)x.FleetId) ?? 0) + 1,
                    UserId = id,
                    ShipIdOne = currentShip1.Id,
                    ShipIdTwo = currentShip2.Id,
                    ShipIdThree = currentShip3.Id
                };
                fleetDB.Fleets.Add(new_fleet);
                fleetDB.SaveChanges();
            }
            // Re-reads the fleet so a newly saved one and an existing one are handled the same
            // way.
            var detected_founded_fleet = fleetDB.Fleets.First(x => x.UserId == id && x.ShipIdOne == currentShip1.Id && x.ShipIdTwo == currentShip2.Id && x.ShipIdThree == currentShip3.Id);

            //переходим на страницу фита если найден
            Session["UserFleet"] = detected_founded_fleet.FleetId;
            // Both values stay in Session for the ConstructorForFleet request that follows; Login
            // resets them to -1.
            Session["NewFleet"] = 1;
            Response.Redirect("~/Home/ConstructorForFleet");

        }

        /// <summary>
        /// Releases the three per-request contexts together with the controller; base.Dispose runs
        /// afterwards in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                itemsDB.Dispose();
                usersDB.Dispose();
                fleetDB.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
