// Stand-in for Mono 6.8's System.Web.Profile.SqliteProfileProvider, whose SetPropertyValues writes through a
// second connection while its own transaction still holds the SQLite file, so every profile save fails with
// "database is locked". This provider keeps the profile in the same tables (Profiles, ProfileData of
// App_Data/aspnetdb.sqlite) through one connection. Only reading and saving a user's properties are served.
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Web.Profile;
using Mono.Data.Sqlite;

namespace SqliteProfileStandIn
{
    /// <summary>
    /// Loads a user's profile by joining ProfileData to the Profiles row matched on username and
    /// application name, handing each stored string back as a serialized value that the settings
    /// framework deserializes later; stored names absent from the requested collection, and null
    /// values, are skipped. Saving works in one transaction on one connection: it finds the profile
    /// id or inserts a new Profiles row, then deletes and reinserts the row of each dirty property,
    /// leaving clean ones alone. Every other provider operation throws NotSupportedException.
    /// </summary>
    public class SqliteProfileProvider : ProfileProvider
    {
        string connectionString;

        public override string ApplicationName { get; set; }

        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            ApplicationName = config["applicationName"] ?? "/";
            connectionString = ConfigurationManager.ConnectionStrings[config["connectionStringName"] ?? "LocalSqliteServer"].ConnectionString;
        }

        SqliteCommand Command(SqliteConnection connection, string sql, string userName)
        {
            var command = new SqliteCommand(sql, connection);
            command.Parameters.AddWithValue("@Username", userName);
            command.Parameters.AddWithValue("@ApplicationName", ApplicationName);
            return command;
        }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
                values.Add(new SettingsPropertyValue(property));
            using (var connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                var command = Command(connection, "SELECT d.Name, d.ValueString FROM ProfileData d JOIN Profiles p ON d.Profile = p.pId " +
                    "WHERE p.Username = @Username AND p.ApplicationName = @ApplicationName", (string)context["UserName"]);
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var value = values[reader.GetString(0)];
                        if (value != null && !reader.IsDBNull(1))
                        {
                            value.SerializedValue = reader.GetString(1);
                            value.Deserialized = false;
                        }
                    }
            }
            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            string userName = (string)context["UserName"];
            using (var connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    var profileId = Command(connection, "SELECT pId FROM Profiles WHERE Username = @Username AND ApplicationName = @ApplicationName", userName).ExecuteScalar();
                    if (profileId == null)
                    {
                        profileId = Guid.NewGuid();
                        var insert = Command(connection, "INSERT INTO Profiles (pId, Username, ApplicationName, IsAnonymous, LastActivityDate, LastUpdatedDate) " +
                            "VALUES (@pId, @Username, @ApplicationName, @IsAnonymous, @Now, @Now)", userName);
                        insert.Parameters.AddWithValue("@pId", profileId);
                        insert.Parameters.AddWithValue("@IsAnonymous", !(bool)context["IsAuthenticated"]);
                        insert.Parameters.AddWithValue("@Now", DateTime.Now);
                        insert.ExecuteNonQuery();
                    }
                    foreach (SettingsPropertyValue value in collection)
                    {
                        if (!value.IsDirty)
                            continue;
                        var delete = new SqliteCommand("DELETE FROM ProfileData WHERE Profile = @Profile AND Name = @Name", connection);
                        delete.Parameters.AddWithValue("@Profile", profileId);
                        delete.Parameters.AddWithValue("@Name", value.Name);
                        delete.ExecuteNonQuery();
                        var insert = new SqliteCommand("INSERT INTO ProfileData (pId, Profile, Name, ValueString) VALUES (@pId, @Profile, @Name, @ValueString)", connection);
                        insert.Parameters.AddWithValue("@pId", Guid.NewGuid());
                        insert.Parameters.AddWithValue("@Profile", profileId);
                        insert.Parameters.AddWithValue("@Name", value.Name);
                        insert.Parameters.AddWithValue("@ValueString", value.SerializedValue as string);
                        insert.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
        }

        public override int DeleteProfiles(ProfileInfoCollection profiles) { throw new NotSupportedException(); }
        public override int DeleteProfiles(string[] usernames) { throw new NotSupportedException(); }
        public override int DeleteInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) { throw new NotSupportedException(); }
        public override int GetNumberOfInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) { throw new NotSupportedException(); }
        public override ProfileInfoCollection GetAllProfiles(ProfileAuthenticationOption authenticationOption, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override ProfileInfoCollection GetAllInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override ProfileInfoCollection FindProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
        public override ProfileInfoCollection FindInactiveProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
    }
}
