// First run of the site (part of the SQL Server stand-in): creates, when missing, App_Data/JalsaTor.sqlite
// from App_Data/JalsaTor.sql, and App_Data/aspnetdb.sqlite (the store of Mono's SQLite membership, role
// and profile providers) from App_Data/aspnetdb.sql with the roles and the account "administrator".
// The account is made through Mono's own Membership and Roles API, configured by the site's web.config,
// so that its password is hashed as the site will check it. Settings: JALSATOR_ADMIN_PASSWORD
// (default JalsaTor#1), JALSATOR_ADMIN_EMAIL (default administrator@localhost).
using System;
using System.IO;
using System.Web.Security;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    static partial class Program
    {
        static readonly string[] RoleNames = { "administrator", "spravce", "redaktor", "uzivatel" };

        static int Init(string site)
        {
            string appData = Path.Combine(site, "App_Data");
            CreateDatabase(Path.Combine(appData, "JalsaTor"));
            string store = Path.Combine(appData, "aspnetdb");
            if (!CreateDatabase(store)) return 0;
            try
            {
                var setup = new AppDomainSetup
                {
                    ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                    ConfigurationFile = Path.Combine(site, "web.config")
                };
                AppDomain domain = AppDomain.CreateDomain("membership", null, setup);
                // What ApplicationHost gives a hosted site, so that System.Web reads the site's web.config.
                domain.SetData(".appDomain", "*");
                domain.SetData(".appPath", Path.GetFullPath(site) + "/");
                domain.SetData(".appVPath", "/");
                domain.SetData(".appId", "init");
                domain.SetData(".hostingVirtualPath", "/");
                domain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(Membership).Assembly.Location));
                domain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
                domain.SetData("DataDirectory", Path.GetFullPath(appData));
                domain.DoCallBack(CreateAccounts);
                AppDomain.Unload(domain);
            }
            catch (Exception)
            {
                File.Delete(store + ".sqlite");
                throw;
            }
            return 0;
        }

        static bool CreateDatabase(string path)
        {
            if (File.Exists(path + ".sqlite")) return false;
            using (var db = new SqliteConnection("Data Source=" + path + ".sqlite;Version=3"))
            {
                db.Open();
                using (var cmd = db.CreateCommand())
                {
                    cmd.CommandText = File.ReadAllText(path + ".sql");
                    cmd.ExecuteNonQuery();
                }
            }
            Console.WriteLine("created " + path + ".sqlite");
            return true;
        }

        static void CreateAccounts()
        {
            foreach (string role in RoleNames) Roles.CreateRole(role);
            MembershipCreateStatus status;
            Membership.CreateUser("administrator", Environment.GetEnvironmentVariable("JALSATOR_ADMIN_PASSWORD") ?? "JalsaTor#1",
                Environment.GetEnvironmentVariable("JALSATOR_ADMIN_EMAIL") ?? "administrator@localhost", null, null, true, out status);
            if (status != MembershipCreateStatus.Success) throw new Exception("administrator: " + status);
            Roles.AddUserToRole("administrator", "administrator");
        }
    }
}
