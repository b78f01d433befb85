// Stand-in for the hospital's EMR database server (Microsoft SQL Server), which cannot be had here.
// A small TDS server on 127.0.0.1 that answers what System.Data.SqlClient sends (TdsSession.cs) and
// runs the SQL in one in-memory SQLite database: every schema that the schema script creates a
// table or view in (CREATE TABLE PNX.X) is attached as its own database, so SCHEMA.TABLE works, and
// the Oracle-flavoured functions of the EMR SQL (NVL, DECODE, TO_DATE, TO_CHAR, DBMS_LOB.SUBSTR and
// DBMS_LOB.GETLENGTH) and SQL Server's GETDATE are SQLite functions. The SQL text itself is run as it
// comes, but for the dot of a package function (PackageFunctions) and the dbo of database.dbo.table
// (DatabaseNames).
//
//   SqlServer <port> <schema.sql> <seed.sql>
//
// Port 0 takes a free port; the ready line names the port listened on.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: SqlServer <port> <schema.sql> <seed.sql>");
                Environment.Exit(2);
            }

            var db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            RegisterFunctions(db);

            string schema = File.ReadAllText(args[1]);
            var schemaNames = Regex.Matches(schema, @"CREATE\s+(?:TABLE|VIEW)\s+(\w+)\.", RegexOptions.IgnoreCase)
                .Cast<Match>().Select(m => m.Groups[1].Value.ToUpperInvariant()).Distinct();
            foreach (string name in schemaNames)
                Run(db, "ATTACH ':memory:' AS " + name);
            Run(db, schema);
            Run(db, File.ReadAllText(args[2]));

            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SqlServer stand-in listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);

            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new TdsSession(client, db).Run()) { IsBackground = true }.Start();
            }
        }

        static void Run(SqliteConnection db, string sql)
        {
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        static bool IsNull(object value) => value == null || value is DBNull;

        // The Oracle functions that the EMR SQL calls, and SQL Server's GETDATE.
        static void RegisterFunctions(SqliteConnection db)
        {
            db.CreateFunction("GETDATE", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            db.CreateFunction<object, object, object>("NVL", (value, replacement) => IsNull(value) ? replacement : value);

            // DECODE(expr, search1, result1, ..., default)
            db.CreateFunction("DECODE", (object[] a) =>
            {
                for (int i = 1; i + 1 < a.Length; i += 2)
                    if (IsNull(a[0]) ? IsNull(a[i]) : !IsNull(a[i]) && Text(a[0]) == Text(a[i]))
                        return a[i + 1];
                return a.Length % 2 == 0 ? a[a.Length - 1] : null;
            });

            // A date is kept as SQLite's text form "yyyy-MM-dd HH:mm:ss".
            db.CreateFunction<object, object, object>("TO_DATE", (text, format) =>
                IsNull(text) ? null : DateTime.ParseExact(Text(text), DateFormat(Text(format)), CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss"));

            // TO_CHAR(value) or TO_CHAR(date, format)
            db.CreateFunction("TO_CHAR", (object[] a) =>
                IsNull(a[0]) ? null
                : a.Length < 2 ? Text(a[0])
                : DateTime.Parse(Text(a[0]), CultureInfo.InvariantCulture).ToString(DateFormat(Text(a[1])), CultureInfo.InvariantCulture));

            // DBMS_LOB.SUBSTR(lob, amount = 32767, offset = 1) and DBMS_LOB.GETLENGTH(lob), on text
            db.CreateFunction("DBMS_LOB_SUBSTR", (object[] a) =>
            {
                if (IsNull(a[0])) return null;
                string lob = Text(a[0]);
                int amount = a.Length > 1 ? Convert.ToInt32(a[1]) : 32767, offset = a.Length > 2 ? Convert.ToInt32(a[2]) : 1;
                return offset > lob.Length ? null : lob.Substring(offset - 1, Math.Min(amount, lob.Length - offset + 1));
            });
            db.CreateFunction<object, object>("DBMS_LOB_GETLENGTH", lob => IsNull(lob) ? null : (object)(long)Text(lob).Length);
        }

        // SQLite names no function with a dot: DBMS_LOB.SUBSTR( is called as DBMS_LOB_SUBSTR(.
        internal static string PackageFunctions(string sql) =>
            Regex.Replace(sql, @"\b(DBMS_LOB)\.(\w+)\s*\(", "$1_$2(", RegexOptions.IgnoreCase);

        // SQL Server's database.dbo.table: the database is the attached schema of that name (amis.dbo.T is amis.T).
        internal static string DatabaseNames(string sql) =>
            Regex.Replace(sql, @"\b(\w+)\.dbo\.(\w+)", "$1.$2", RegexOptions.IgnoreCase);

        static string Text(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

        // Oracle date format elements to .NET custom format; anything else stays as it is.
        static string DateFormat(string oracleFormat) =>
            Regex.Replace(oracleFormat, "YYYY|YY|MM|DD|HH24|HH12|HH|MI|SS", m =>
            {
                switch (m.Value.ToUpperInvariant())
                {
                    case "YYYY": return "yyyy";
                    case "YY": return "yy";
                    case "MM": return "MM";
                    case "DD": return "dd";
                    case "HH24": return "HH";
                    case "MI": return "mm";
                    case "SS": return "ss";
                    default: return "hh";
                }
            }, RegexOptions.IgnoreCase);
    }
}
