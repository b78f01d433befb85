// Stand-in for Oracle.ManagedDataAccess.Client (ODP.NET, not served for net48): only the members
// 006's OracleCommon calls. The SQL is handed through System.Data.SqlClient to the SQL Server
// stand-in; the Oracle connect descriptor is turned into a SqlClient connection string for the
// same host, port, service (as database), user and password.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Wraps System.Data.SqlClient objects under ODP.NET names, so Oracle calls run against SQL
    /// Server.
    /// </summary>
    public class OracleException : Exception
    {
        public int Number { get; }

        internal OracleException(SqlException inner) : base(inner.Message, inner)
        {
            // Number carries the SQL Server error number, not the Oracle error number that ODP.NET
            // gives.
            Number = inner.Number;
        }
    }

    public class OracleConnection : IDisposable
    {
        internal readonly SqlConnection Connection;

        public OracleConnection(string connectionString)
        {
            Connection = new SqlConnection(ToSqlClient(connectionString));
        }

        // "(HOST=h)(PORT=p)…(SERVICE_NAME=s)…;User Id=u;Password=w;…;Connection Timeout=t;"
        static string ToSqlClient(string oracle)
        {
            Func<string, string> part = pattern =>
            {
                Match m = Regex.Match(oracle, pattern, RegexOptions.IgnoreCase);
                return m.Success ? m.Groups[1].Value.Trim() : "";
            };
            // Only host, port, service name, user id, password and timeout are read from the
            // connection string; every other key is dropped.
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = part(@"\(HOST\s*=\s*([^)]*)\)") + "," + part(@"\(PORT\s*=\s*([^)]*)\)"),
                InitialCatalog = part(@"\(SERVICE_NAME\s*=\s*([^)]*)\)"),
                UserID = part(@"User Id\s*=\s*([^;]*)"),
                Password = part(@"Password\s*=\s*([^;]*)"),
            };
            int timeout;
            if (int.TryParse(part(@"Connection Timeout\s*=\s*([^;]*)"), out timeout))
                builder.ConnectTimeout = timeout;
            return builder.ConnectionString;
        }

        internal static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (SqlException ex)
            {
                throw new OracleException(ex);
            }
        }

        public void Open()
        {
            Run(() => { Connection.Open(); return 0; });
        }

        public void Close()
        {
            Connection.Close();
        }

        public static void ClearAllPools()
        {
            SqlConnection.ClearAllPools();
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }

    public class OracleCommand : IDisposable
    {
        internal readonly SqlCommand Command;

        public OracleCommand(string commandText, OracleConnection connection)
        {
            Command = new SqlCommand(commandText, connection.Connection);
        }

        public void Dispose()
        {
            Command.Dispose();
        }
    }

    public class OracleDataAdapter : IDisposable
    {
        readonly SqlDataAdapter adapter;

        public OracleDataAdapter(OracleCommand command)
        {
            adapter = new SqlDataAdapter(command.Command);
        }

        public int Fill(DataSet dataSet)
        {
            return OracleConnection.Run(() => adapter.Fill(dataSet));
        }

        public int Fill(DataTable dataTable)
        {
            return OracleConnection.Run(() => adapter.Fill(dataTable));
        }

        public void Dispose()
        {
            adapter.Dispose();
        }
    }
}
