/*
 * Drives the registration, log-in, password-recovery and password-change pages through Browser
 * against the running site, and checks what they render or mail. Each test makes a user with a new
 * name, mostly by signing it up on Registrace.aspx. It removes every membership row of that user
 * in a finally block, so a failed assertion leaves no account behind. Changes that the pages don't
 * offer, such as deactivating an account, go straight to the membership tables over SQL.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JalsaTor.Tests
{
    [TestClass]
    public class AccountPagesTests
    {
        /// <summary>
        /// Every account the tests sign up gets this password, so LogIn and the password forms can
        /// use it as it stands.
        /// </summary>
        internal const string Password = "heslo123";

        /// <summary>Runs one statement on the membership store (App_Data/aspnetdb.sqlite) through the stand-in.</summary>
        private static void MembershipSql(string sql, string userName)
        {
            // Each call opens and disposes a connection of its own. The user name always goes in
            // as the @UserName parameter, never into the SQL text.
            using (var db = new SqlConnection("Data Source=127.0.0.1," + Site.StandInPort + ";Initial Catalog=aspnetdb;User ID=jalsator;Password=jalsator"))
            {
                db.Open();
                var command = new SqlCommand(sql, db);
                command.Parameters.AddWithValue("@UserName", userName);
                command.ExecuteNonQuery();
            }
        }

        private static void DeleteUser(string userName)
        {
            // The order matters: ProfileData rows are found through Profiles, so they must go
            // before Profiles itself is emptied. The role links and then the Users row follow.
            MembershipSql("DELETE FROM ProfileData WHERE Profile IN (SELECT pId FROM Profiles WHERE Username = @UserName)", userName);
            MembershipSql("DELETE FROM Profiles WHERE Username = @UserName", userName);
            MembershipSql("DELETE FROM UsersInRoles WHERE Username = @UserName", userName);
            MembershipSql("DELETE FROM Users WHERE Username = @UserName", userName);
        }

        /// <summary>Signs a new user up through Registrace.aspx and returns the answer.</summary>
        internal static WebPage SignUp(Browser browser, string userName, string firstName, string lastName)
        {
            // The keys are ends of field names, which Submit resolves to the full control names.
            // The e-mail is built from the user name, so user X gets X@localhost, which the
            // account page test later looks for.
            return browser.Submit(browser.Get("Registrace.aspx"), "$StepNextButtonButton", new Dictionary<string, string>
            {
                { "$UserName", userName }, { "$txtJmeno", firstName }, { "$txtPrijmeni", lastName },
                { "$Email", userName + "@localhost" }, { "$Password", Password }, { "$ConfirmPassword", Password }
            });
        }

        internal static string NewUserName()
        {
            return Site.Unique("test");
        }

        [TestMethod]
        public void Registrace_NewUserHasRoleUzivatelAndNamesOnMyAccount()
        {
            string user = NewUserName();
            var browser = new Browser();
            try
            {
                // Sign-up runs inside try, so even a failing registration still reaches
                // DeleteUser.
                StringAssert.Contains(SignUp(browser, user, "Jan", "Testovací").Html, "Registrace proběhla úspěšně");
                browser.LogIn(user, Password);
                // Needs the log-in above, because this page sits under Administrace.
                string html = browser.Get("Administrace/NastaveniUzivatele.aspx").Html;

                // Each assertion matches a label id, its closing quote and bracket, and the exact
                // text, so extra text in a label fails the check.
                StringAssert.Contains(html, "lblEmail\">" + user + "@localhost<");
                StringAssert.Contains(html, "lblRole\">uzivatel<");
                StringAssert.Contains(html, "lblJmeno\">Jan<");
                StringAssert.Contains(html, "lblPrijmeni\">Testovací<");
            }
            finally
            {
                DeleteUser(user);
            }
        }

        [TestMethod]
        public void Prihlaseni_RefusesWrongPasswordAndSendsDeactivatedUserToAdministrator()
        {
            string user = NewUserName();
            SignUp(new Browser(), user, "Jan", "Test");
            try
            {
                var browser = new Browser();
                // Each call fetches a fresh log-in form on the same browser, so the hidden fields
                // it posts always come from a current page. It returns the answer's HTML.
                Func<string, string> logIn = password => browser.Submit(browser.Get("Prihlaseni.aspx"), "$LoginButton",
                    new Dictionary<string, string> { { "$UserName", user }, { "$Password", password } }).Html;

                StringAssert.Contains(logIn("spatne"), "Přihlášení se nezdařilo");
                // Setting IsApproved to 0 deactivates the account directly in the store. The right
                // password must then bring the deactivation message with a mailto link instead of
                // a log-in.
                MembershipSql("UPDATE Users SET IsApproved = 0 WHERE Username = @UserName", user);
                string refused = logIn(Password);
                StringAssert.Contains(refused, "Váš účet je deaktivovaný");
                StringAssert.Contains(refused, "<a href='mailto:");
            }
            finally
            {
                DeleteUser(user);
            }
        }

        [TestMethod]
        public void ObnovaHesla_MailsNewPasswordThatLogsIn()
        {
            string user = NewUserName();
            SignUp(new Browser(), user, "Jan", "Test");
            string mail = Path.Combine(SiteRoot(), "App_Data", "Posta");
            try
            {
                // Taken a second early, so that a mail file whose write time falls in the same
                // second as the request still counts.
                DateTime before = DateTime.Now.AddSeconds(-1);
                var browser = new Browser();
                StringAssert.Contains(browser.Submit(browser.Get("ObnovaHesla.aspx"), "$SubmitButton",
                    new Dictionary<string, string> { { "$UserName", user } }).Html, "Nové heslo vám bylo odesláno");

                // Mails land as files in App_Data/Posta, and only files written since before are
                // read. SingleOrDefault gives null when none names this user's address and throws
                // when more than one does.
                string message = Directory.GetFiles(mail).Where(f => File.GetLastWriteTime(f) >= before)
                    .Select(File.ReadAllText).SingleOrDefault(m => m.Contains(user + "@localhost"));
                Assert.IsNotNull(message, "No mail to " + user + " in " + mail);
                // The default body: "User Name: <name>" and "Password: <new password>".
                string newPassword = message.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("Password:")).Substring(9).Trim();
                // A fresh browser with no cookies shows that the mailed password alone logs in.
                new Browser().LogIn(user, newPassword);
            }
            finally
            {
                DeleteUser(user);
            }
        }

        [TestMethod]
        public void ZmenaHesla_NewPasswordLogsIn()
        {
            string user = NewUserName();
            SignUp(new Browser(), user, "Jan", "Test");
            try
            {
                var browser = new Browser();
                browser.LogIn(user, Password);
                // Changing the password needs a signed-in user, so this browser logged in first.
                WebPage page = browser.Submit(browser.Get("Administrace/ZmenaHesla.aspx"), "$ChangePasswordPushButton", new Dictionary<string, string>
                {
                    { "$CurrentPassword", Password }, { "$NewPassword", "noveheslo1" }, { "$ConfirmNewPassword", "noveheslo1" }
                });

                StringAssert.Contains(page.Html, "Vaše heslo bylo změněno.");
                // A new browser, so the session from the old password plays no part.
                new Browser().LogIn(user, "noveheslo1");
            }
            finally
            {
                DeleteUser(user);
            }
        }

        private static string SiteRoot()
        {
            // Walks up from the test assembly's folder to the first folder holding start.sh, then
            // takes the site's src folder under it. If no such folder exists, the walk runs past
            // the file system root and ends in an exception.
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "start.sh"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            return Path.Combine(root, "001_JalsaTor", "src");
        }
    }
}
