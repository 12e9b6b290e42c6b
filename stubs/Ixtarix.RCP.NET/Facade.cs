// Stand-in for the maker's facade servers, run in-process: service "login" opens and ends sessions,
// service "RCP" runs SQL on the session's account; the other services have files of their own.
// Each account (dbNumber) is one SQLite database, <dbNumber>.db in the folder named by RCP_DATA
// (the working folder when it is unset). The database plays SQL Server: only the two statements that
// Client builds and SQLite lacks (Select Top 0 ... into, and MERGE) are rewritten.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Ixtarix.RCP.NET
{
    internal static class Facade
    {
        private class Session
        {
            public string FacadeURL;
            public string AccountNo;
            public string DataFile;
        }

        private static readonly ConcurrentDictionary<string, Session> sessions = new ConcurrentDictionary<string, Session>();

        private static readonly Regex selectTopZeroInto = new Regex(
            @"^\s*Select\s+Top\s+0\s+(?<columns>.*?)\s+into\s+(?<table>\S+)\s+From\s+(?<source>.*)$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex merge = new Regex(
            @"^\s*MERGE\s+INTO\s+(?<target>\S+)\s+USING\s+(?<source>\S+)\s+ON\s+\((?<on>.*?)\)\s+WHEN\s+MATCHED\s+THEN\s+UPDATE\s+SET\s+(?<set>.*?)(\s+Where\s+(?<where>.*?))?"
            + @"\s+WHEN\s+NOT\s+MATCHED\s+THEN\s+INSERT\s*\((?<columns>.*?)\)\s*VALUES\s*\((?<values>.*?)\)\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        internal static object Call(string facadeURL, string service, string userGuid, string method, object param)
        {
            if (service == "login" && method == "login")
                return Login(facadeURL, (Hashtable)param);
            Session session;
            if (!sessions.TryGetValue(userGuid ?? "", out session))
                throw new InvalidOperationException("未登录或会话已结束: " + userGuid);
            if (service == "login" && method == "unlogin")
            {
                sessions.TryRemove(userGuid, out session);
                return "";
            }
            if (service == "NewServerTran")
                return NewServerTran.Call(session.FacadeURL, session.AccountNo, method, (Hashtable)param);

            using (SqliteConnection con = new SqliteConnection("Data Source=" + session.DataFile))
            {
                con.Open();
                if (service == "ServerTran")
                    return ServerTran.Call(con, method, (Hashtable)param);
                switch (service + "." + method)
                {
                    case "RCP.GetDataSet":
                        DataSet ds = new DataSet();
                        ds.Tables.Add(Query(con, (string)param));
                        return ds;
                    case "RCP.GetDataTable":
                        return Query(con, (string)param);
                    case "RCP.ExecSQL":
                        return InTransaction(con, tran => Run(tran, (string)param));
                    case "RCP.ExecSQLList":
                        return InTransaction(con, tran =>
                        {
                            foreach (string sql in (ArrayList)param)
                                if (sql.Trim().Length > 0)
                                    Run(tran, sql);
                        });
                    case "RCP.BatchInsertData":
                        DataTable table = (DataTable)((Hashtable)param)["tempTable"];
                        string columns = "", values = "";
                        for (int i = 0; i < table.Columns.Count; i++)
                        {
                            columns += (i == 0 ? "" : ",") + table.Columns[i].ColumnName;
                            values += (i == 0 ? "" : ",") + "@p" + i;
                        }
                        string insert = "insert into " + ((Hashtable)param)["tableName"] + " (" + columns + ") values (" + values + ")";
                        return InTransaction(con, tran =>
                        {
                            foreach (DataRow row in table.Rows)
                                Run(tran, insert, row.ItemArray);
                        });
                }
            }
            throw new NotSupportedException(service + "." + method);
        }

        private static Hashtable Login(string facadeURL, Hashtable param)
        {
            Hashtable result = new Hashtable();
            if (string.IsNullOrEmpty(param["userCode"] as string))
                return result;
            string accountNo = (string)param["dbNumber"];
            Session session = new Session();
            session.FacadeURL = facadeURL;
            session.AccountNo = accountNo;
            session.DataFile = Path.Combine(Environment.GetEnvironmentVariable("RCP_DATA") ?? "", accountNo + ".db");
            string userGuid = Guid.NewGuid().ToString();
            sessions[userGuid] = session;
            result["UserGuid"] = userGuid;
            return result;
        }

        internal static DataTable Query(SqliteConnection con, string sql)
        {
            DataTable table = new DataTable();
            using (SqliteCommand cmd = new SqliteCommand(sql, con))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                    table.Columns.Add(reader.GetName(i), typeof(object));
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
            }
            return table;
        }

        /// <summary>
        /// 在一个事务中执行；成功返回""，数据库出错返回错误信息并回滚
        /// </summary>
        internal static string InTransaction(SqliteConnection con, Action<SqliteTransaction> work)
        {
            using (SqliteTransaction tran = con.BeginTransaction())
            {
                try
                {
                    work(tran);
                    tran.Commit();
                    return "";
                }
                catch (SqliteException ex)
                {
                    return ex.Message;
                }
            }
        }

        /// <summary>
        /// 执行一条SQL语句，参数依次为@p0,@p1...
        /// </summary>
        internal static void Run(SqliteTransaction tran, string sql, params object[] values)
        {
            using (SqliteCommand cmd = new SqliteCommand(ToSqlite(sql), tran.Connection, tran))
            {
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
        }

        private static string ToSqlite(string sql)
        {
            Match m = selectTopZeroInto.Match(sql);
            if (m.Success)
                return "CREATE TABLE " + m.Groups["table"].Value + " AS SELECT " + m.Groups["columns"].Value
                    + " FROM " + m.Groups["source"].Value + " LIMIT 0";
            m = merge.Match(sql);
            if (!m.Success)
                return sql;
            string target = m.Groups["target"].Value, source = m.Groups["source"].Value, on = m.Groups["on"].Value;
            string set = Regex.Replace(m.Groups["set"].Value, @"(^|,)\s*" + Regex.Escape(target) + @"\.", "$1");
            string where = m.Groups["where"].Success ? " AND (" + m.Groups["where"].Value + ")" : "";
            return "UPDATE " + target + " SET " + set + " FROM " + source + " WHERE " + on + where + ";"
                + " INSERT INTO " + target + " (" + m.Groups["columns"].Value + ") SELECT " + m.Groups["values"].Value
                + " FROM " + source + " WHERE NOT EXISTS (SELECT 1 FROM " + target + " WHERE " + on + ")";
        }
    }
}
