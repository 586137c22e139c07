-- The tables that Mono's SQLite membership, role and profile providers (System.Web.Security.SqliteMembershipProvider,
-- SqliteRoleProvider, System.Web.Profile.SqliteProfileProvider) query; they do not create them. The start
-- (SqlServerStandIn.exe --init) makes aspnetdb.sqlite from this file. Keys (pId) are Guids.
-- PasswordAnswer turns NULL into '': the provider reads it without a NULL check (GetPassword, ResetPassword).
CREATE TABLE Users (
    pId uniqueidentifier NOT NULL PRIMARY KEY,
    Username varchar(255) NOT NULL,
    ApplicationName varchar(255) NOT NULL,
    Email varchar(128),
    Comment varchar(255),
    Password varchar(255) NOT NULL,
    PasswordQuestion varchar(255),
    PasswordAnswer varchar(255) NOT NULL ON CONFLICT REPLACE DEFAULT '',
    IsApproved boolean,
    LastActivityDate datetime,
    LastLoginDate datetime,
    LastPasswordChangedDate datetime,
    CreationDate datetime,
    IsLockedOut boolean,
    LastLockedOutDate datetime,
    FailedPasswordAttemptCount integer,
    FailedPasswordAttemptWindowStart datetime,
    FailedPasswordAnswerAttemptCount integer,
    FailedPasswordAnswerAttemptWindowStart datetime,
    UNIQUE (Username, ApplicationName)
);
CREATE TABLE Roles (
    Rolename varchar(255) NOT NULL,
    ApplicationName varchar(255) NOT NULL,
    PRIMARY KEY (Rolename, ApplicationName)
);
CREATE TABLE UsersInRoles (
    Username varchar(255) NOT NULL,
    Rolename varchar(255) NOT NULL,
    ApplicationName varchar(255) NOT NULL,
    PRIMARY KEY (Username, Rolename, ApplicationName)
);
CREATE TABLE Profiles (
    pId uniqueidentifier NOT NULL PRIMARY KEY,
    Username varchar(255) NOT NULL,
    ApplicationName varchar(255) NOT NULL,
    IsAnonymous boolean,
    LastActivityDate datetime,
    LastUpdatedDate datetime,
    UNIQUE (Username, ApplicationName, IsAnonymous)
);
CREATE TABLE ProfileData (
    pId uniqueidentifier NOT NULL PRIMARY KEY,
    Profile uniqueidentifier NOT NULL,
    Name varchar(255) NOT NULL,
    ValueString text,
    ValueBinary blob
);
-- DeleteUser removes only the Users row; as with SQL Server's provider, the user's roles and profile go with it.
CREATE TRIGGER UsersDeleted AFTER DELETE ON Users BEGIN
    DELETE FROM UsersInRoles WHERE Username = OLD.Username AND ApplicationName = OLD.ApplicationName;
    DELETE FROM ProfileData WHERE Profile IN (SELECT pId FROM Profiles WHERE Username = OLD.Username AND ApplicationName = OLD.ApplicationName);
    DELETE FROM Profiles WHERE Username = OLD.Username AND ApplicationName = OLD.ApplicationName;
END;
