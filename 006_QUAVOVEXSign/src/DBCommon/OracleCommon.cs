/*
 * Runs Oracle queries through the managed client, returning a DataTableCollection plus a status
 * string. Connections come from a pool that the connection string configures. ExcuteQuery and
 * MultiExcuteQuery go through RetryOnNetworkError, which makes one more attempt after clearing all
 * pools when IsNetworkError recognises the error. Any other failure returns at once with an empty
 * table collection. MultiExcuteQuery fills a DataSet supplied by the caller and rolls it back to
 * its starting tables and rows before each attempt.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using QUAVOVEX.Sign.Class;
using static System.Windows.Forms.LinkLabel;
using System.Threading;

namespace QUAVOVEX.Sign.DBCommon;

/// <summary>
/// Connections are opened and disposed inside each method, so an instance holds only settings;
/// Dispose just sets the flag.
/// </summary>
public class OracleCommon : IDisposable
{
    #region IDisposable 멤버

    private bool disposed = false;

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        if (disposing)
        {
        }

        disposed = true;
    }

    #endregion

    #region [수행 Instance와 DB접속 정보 처리]

    private string DBServerIP { get; set; }

    private int DBPort { get; set; }

    private string DBSID { get; set; }

    private string DBUserID { get; set; }

    private string DBPassword { get; set; }

    private string DBTimeout { get; set; }

    /// <summary>
    /// Builds a connect descriptor from host, port and service name. The pool keeps at least 10
    /// connections, grows by 5 and shrinks by 2. A connection older than 300 seconds is dropped
    /// when it returns to the pool. The connect timeout is DBTimeout, "60" after construction.
    /// </summary>
    private string ConnectionString
    {
        get
        {
            string dbConnectString = "Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)\r\n                 (HOST="+ DBServerIP +")\r\n                 (PORT="+DBPort+"))\r\n                 (CONNECT_DATA=(SERVER = DEDICATED)(SERVICE_NAME="+ DBSID +")));User Id="+ DBUserID +";Password="+ DBPassword + ";Min Pool Size=10;Connection Lifetime=300;Connection Timeout=" + DBTimeout + ";Incr Pool Size=5; Decr Pool Size=2;";

            return dbConnectString;
        }
    }

    /// <summary>
    /// Same configuration keys as the SQL Server class; a non-numeric port throws FormatException
    /// here.
    /// </summary>
    public OracleCommon()
    {
        DBServerIP = Global.configData.dic_configData["TEST_EMR_SERVER_IP"];
        DBPort = Convert.ToInt32(Global.configData.dic_configData["TEST_EMR_SERVER_PORT"]);
        DBSID = Global.configData.dic_configData["TEST_EMR_SERVER_SID"];
        DBUserID = Global.configData.dic_configData["TEST_EMR_SERVER_ID"];
        DBPassword = Global.configData.dic_configData["TEST_EMR_SERVER_PW"];
        DBTimeout = "60";
    }

    #endregion

    #region [내부 공용 메소드]

    /// <summary>
    /// Only ORA-00600 and ORA-12570 are retryable, matched by error number or by the code appearing
    /// in the message text.
    /// </summary>
    private static bool IsNetworkError(Exception ex)
    {
        if (ex is OracleException oraEx &&
                    (oraEx.Number == 600 || oraEx.Message.Contains("ORA-00600") || oraEx.Number == 12570 || oraEx.Message.Contains("ORA-12570")))
        {
            return true;
        }
        return false;
    }

    #endregion

    #region [사용 가능한 공용 메소드]

    /// <summary>
    /// Opens and closes one pooled connection. Any exception becomes false plus its message, so
    /// this method reports failures instead of throwing.
    /// </summary>
    public bool ConfirmConnection(out string resultString)
    {
        try
        {
            DBTimeout = "60";   
            using (OracleConnection conn = new OracleConnection(ConnectionString))
            {
                conn.Open();

                conn.Close();
            }

            DBTimeout = "60";

            resultString = "연결성공";
            return true;
        }
        catch (Exception ex)
        {
            DBTimeout = "60";

            resultString = "연결실패 - " + ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Runs action at most twice: a recognised error clears the pools, waits 100 ms and tries once
    /// more. Any other error, or a second recognised one, returns failMessage's text and an empty
    /// collection.
    /// </summary>
    private static T RetryOnNetworkError<T>(
        Func<T> action,
        out string resultString,
        Func<Exception, string> failMessage)
    {
        int maxRetry = 2;
        int currentRetry = 0;
        Exception lastException = null;

        while (currentRetry < maxRetry)
        {
            try
            {
                resultString = "성공";
                return action();
            }
            catch (Exception ex)
            {
                if (IsNetworkError(ex))
                {
                    OracleConnection.ClearAllPools();
                    lastException = ex;
                    currentRetry++;
                    if (currentRetry >= maxRetry)
                    {
                        resultString = failMessage(ex);
                        return typeof(T) == typeof(DataTableCollection) ? (T)(object)new DataSet().Tables : default;
                    }
                    Thread.Sleep(100);
                    continue;
                }
                resultString = failMessage(ex);
                return typeof(T) == typeof(DataTableCollection) ? (T)(object)new DataSet().Tables : default;
            }
        }
        resultString = failMessage(lastException);
        return typeof(T) == typeof(DataTableCollection) ? (T)(object)new DataSet().Tables : default;
    }

    /// <summary>
    /// Each attempt fills a new DataSet with one table per result set, so a failed attempt leaves
    /// nothing behind.
    /// </summary>
    public DataTableCollection ExcuteQuery(string str_query, out string resultString)
    {
        return RetryOnNetworkError(
        () => {
            DataSet ds = new DataSet();
            using (OracleConnection conn = new OracleConnection(ConnectionString))
            using (OracleCommand comm = new OracleCommand(str_query, conn))
            {
                conn.Open();
                using (OracleDataAdapter adapter = new OracleDataAdapter(comm))
                {
                    adapter.Fill(ds);
                }
                conn.Close();
            }
            return ds.Tables;
        },
        out resultString,
        ex => "실패 - " + ex.Message);
    }

    /// <summary>
    /// Query i is filled into ds.Tables[i]. A table is added for every entry, so ds.Tables[i]
    /// exists even when ds starts empty. The caller's ds is reused across attempts, and a retry
    /// starts from the tables and rows it held before the first.
    /// </summary>
    public DataTableCollection MultiExcuteQuery(string[] str_query, out string resultString, DataSet ds)
    {
        // Updated before each query so that failMessage names the index of the query that failed.
        int errorIndex = 0;
        int startCount = ds.Tables.Count;
        int[] startRows = ds.Tables.Cast<DataTable>().Select(t => t.Rows.Count).ToArray();
        return RetryOnNetworkError(
        () => {
            // Restores the snapshot. Example: starting with 2 tables, an attempt that added 3
            // loses those 3, and any rows added past startRows are removed from each original
            // table.
            while (ds.Tables.Count > startCount)
                ds.Tables.RemoveAt(ds.Tables.Count - 1);
            for (int t = 0; t < startCount; t++)
                while (ds.Tables[t].Rows.Count > startRows[t]) ds.Tables[t].Rows.RemoveAt(startRows[t]);
            DataTable dt = null;
            using (OracleConnection conn = new OracleConnection(ConnectionString))
            {
                conn.Open();
                foreach (var item in str_query.Select((value, i) => new { i, value }))
                {
                    errorIndex = item.i;
                    dt = new DataTable();
                    ds.Tables.Add(dt);
                    // An empty entry keeps its table empty so later results stay at their own
                    // indexes.
                    if (string.IsNullOrEmpty(item.value))
                    continue;
                    using (OracleCommand comm = new OracleCommand(item.value, conn))
                    using (OracleDataAdapter adap = new OracleDataAdapter(comm))
                    {
                        adap.Fill(ds.Tables[item.i]);
                    }
                }
                conn.Close();
            }
            return ds.Tables;
        },
        out resultString,
        ex => string.Format("실패 - [{0}] ", errorIndex) + ex.Message);
    }

    #endregion
}
