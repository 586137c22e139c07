/*
 * Signs up fresh users through AccountPagesTests and has the administrator change them on the user
 * grid: set a role, lock, unlock and delete. Each lock, unlock or delete is checked by logging in
 * from a new browser. Row finds a user's grid-row name prefix in the rendered HTML, and each post
 * targets that row's controls by appending their names. The prefix is looked up again on the page
 * each post returns.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JalsaTor.Tests
{
    [TestClass]
    public class UserAdministrationTests
    {
        /// <summary>
        /// CanLogIn and LogIn send this password, so they rely on it being the one the sign-up
        /// sets.
        /// </summary>
        private const string Password = AccountPagesTests.Password;

        [TestMethod]
        public void SpravaUzivatelu_PromotesLocksUnlocksAndDeletesUser()
        {
            string user = SignUp();
            var admin = Browser.Admin();
            WebPage page = admin.Get("Administrace/SpravaUzivatelu.aspx");

            // No button is named: the post only sets the row's role radio to redaktor. The next
            // line checks that value is now rendered as checked.
            page = admin.Submit(page, null, new Dictionary<string, string> { { Row(page, user) + "$rblRole", "redaktor" } });
            StringAssert.Matches(page.Html, new Regex(Regex.Escape(Row(page, user)) + "\\$rblRole\" value=\"redaktor\" checked"));

            // The first press of ImageButton2 must lock the user.
            page = admin.Submit(page, Row(page, user) + "$ImageButton2", null);
            Assert.IsFalse(CanLogIn(user), "locked user logged in");

            // The user list is switched to show every user before the row is looked up again. The
            // same button then must unlock the user.
            page = admin.Submit(page, null, new Dictionary<string, string> { { "$rblSkrytZobrazit", "zobrazit všechny uživatele" } });
            page = admin.Submit(page, Row(page, user) + "$ImageButton2", null);
            Assert.IsTrue(CanLogIn(user), "unlocked user could not log in");

            // ImageButton1 deletes the user. Afterwards no element may hold the name, and logging
            // in must fail.
            page = admin.Submit(page, Row(page, user) + "$ImageButton1", null);
            StringAssert.DoesNotMatch(page.Html, new Regex(">" + user + "<"));
            Assert.IsFalse(CanLogIn(user), "deleted user logged in");
        }

        [TestMethod]
        public void AdminPages_RefuseUzivatelAndOpenArticlesToRedaktor()
        {
            string user = SignUp();
            var browser = new Browser();
            browser.LogIn(user, Password);
            WebPage refused = browser.Get("Administrace/SpravaUzivatelu.aspx");
            // An uzivatel is sent to the login page with a ReturnUrl rather than shown the page.
            Assert.AreEqual(HttpStatusCode.Found, refused.Status, refused.Html);
            StringAssert.Contains(refused.Location, "Prihlaseni.aspx?ReturnUrl=");

            var admin = Browser.Admin();
            WebPage page = admin.Get("Administrace/SpravaUzivatelu.aspx");
            page = admin.Submit(page, null, new Dictionary<string, string> { { Row(page, user) + "$rblRole", "redaktor" } });

            // The same browser, still logged in, must now be served the redaktor page. The user is
            // then deleted through ImageButton1.
            Assert.AreEqual(HttpStatusCode.OK, browser.Get("Administrace/MojeClanky.aspx").Status);
            admin.Submit(page, Row(page, user) + "$ImageButton1", null);
        }

        /// <summary>Signs a new user up (role uzivatel); returns the name.</summary>
        private static string SignUp()
        {
            string user = AccountPagesTests.NewUserName();
            AccountPagesTests.SignUp(new Browser(), user, "Test", "Test");
            return user;
        }

        /// <summary>The name prefix of the user's grid row, e.g. "$GridView1$ctl03".</summary>
        private static string Row(WebPage page, string user)
        {
            Assert.AreEqual(HttpStatusCode.OK, page.Status, page.Html);
            // Matches the label id, e.g. "..._GridView1_ctl03_lblUzivatel", and captures only from
            // GridView1 on. Turning '_' into '$' gives the name prefix used for the row's
            // controls.
            Match row = Regex.Match(page.Html, "_(GridView1_ctl\\d+)_lblUzivatel\">" + user + "<");
            Assert.IsTrue(row.Success, "No row of " + user + ":\n" + page.Html);
            return "$" + row.Groups[1].Value.Replace('_', '$');
        }

        private static bool CanLogIn(string user)
        {
            var browser = new Browser();
            WebPage answer = browser.Submit(browser.Get("Prihlaseni.aspx"), "$LoginButton", new Dictionary<string, string>
            {
                { "$UserName", user }, { "$Password", Password }
            });
            // A 302 Found after the login post is taken as a successful login; any other status
            // counts as refused.
            return answer.Status == HttpStatusCode.Found;
        }
    }
}
