/*
 * Runs SQL Server queries and returns each result as a DataTableCollection, with a status string
 * in an out parameter. Every call opens its own connection using settings the constructor loads.
 * The four query methods run their work through RetryOnNetworkError. When IsNetworkError accepts a
 * failure, that method clears the connection pools and makes one more attempt; any other failure
 * comes back at once as an empty table collection and a failure message. The multi-query variants
 * fill a DataSet supplied by the caller and restore its starting tables and rows before each
 * attempt. ExcuteProcedure and ConfirmConnection catch errors themselves and are never retried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Security.Policy;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using QUAVOVEX.Sign.Class;
using static System.Windows.Forms.LinkLabel;
using System.Threading;

namespace QUAVOVEX.Sign.DBCommon;

/// <summary>
/// Each method opens and disposes its own SqlConnection, so no connection outlives a call; Dispose
/// only sets the disposed flag.
/// </summary>
public class MssqlCommon : IDisposable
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
    /// The string is rebuilt from the current settings on every read, so a change to any setting
    /// takes effect on the next connection. The connect timeout is written into the string as 4
    /// seconds.
    /// </summary>
    private string ConnectionString
    {
        get
        {                        
            string dbConnectString = "Server = " + DBServerIP + "," + DBPort + "; Database = " + DBSID + "; uid = " + DBUserID + "; pwd = " + DBPassword + "; Connection Timeout=4;";
            return dbConnectString;
        }
    }

    /// <summary>
    /// Reads the five settings from the global configuration dictionary. The port text goes through
    /// Convert.ToInt32, so "1433" becomes 1433, while non-numeric text throws FormatException here,
    /// before any query runs.
    /// </summary>
    public MssqlCommon()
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
    /// Only a SqlException can qualify, matched by error number or by text in its message. Other
    /// SQL errors and non-SQL exceptions return false, so they are not retried.
    /// </summary>
    private static bool IsNetworkError(Exception ex)
    {
        if (ex is SqlException sqlEx &&
                    (sqlEx.Number == 233 || sqlEx.Number == 10053 || sqlEx.Number == 10054 || sqlEx.Number == 10060 ||
                     sqlEx.Number == 40197  || sqlEx.Number == 40540 || sqlEx.Message.Contains("네트워크") || sqlEx.Message.Contains("연결이 닫힘") ||
                     sqlEx.Message.Contains("transport-level error")))
        {
            return true;
        }
        return false;
    }

    #endregion

    #region [사용 가능한 공용 메소드]

    /// <summary>
    /// Tests reachability by opening and closing one connection without running a command. Every
    /// exception is caught and turned into false plus a message carrying its text.
    /// </summary>
    public bool ConfirmConnection(out string resultString)
    {
        try
        {
            DBTimeout = "7";
            using (SqlConnection conn = new SqlConnection(ConnectionString))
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
    /// Runs action at most twice. Example: a network error on attempt one clears the pools, sets
    /// currentRetry to 1, waits 100 ms and runs again; a second network error sets it to 2 and ends
    /// with failMessage. On failure a DataTableCollection result is the empty collection of a new
    /// DataSet, never null; other types get default.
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
                    // Discards every pooled connection, so the next attempt's Open builds a new
                    // physical connection instead of reusing a pooled one.
                    SqlConnection.ClearAllPools();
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
    /// Fills a fresh DataSet with one table per result set the command text returns. Each attempt
    /// builds its own DataSet, so a retry never sees rows from a failed attempt.
    /// </summary>
    public DataTableCollection ExcuteQuery(string str_query, out string resultString)
    {
        return RetryOnNetworkError(
        () => {
            DataSet ds = new DataSet();
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlCommand comm = new SqlCommand(str_query, conn))
            {
                conn.Open();
                using (SqlDataAdapter adapter = new SqlDataAdapter(comm))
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
        // The loop below updates this before each query and failMessage reads it, so a failure in
        // the third query reports [2].
        int errorIndex = 0;
        int startCount = ds.Tables.Count;
        // Snapshot used to undo a failed attempt: the table count and each table's row count
        // before anything is filled.
        int[] startRows = ds.Tables.Cast<DataTable>().Select(t => t.Rows.Count).ToArray();
        return RetryOnNetworkError(
        () => {
            // Undoes the previous attempt by removing appended tables from the end, then rows past
            // each original count. Example: a table that held 3 rows and gained 5 has index 3
            // removed five times, leaving 3. On the first attempt nothing is removed.
            while (ds.Tables.Count > startCount)
                ds.Tables.RemoveAt(ds.Tables.Count - 1);
            for (int t = 0; t < startCount; t++)
                while (ds.Tables[t].Rows.Count > startRows[t]) ds.Tables[t].Rows.RemoveAt(startRows[t]);
            DataTable dt = null;
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                foreach (var item in str_query.Select((value, i) => new { i, value }))
                {
                    errorIndex = item.i;
                    dt = new DataTable();
                    ds.Tables.Add(dt);
                    // A null or empty entry runs nothing and leaves its table empty, while later
                    // entries keep their indexes.
                    if (string.IsNullOrEmpty(item.value))
                    continue;
                    using (SqlCommand comm = new SqlCommand(item.value, conn))
                    using (SqlDataAdapter adap = new SqlDataAdapter(comm))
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

    public DataTableCollection k_insert_ExcuteQuery(string str_query, out string resultString, DataSet ds, List<byte[]> image_bytes)
    {
        return RetryOnNetworkError(
        () => {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlCommand comm = new SqlCommand(str_query, conn))
            {
                for (int i = 0; i < image_bytes.Count; i++)
                {
                    comm.Parameters.Add("@value" + (i + 1).ToString(), SqlDbType.VarBinary, int.MaxValue).Value = image_bytes[i];
                }
                conn.Open();
                using (SqlDataAdapter adapter = new SqlDataAdapter(comm))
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

    public DataTableCollection k_insert_MultiExcuteQuery(string[] str_query, out string resultString, DataSet ds, List<byte[]> image_bytes)
    {
        int errorIndex = 0;
        int startCount = ds.Tables.Count;
        int[] startRows = ds.Tables.Cast<DataTable>().Select(t => t.Rows.Count).ToArray();
        return RetryOnNetworkError(
            () => {
                while (ds.Tables.Count > startCount)
                    ds.Tables.RemoveAt(ds.Tables.Count - 1);
                for (int t = 0; t < startCount; t++)
                    while (ds.Tables[t].Rows.Count > startRows[t]) ds.Tables[t].Rows.RemoveAt(startRows[t]);
                System.Data.DataTable dt = null;
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    conn.Open();
                    foreach (var item in str_query.Select((value, i) => new { i, value }))
                    {
                        errorIndex = item.i;
                        dt = new System.Data.DataTable();
                        ds.Tables.Add(dt);
                        if (string.IsNullOrEmpty(item.value))
                            continue;
                        using (SqlCommand comm = new SqlCommand(item.value, conn))
                        {
                            // The HashSet keeps each matched name once, so a name that appears
                            // twice in one query is added as a single parameter.
                            var matches = System.Text.RegularExpressions.Regex.Matches(item.value, @"@value\d+")
                                .Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value);
                            var uniqueParams = new System.Collections.Generic.HashSet<string>(matches);
                            foreach (var param in uniqueParams)
                            {
                                int n;
                                // Substring(6) drops the six characters of "@value", leaving the
                                // digits; "@value2" gives n = 2 and binds image_bytes[2]. Digits
                                // too large for int fail TryParse, and an n at or past Count is
                                // skipped, so those names get no parameter.
                                if (int.TryParse(param.Substring(6), out n))
                                {
                                    if (n >= 0 && n < image_bytes.Count)
                                    {
                                        comm.Parameters.Add(param, SqlDbType.VarBinary, int.MaxValue).Value = image_bytes[n];
                                    }
                                }
                            }
                            using (SqlDataAdapter adap = new SqlDataAdapter(comm))
                            {
                                adap.Fill(ds.Tables[item.i]);
                            }
                        }
                    }
                    conn.Close();
                }
                return ds.Tables;
            },
            out resultString,
            ex => string.Format("실패 - [{0}] ", errorIndex) + ex.Message);
    }


    public DataTableCollection ExcuteProcedure(string[] str_query, out string resultString)
    {
        DataSet ds = new DataSet();
        ds.Tables.Add();

        try
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                using (SqlCommand comm = new SqlCommand(str_query[0], conn))
                {
                    comm.CommandType = CommandType.StoredProcedure;
                    comm.Parameters.Add("@EMPL_NO", SqlDbType.Int).Value = Convert.ToInt32(str_query[1]);
                    comm.Parameters.Add("@EMPL_PWD", SqlDbType.VarChar).Value = str_query[2].ToString();
                    conn.Open();

                    using (SqlDataAdapter adapter = new SqlDataAdapter(comm))
                    {
                        adapter.Fill(ds.Tables[0]);
                    }
                    conn.Close();
                }
            }

            resultString = "성공";
        }
        catch (Exception ex)
        {
            resultString = "실패 - " + ex.Message;
            ds.Tables.Add(new DataTable());
        }

        return ds.Tables;
    }
    #endregion
}
