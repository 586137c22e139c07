// Stands in for Microsoft SQL Server, which cannot be had here: a small TDS server on 127.0.0.1 that
// speaks the part of the protocol Mono's System.Data.SqlClient uses (pre-login without TLS, login,
// SQL batches, RPC sp_executesql with typed parameters, transactions, result sets, row counts and
// errors) and hands each statement to SQLite (Mono.Data.Sqlite). Initial Catalog X is the file
// <data>/X.sqlite. It rewrites only the T-SQL that the site uses and SQLite lacks: TOP (n), GETDATE(),
// YEAR(), + next to a string literal, 'True'/'False' for bits, ALTER TABLE … NOCHECK/CHECK CONSTRAINT
// and dbo. prefixes; string parameters "True"/"False", whole numbers and Czech dates are converted as
// SQL Server converts them implicitly, and LIKE folds the case of every letter, as the site's collation does.
//   mono SqlServerStandIn.exe [--port N] [--data DIR]   (or SQLSTANDIN_PORT, SQLSTANDIN_DATA; port 14330)
//   mono SqlServerStandIn.exe --init SITE_ROOT          creates the databases of the site (Init.cs)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    static partial class Program
    {
        internal static string DataDir;
        // Constraints switched off by ALTER TABLE … NOCHECK CONSTRAINT: database file -> table -> names.
        internal static readonly Dictionary<string, Dictionary<string, HashSet<string>>> NoCheck =
            new Dictionary<string, Dictionary<string, HashSet<string>>>(StringComparer.OrdinalIgnoreCase);

        static int Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("SQLSTANDIN_PORT") ?? "14330";
            DataDir = Environment.GetEnvironmentVariable("SQLSTANDIN_DATA") ?? ".";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--init") return Init(args[i + 1]);
                if (args[i] == "--port") port = args[i + 1];
                else if (args[i] == "--data") DataDir = args[i + 1];
            }
            SqliteFunction.RegisterFunction(typeof(GetDate));
            SqliteFunction.RegisterFunction(typeof(Year));
            SqliteFunction.RegisterFunction(typeof(Like));
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(port));
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + ", databases in " + Path.GetFullPath(DataDir));
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
            }
        }
    }

    [SqliteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
    class GetDate : SqliteFunction
    {
        public override object Invoke(object[] args) { return Session.Iso(DateTime.Now); }
    }

    [SqliteFunction(Name = "YEAR", Arguments = 1, FuncType = FunctionType.Scalar)]
    class Year : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            string s = args[0] as string;
            // SQL Server's YEAR takes a date, but here only text is read and its first four
            // characters are taken as the year, so a value stored as a number, or text shorter
            // than four characters, gives NULL instead.
            return s != null && s.Length >= 4 ? (object)long.Parse(s.Substring(0, 4)) : DBNull.Value;
        }
    }

    // "text LIKE pattern" calls like(pattern, text). SQLite's own LIKE folds only ASCII letters; SQL Server's
    // case-insensitive collation folds them all (š = Š). % stands for any run of characters, _ for one.
    [SqliteFunction(Name = "like", Arguments = 2, FuncType = FunctionType.Scalar)]
    class Like : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] is DBNull || args[1] is DBNull) return DBNull.Value;
            // SQL Server's LIKE also treats [ ] as a set of characters, but here each bracket is
            // escaped and matches only itself.
            string pattern = string.Concat(Convert.ToString(args[0], CultureInfo.InvariantCulture)
                .Select(c => c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString())));
            return Regex.IsMatch(Convert.ToString(args[1], CultureInfo.InvariantCulture), @"\A" + pattern + @"\z",
                RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant) ? 1L : 0L;
        }
    }

    class Session
    {
        static readonly byte[] Collation = { 0x09, 0x04, 0xd0, 0x00, 0x34 };
        static readonly string[] CzechDates = { "d.M.yyyy H:mm:ss", "d.M.yyyy H:mm", "d.M.yyyy", "d. M. yyyy H:mm:ss", "d. M. yyyy" };
        readonly TcpClient client;
        readonly NetworkStream net;
        SqliteConnection db;
        string dbFile;
        SqliteTransaction tx;
        long txId;
        bool fkOn = true;

        public Session(TcpClient c) { client = c; net = c.GetStream(); }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte status;
                    byte type;
                    byte[] msg = ReadMessage(out type, out status);
                    if (msg == null) break;
                    if ((status & 0x08) != 0 && tx != null) { tx.Rollback(); tx = null; }
                    var w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                    try
                    {
                        if (type == 0x12) PreLogin(w);
                        else if (type == 0x10) Login(msg, w);
                        else if (type == 0x01) Execute(Encoding.Unicode.GetString(msg, Skip(msg), msg.Length - Skip(msg)), new Dictionary<string, object>(), w);
                        else if (type == 0x03) Rpc(msg, w);
                        else if (type == 0x0E) Transaction(msg, w);
                        else if (type == 0x06) Done(w, 0x20, 0, 0);
                    }
                    catch (Exception e) when (!(e is IOException))
                    {
                        w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                        // Any failure outside the SQL statements, such as an unsupported parameter
                        // type, reaches the client as error 50000, class 16, with the .NET
                        // message, where SQL Server would give one of its own numbers.
                        Error(w, 50000, 16, e.Message);
                    }
                    Send(((MemoryStream)w.BaseStream).ToArray());
                }
            }
            catch (Exception) { }
            finally
            {
                if (db != null) db.Dispose();
                client.Close();
            }
        }

        // One message: packets of an 8-byte header (length big-endian) until status bit 0x01.
        byte[] ReadMessage(out byte type, out byte status)
        {
            var body = new MemoryStream();
            type = status = 0;
            bool first = true;
            byte[] h = new byte[8];
            do
            {
                if (!ReadFull(h, 8)) return null;
                if (first) { type = h[0]; status = h[1]; first = false; }
                int len = (h[2] << 8 | h[3]) - 8;
                byte[] p = new byte[len];
                if (!ReadFull(p, len)) return null;
                body.Write(p, 0, len);
                if ((h[1] & 1) != 0) break;
            } while (true);
            return body.ToArray();
        }

        bool ReadFull(byte[] b, int n)
        {
            for (int got = 0, r; got < n; got += r)
                if ((r = net.Read(b, got, n - got)) <= 0) return false;
            return true;
        }

        void Send(byte[] data)
        {
            int id = 1;
            for (int off = 0; off < data.Length || off == 0; off += 4088)
            {
                int len = Math.Min(4088, data.Length - off);
                bool last = off + len >= data.Length;
                byte[] h = { 0x04, (byte)(last ? 1 : 0), (byte)((len + 8) >> 8), (byte)(len + 8), 0, 0, (byte)id++, 0 };
                net.Write(h, 0, 8);
                net.Write(data, off, len);
                if (last) break;
            }
        }

        static int Skip(byte[] msg) { return BitConverter.ToInt32(msg, 0); } // ALL_HEADERS

        void PreLogin(BinaryWriter w)
        {
            // VERSION 12.0.4000, ENCRYPTION 0x02 (not supported: no TLS, the login follows in clear), INSTOPT, THREADID, MARS off
            w.Write(new byte[] { 0, 0, 0x1a, 0, 6, 1, 0, 0x20, 0, 1, 2, 0, 0x21, 0, 1, 3, 0, 0x22, 0, 0, 4, 0, 0x22, 0, 1, 0xff,
                0x0c, 0, 0x0f, 0xa0, 0, 0, 2, 0, 0 });
        }

        void Login(byte[] m, BinaryWriter w)
        {
            // Only the database name is read from the login record. The user name and password are
            // ignored, so any login to an existing database file succeeds, unlike SQL Server.
            string catalog = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), 2 * BitConverter.ToUInt16(m, 70));
            dbFile = Path.GetFullPath(Path.Combine(Program.DataDir, catalog + ".sqlite"));
            try
            {
                db = new SqliteConnection("Data Source=" + dbFile + ";Version=3;FailIfMissing=True");
                db.Open();
            }
            catch (Exception)
            {
                db = null;
                Error(w, 4060, 11, "Cannot open database \"" + catalog + "\" requested by the login. The login failed.");
                return;
            }
            Run("PRAGMA busy_timeout = 10000; PRAGMA foreign_keys = ON");
            EnvChange(w, 1, Var(catalog), Var("master"));
            EnvChange(w, 7, Bytes(Collation), new byte[] { 0 });
            EnvChange(w, 2, Var("us_english"), new byte[] { 0 });
            w.Write((byte)0xad); w.Write((short)50); w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 });
            w.Write(Var("Microsoft SQL Server")); w.Write(new byte[] { 0x0c, 0, 0x0f, 0xa0 });
            EnvChange(w, 4, Var("4096"), Var("4096"));
            Done(w, 0, 0, 0);
        }

        void Transaction(byte[] m, BinaryWriter w)
        {
            // Only begin (5), commit (7) and rollback (8) are handled, and the isolation level and
            // name that follow are not read. Any other request, or a commit or rollback with no
            // open transaction, gets error 3902.
            int type = BitConverter.ToUInt16(m, Skip(m));
            if (type == 5)
            {
                tx = db.BeginTransaction();
                EnvChange(w, 8, Bytes(BitConverter.GetBytes(++txId)), new byte[] { 0 });
            }
            else if ((type == 7 || type == 8) && tx != null)
            {
                if (type == 7) tx.Commit(); else tx.Rollback();
                tx = null;
                EnvChange(w, (byte)(type == 7 ? 9 : 10), new byte[] { 0 }, Bytes(BitConverter.GetBytes(txId)));
            }
            else { Error(w, 3902, 16, "The request has no corresponding BEGIN TRANSACTION."); return; }
            Done(w, 0, 0, 0);
        }

        // RPC: only sp_executesql (proc id 10): statement, declarations, then the named values.
        void Rpc(byte[] m, BinaryWriter w)
        {
            var r = new BinaryReader(new MemoryStream(m, Skip(m), m.Length - Skip(m)), Encoding.Unicode);
            int nameLen = r.ReadUInt16();
            if (nameLen != 0xffff || r.ReadUInt16() != 10)
            {
                // Any procedure other than sp_executesql by its id, even sp_executesql called by
                // name, gets SQL Server's "not found" error 2812.
                Error(w, 2812, 16, "Could not find stored procedure '" + (nameLen == 0xffff ? "" : new string(r.ReadChars(nameLen))) + "'.");
                return;
            }
            r.ReadUInt16();
            string sql = null;
            var prms = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; r.BaseStream.Position < r.BaseStream.Length; i++)
            {
                string name = new string(r.ReadChars(r.ReadByte()));
                r.ReadByte();
                object v = ReadValue(r);
                // The parameter at index 1, the declarations, is skipped, so the declared types
                // change nothing here. Each string value goes through Coerce instead.
                if (i == 0) sql = (string)v;
                else if (i > 1) prms[name] = v is string ? Coerce((string)v) : v;
            }
            Execute(sql, prms, w);
        }

        // TYPE_INFO and value of one parameter, as a value SQLite can bind (dates as ISO text).
        static object ReadValue(BinaryReader r)
        {
            byte t = r.ReadByte();
            int len;
            switch (t)
            {
                case 0x26: case 0x68: case 0x6d: case 0x6f: case 0x24: case 0x6a: case 0x6c:
                    r.ReadByte();
                    int scale = 0;
                    if (t == 0x6a || t == 0x6c) { r.ReadByte(); scale = r.ReadByte(); }
                    len = r.ReadByte();
                    if (len == 0) return null;
                    if (t == 0x26) return len == 1 ? r.ReadByte() : len == 2 ? r.ReadInt16() : len == 4 ? r.ReadInt32() : r.ReadInt64();
                    if (t == 0x68) return r.ReadByte() != 0 ? 1L : 0L;
                    if (t == 0x6d) return len == 4 ? r.ReadSingle() : r.ReadDouble();
                    if (t == 0x24) return new Guid(r.ReadBytes(16)).ToString();
                    if (t == 0x6f)
                    {
                        if (len == 4) return Iso(new DateTime(1900, 1, 1).AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16()));
                        return Iso(new DateTime(1900, 1, 1).AddDays(r.ReadInt32()).AddMilliseconds(Math.Round(r.ReadUInt32() / 0.3)));
                    }
                    // decimal and numeric values are returned as double, so digits beyond double
                    // precision are lost, whereas SQL Server keeps them exact.
                    bool positive = r.ReadByte() == 1;
                    byte[] mag = r.ReadBytes(len - 1);
                    decimal d = 0;
                    for (int i = mag.Length - 1; i >= 0; i--) d = d * 256 + mag[i];
                    return (double)((positive ? d : -d) / (decimal)Math.Pow(10, scale));
                case 0x28: case 0x2a:
                    int sc = t == 0x2a ? r.ReadByte() : 0;
                    len = r.ReadByte();
                    if (len == 0) return null;
                    long time = 0;
                    for (int i = 0; i < len - 3; i++) time |= (long)r.ReadByte() << (8 * i);
                    int days = r.ReadByte() | r.ReadByte() << 8 | r.ReadByte() << 16;
                    return Iso(new DateTime(1, 1, 1).AddDays(days).AddTicks(time * (long)Math.Pow(10, 7 - sc)));
                case 0xe7: case 0xa7: case 0xef: case 0xaf: case 0xa5: case 0xad:
                    int max = r.ReadUInt16();
                    Encoding enc = t == 0xe7 || t == 0xef ? Encoding.Unicode : t == 0xa5 || t == 0xad ? null : Encoding.GetEncoding(1252);
                    if (enc != null) r.ReadBytes(5);
                    byte[] data;
                    if (max == 0xffff)
                    {
                        if (r.ReadUInt64() == ulong.MaxValue) return null;
                        var ms = new MemoryStream();
                        for (int n; (n = r.ReadInt32()) != 0; ) ms.Write(r.ReadBytes(n), 0, n);
                        data = ms.ToArray();
                    }
                    else
                    {
                        len = r.ReadUInt16();
                        if (len == 0xffff) return null;
                        data = r.ReadBytes(len);
                    }
                    return enc == null ? (object)data : enc.GetString(data);
                case 0x63: case 0x23:
                    r.ReadInt32(); r.ReadBytes(5);
                    len = r.ReadInt32();
                    if (len == -1) return null;
                    return (t == 0x63 ? Encoding.Unicode : Encoding.GetEncoding(1252)).GetString(r.ReadBytes(len));
                default:
                    throw new NotSupportedException("parameter type 0x" + t.ToString("x2"));
            }
        }

        // What SQL Server does implicitly with a string sent for a bit, int or datetime column.
        static object Coerce(string s)
        {
            long l;
            DateTime d;
            // SQL Server converts a string by the type of the column it meets, but here only the
            // text decides. So "True", "12" or a Czech date is converted even when bound to a text
            // column.
            if (s.Equals("True", StringComparison.OrdinalIgnoreCase)) return 1L;
            if (s.Equals("False", StringComparison.OrdinalIgnoreCase)) return 0L;
            if (long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l) && l.ToString(CultureInfo.InvariantCulture) == s) return l;
            if (DateTime.TryParseExact(s, CzechDates, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return Iso(d);
            return s;
        }

        internal static string Iso(DateTime d) { return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture); }

        void Execute(string sql, Dictionary<string, object> prms, BinaryWriter w)
        {
            List<List<string>> statements = Sql.Split(Sql.Lex(sql));
            for (int s = 0; s < statements.Count; s++)
            {
                List<string> tk = statements[s];
                int more = s < statements.Count - 1 ? 1 : 0;
                try
                {
                    if (NoCheckStatement(tk)) { Done(w, more, 0, 0); continue; }
                    string text = Sql.Rewrite(tk);
                    bool fk = !UsesUncheckedTable(tk);
                    if (fk != fkOn && tx == null) { Run("PRAGMA foreign_keys = " + (fk ? "ON" : "OFF")); fkOn = fk; }
                    using (var cmd = db.CreateCommand())
                    {
                        cmd.CommandText = text;
                        cmd.Transaction = tx;
                        foreach (var p in prms)
                            if (tk.Contains(p.Key, StringComparer.OrdinalIgnoreCase))
                                cmd.Parameters.Add(new SqliteParameter(p.Key, p.Value ?? DBNull.Value));
                        using (var rd = cmd.ExecuteReader())
                        {
                            if (rd.FieldCount > 0) { int n = ResultSet(rd, w); Done(w, 0x10 | more, 0xc1, n); }
                            else
                            {
                                string verb = tk.FirstOrDefault(x => x.Trim().Length > 0).ToUpperInvariant();
                                int cur = verb == "INSERT" ? 0xc3 : verb == "DELETE" ? 0xc4 : verb == "UPDATE" ? 0xc5 : 0;
                                Done(w, (cur != 0 ? 0x10 : 0) | more, cur, cur != 0 ? rd.RecordsAffected : 0);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    string msg = e.Message.Replace("SQLite error", "").Trim();
                    // These are SQL Server's own numbers for a missing table (208), a missing
                    // column (207), a unique key violation (2627), another constraint (547) and a
                    // syntax error (102). The message text stays SQLite's.
                    int number = msg.Contains("no such table") ? 208 : msg.Contains("no such column") ? 207
                        : msg.Contains("UNIQUE constraint") ? 2627 : msg.Contains("constraint") ? 547 : msg.Contains("syntax error") ? 102 : 50000;
                    Error(w, number, 16, msg);
                    // The rest of the batch is dropped, whereas SQL Server runs on after a
                    // statement-level error such as a constraint violation.
                    return;
                }
            }
            if (statements.Count == 0) Done(w, 0, 0, 0);
        }

        void Run(string sql)
        {
            using (var cmd = db.CreateCommand()) { cmd.CommandText = sql; cmd.ExecuteNonQuery(); }
        }

        // ALTER TABLE t NOCHECK|CHECK CONSTRAINT name: SQLite cannot switch one foreign key, so the
        // names are kept here and statements naming such a table run with foreign keys off.
        bool NoCheckStatement(List<string> tk)
        {
            var t = tk.Where(x => x.Trim().Length > 0).Select(x => x.Trim('[', ']')).ToList();
            int c = t.FindIndex(x => x.Equals("CONSTRAINT", StringComparison.OrdinalIgnoreCase));
            if (c < 4 || c + 1 >= t.Count || !t[0].Equals("ALTER", StringComparison.OrdinalIgnoreCase)
                || !t[c - 1].Equals("CHECK", StringComparison.OrdinalIgnoreCase) && !t[c - 1].Equals("NOCHECK", StringComparison.OrdinalIgnoreCase)) return false;
            string table = t[c - 3].Equals("WITH", StringComparison.OrdinalIgnoreCase) ? t[c - 4] : t[c - 2];
            bool off = t[c - 1].Equals("NOCHECK", StringComparison.OrdinalIgnoreCase);
            // The names live only in this process's memory, are shared by all sessions on the same
            // file and are lost on restart, while SQL Server keeps a disabled constraint disabled
            // in the database.
            lock (Program.NoCheck)
            {
                Dictionary<string, HashSet<string>> tables;
                if (!Program.NoCheck.TryGetValue(dbFile, out tables))
                    Program.NoCheck[dbFile] = tables = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
                HashSet<string> names;
                if (!tables.TryGetValue(table, out names)) tables[table] = names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                if (off) names.Add(t[c + 1]); else names.Remove(t[c + 1]);
            }
            return true;
        }

        bool UsesUncheckedTable(List<string> tk)
        {
            lock (Program.NoCheck)
            {
                Dictionary<string, HashSet<string>> tables;
                return Program.NoCheck.TryGetValue(dbFile, out tables)
                    && tk.Any(x => { HashSet<string> n; return tables.TryGetValue(x.Trim('[', ']'), out n) && n.Count > 0; });
            }
        }

        enum Kind { Int, BigInt, Bit, Float, DateTime, Text, Binary }

        // COLMETADATA and ROWs; the column types come from the declared types and the values.
        int ResultSet(SqliteDataReader rd, BinaryWriter w)
        {
            int cols = rd.FieldCount;
            var rows = new List<object[]>();
            while (rd.Read())
            {
                var row = new object[cols];
                for (int i = 0; i < cols; i++) row[i] = rd.IsDBNull(i) ? null : rd.GetValue(i);
                rows.Add(row);
            }
            var kinds = new Kind[cols];
            var max = new bool[cols];
            w.Write((byte)0x81); w.Write((short)cols);
            for (int i = 0; i < cols; i++)
            {
                // Column types come from the values rather than the declared SQL types. Smallint
                // and tinyint arrive as int, decimal as float, a column mixing text and numbers as
                // text, and datetime only when the reader yields DateTime values.
                Kind? k = null;
                foreach (object[] row in rows)
                    if (row[i] != null) k = k == null ? KindOf(row[i]) : Join(k.Value, KindOf(row[i]));
                if (k == null) { try { k = KindOf(Activator.CreateInstance(rd.GetFieldType(i))); } catch (Exception) { k = Kind.Text; } }
                if (k == Kind.BigInt && rd.GetDataTypeName(i).IndexOf("bigint", StringComparison.OrdinalIgnoreCase) < 0
                    && rows.All(row => row[i] == null || Convert.ToInt64(row[i]) == (int)Convert.ToInt64(row[i]))) k = Kind.Int;
                kinds[i] = k.Value;
                max[i] = k == Kind.Text && rows.Any(row => row[i] != null && Str(row[i]).Length > 4000);
                w.Write(0); w.Write((short)1);
                switch (kinds[i])
                {
                    case Kind.Int: w.Write(new byte[] { 0x26, 4 }); break;
                    case Kind.BigInt: w.Write(new byte[] { 0x26, 8 }); break;
                    case Kind.Bit: w.Write(new byte[] { 0x68, 1 }); break;
                    case Kind.Float: w.Write(new byte[] { 0x6d, 8 }); break;
                    case Kind.DateTime: w.Write(new byte[] { 0x6f, 8 }); break;
                    case Kind.Binary: w.Write(new byte[] { 0xa5, 0x40, 0x1f }); break;
                    // Every text column is sent as nvarchar with the one fixed collation, whatever
                    // its declared type. It becomes nvarchar(max) only when some value is longer
                    // than 4000 characters.
                    default: w.Write((byte)0xe7); w.Write(max[i] ? (ushort)0xffff : (ushort)8000); w.Write(Collation); break;
                }
                w.Write(Var(rd.GetName(i)));
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xd1);
                for (int i = 0; i < cols; i++)
                {
                    object v = row[i];
                    switch (kinds[i])
                    {
                        case Kind.Int: if (v == null) w.Write((byte)0); else { w.Write((byte)4); w.Write(Convert.ToInt32(v)); } break;
                        case Kind.BigInt: if (v == null) w.Write((byte)0); else { w.Write((byte)8); w.Write(Convert.ToInt64(v)); } break;
                        case Kind.Bit: if (v == null) w.Write((byte)0); else { w.Write((byte)1); w.Write(Convert.ToBoolean(v) ? (byte)1 : (byte)0); } break;
                        case Kind.Float: if (v == null) w.Write((byte)0); else { w.Write((byte)8); w.Write(Convert.ToDouble(v)); } break;
                        case Kind.DateTime:
                            if (v == null) { w.Write((byte)0); break; }
                            DateTime d = (DateTime)v;
                            w.Write((byte)8); w.Write((d.Date - new DateTime(1900, 1, 1)).Days); w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                            break;
                        case Kind.Binary:
                            if (v == null) { w.Write((ushort)0xffff); break; }
                            w.Write((ushort)((byte[])v).Length); w.Write((byte[])v);
                            break;
                        default:
                            byte[] b = v == null ? null : Encoding.Unicode.GetBytes(Str(v));
                            if (!max[i]) { w.Write(b == null ? (ushort)0xffff : (ushort)b.Length); if (b != null) w.Write(b); break; }
                            w.Write(b == null ? ulong.MaxValue : (ulong)b.Length);
                            if (b != null && b.Length > 0) { w.Write(b.Length); w.Write(b); }
                            if (b != null) w.Write(0);
                            break;
                    }
                }
            }
            return rows.Count;
        }

        static Kind KindOf(object v)
        {
            return v is bool ? Kind.Bit : v is int || v is short || v is byte ? Kind.Int : v is long ? Kind.BigInt
                : v is double || v is float || v is decimal ? Kind.Float : v is DateTime ? Kind.DateTime : v is byte[] ? Kind.Binary : Kind.Text;
        }

        static Kind Join(Kind a, Kind b)
        {
            if (a == b) return a;
            if (a <= Kind.BigInt && b <= Kind.BigInt) return Kind.BigInt;
            if ((a <= Kind.BigInt || a == Kind.Float) && (b <= Kind.BigInt || b == Kind.Float)) return Kind.Float;
            return Kind.Text;
        }

        static string Str(object v)
        {
            return v is DateTime ? Iso((DateTime)v) : v is bool ? ((bool)v ? "1" : "0") : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        static byte[] Var(string s)
        {
            var b = new byte[1 + 2 * s.Length];
            b[0] = (byte)s.Length;
            Encoding.Unicode.GetBytes(s, 0, s.Length, b, 1);
            return b;
        }

        static byte[] Bytes(byte[] v) { return new[] { (byte)v.Length }.Concat(v).ToArray(); }

        static void EnvChange(BinaryWriter w, byte type, byte[] now, byte[] old)
        {
            w.Write((byte)0xe3); w.Write((short)(1 + now.Length + old.Length)); w.Write(type); w.Write(now); w.Write(old);
        }

        static void Done(BinaryWriter w, int status, int cur, long count)
        {
            w.Write((byte)0xfd); w.Write((short)status); w.Write((short)cur); w.Write(count);
        }

        static void Error(BinaryWriter w, int number, byte cls, string msg)
        {
            byte[] server = Var("standin");
            w.Write((byte)0xaa); w.Write((short)(4 + 1 + 1 + 2 + 2 * msg.Length + server.Length + 1 + 4));
            w.Write(number); w.Write((byte)1); w.Write(cls);
            w.Write((short)msg.Length); w.Write(Encoding.Unicode.GetBytes(msg));
            w.Write(server); w.Write((byte)0); w.Write(1);
            Done(w, 2, 0, 0);
        }
    }

    // The T-SQL rewriting, on tokens: words, 'strings', [names], "names", symbols and one " " per gap.
    static class Sql
    {
        public static List<string> Lex(string sql)
        {
            var t = new List<string>();
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                int s = i;
                if (char.IsWhiteSpace(c) || c == '-' && i + 1 < n && sql[i + 1] == '-' || c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    while (i < n)
                    {
                        if (char.IsWhiteSpace(sql[i])) i++;
                        else if (sql[i] == '-' && i + 1 < n && sql[i + 1] == '-') { i = sql.IndexOf('\n', i); if (i < 0) i = n; }
                        else if (sql[i] == '/' && i + 1 < n && sql[i + 1] == '*') { i = sql.IndexOf("*/", i + 2, StringComparison.Ordinal); i = i < 0 ? n : i + 2; }
                        else break;
                    }
                    t.Add(" ");
                    continue;
                }
                if (c == '\'' || c == '"' || c == '[')
                {
                    char end = c == '[' ? ']' : c;
                    for (i++; i < n; i++)
                        if (sql[i] == end) { if (i + 1 < n && sql[i + 1] == end) i++; else break; }
                    i++;
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#')
                    while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                else i++;
                t.Add(sql.Substring(s, Math.Min(i, n) - s));
            }
            return t;
        }

        public static List<List<string>> Split(List<string> tk)
        {
            var all = new List<List<string>>();
            var cur = new List<string>();
            int depth = 0;
            foreach (string x in tk)
            {
                if (x == "(") depth++;
                if (x == ")") depth--;
                if (x == ";" && depth == 0) { if (cur.Any(y => y != " ")) all.Add(cur); cur = new List<string>(); }
                else cur.Add(x);
            }
            if (cur.Any(y => y != " ")) all.Add(cur);
            return all;
        }

        static bool Is(string x, string word) { return x.Equals(word, StringComparison.OrdinalIgnoreCase); }

        static bool IsString(string x) { return x.Length > 1 && x[0] == '\''; }

        public static string Rewrite(List<string> tokens)
        {
            var t = new List<string>(tokens);
            var sig = new List<int>(); // positions of the tokens that are not gaps
            for (int i = 0; i < t.Count; i++) if (t[i] != " ") sig.Add(i);
            for (int k = 0; k < sig.Count; k++)
            {
                string x = t[sig[k]];
                string next = k + 1 < sig.Count ? t[sig[k + 1]] : "";
                // + becomes || only next to a string literal, so column + column stays an addition
                // in SQLite, where SQL Server would join two strings.
                if ((Is(x, "dbo") || Is(x, "[dbo]")) && next == ".") { t[sig[k]] = ""; t[sig[k + 1]] = ""; }
                else if (x == "+" && k > 0 && (IsString(t[sig[k - 1]]) || IsString(next))) t[sig[k]] = "||";
                else if (Is(x, "TOP") && k > 0 && (Is(t[sig[k - 1]], "SELECT") || Is(t[sig[k - 1]], "DISTINCT") || Is(t[sig[k - 1]], "ALL")))
                {
                    // TOP n / TOP (n) -> LIMIT n at the end of this SELECT (its closing bracket or the end).
                    int j = k + 1, depth = 0;
                    var count = new StringBuilder();
                    do
                    {
                        string y = t[sig[j]];
                        if (y == "(") depth++;
                        if (y == ")") depth--;
                        count.Append(y);
                        t[sig[j]] = "";
                        j++;
                    } while (depth > 0);
                    t[sig[k]] = "";
                    int end = t.Count;
                    depth = 0;
                    for (int m = j < sig.Count ? sig[j] : t.Count; m < t.Count; m++)
                    {
                        if (t[m] == "(") depth++;
                        if (t[m] == ")" && depth-- == 0) { end = m; break; }
                    }
                    t.Insert(end, " LIMIT " + count + " ");
                    return Rewrite(Lex(string.Concat(t)));
                }
            }
            for (int i = 0; i < t.Count; i++)
            {
                // 'True' and 'False' become 1 and 0 wherever they stand, even when compared with
                // or stored in a text column, where SQL Server would keep the text.
                if (Is(t[i], "'True'")) t[i] = "1";
                else if (Is(t[i], "'False'")) t[i] = "0";
            }
            return string.Concat(t);
        }
    }
}
