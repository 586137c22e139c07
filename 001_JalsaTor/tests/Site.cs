using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JalsaTor.Tests
{
    /// <summary>
    /// Starts the site once per test run through the start command (start.sh --background) on
    /// the test ports, and stops it after the last test. Ports: JALSATOR_TEST_PORT (default 8089),
    /// JALSATOR_TEST_STANDIN_PORT (default 14349) and JALSATOR_TEST_SMTP_PORT (default 2549).
    /// </summary>
    [TestClass]
    public static class Site
    {
        public static readonly string Port = Environment.GetEnvironmentVariable("JALSATOR_TEST_PORT") ?? "8089";
        public static readonly string StandInPort = Environment.GetEnvironmentVariable("JALSATOR_TEST_STANDIN_PORT") ?? "14349";
        public static readonly string SmtpPort = Environment.GetEnvironmentVariable("JALSATOR_TEST_SMTP_PORT") ?? "2549";

        /// <summary>The account that the first run makes, with its password setting.</summary>
        public const string AdminName = "administrator";
        public static readonly string AdminPassword = Environment.GetEnvironmentVariable("JALSATOR_ADMIN_PASSWORD") ?? "JalsaTor#1";

        public static string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        /// <summary>The site's database, through the SQL Server stand-in.</summary>
        public static SqlConnection OpenDatabase()
        {
            var connection = new SqlConnection("Data Source=127.0.0.1," + StandInPort +
                ";Initial Catalog=JalsaTor;User ID=jalsator;Password=jalsator");
            connection.Open();
            return connection;
        }

        /// <summary>The prefix followed by ten random hex digits, for names no other run uses.</summary>
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>Runs one statement on the site's database with values @p0, @p1, … and returns ExecuteScalar.</summary>
        public static object Sql(string sql, params object[] values)
        {
            using (SqlConnection db = OpenDatabase())
            {
                var command = new SqlCommand(sql, db);
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                return command.ExecuteScalar();
            }
        }

        [AssemblyInitialize]
        public static void Start(TestContext context)
        {
            string output;
            if (RunStartCommand("--background", 300, out output) != 0)
            {
                RunStartCommand("stop", 60, out _);
                Assert.Fail("start.sh failed:\n" + output);
            }
            // The host compiles the pages on their first request; nginx answers 502 until Mono
            // takes requests.
            DateTime until = DateTime.Now.AddMinutes(3);
            while (true)
            {
                try
                {
                    if (new Browser().Get("Default.aspx").Status != HttpStatusCode.BadGateway) return;
                }
                catch (WebException) when (DateTime.Now < until)
                {
                }
                if (DateTime.Now > until) Assert.Fail("The site did not answer on " + BaseUrl);
                Thread.Sleep(1000);
            }
        }

        [AssemblyCleanup]
        public static void Stop()
        {
            RunStartCommand("stop", 60, out _);
        }

        private static int RunStartCommand(string argument, int seconds, out string output)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "start.sh")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            var info = new ProcessStartInfo("bash", "\"" + Path.Combine(root, "start.sh") + "\" " + argument)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["PORT"] = Port;
            info.EnvironmentVariables["STANDIN_PORT"] = StandInPort;
            info.EnvironmentVariables["SMTP_PORT"] = SmtpPort;
            // The test project builds the site first.
            info.EnvironmentVariables["BUILD"] = "0";
            var text = new StringBuilder();
            using (Process process = Process.Start(info))
            {
                process.OutputDataReceived += (s, e) => { lock (text) text.AppendLine(e.Data); };
                process.ErrorDataReceived += (s, e) => { lock (text) text.AppendLine(e.Data); };
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                if (!process.WaitForExit(seconds * 1000))
                {
                    process.Kill();
                    output = text + "\n(timed out)";
                    return -1;
                }
                process.WaitForExit();
                output = text.ToString();
                return process.ExitCode;
            }
        }
    }
}
