// Stand-in for HQ's facade service "ServerTran", which can't be had here: the three methods that Client
// calls, on the account database of the calling session (see Facade.cs).
using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Ixtarix.RCP.NET
{
    internal static class ServerTran
    {
        internal static object Call(SqliteConnection con, string method, Hashtable param)
        {
            switch (method)
            {
                case "GetDataFromServerByTask":
                    return TaskSteps(con, param);
                case "GetDataFromServerByStep":
                    return StepPage(con, param);
                case "AcceptDataAndUpdate":
                    return AcceptDataAndUpdate(con, param);
            }
            throw new NotSupportedException("ServerTran." + method);
        }

        /// <summary>
        /// 任务的各步骤，按FDetailID排序；文本中的业务占位符按上传时的非ORACLE方式替换
        /// </summary>
        private static DataTable TaskSteps(SqliteConnection con, Hashtable param)
        {
            string tableName = (string)param["tableName"];
            DataTable steps = Facade.Query(con, "select * from " + tableName + " where FType = " + param["FType"]
                + " and FID = " + param["FID"] + " Order by FDetailID");
            steps.TableName = tableName;
            DateTime now = DateTime.Now;
            foreach (DataRow row in steps.Rows)
                foreach (DataColumn column in steps.Columns)
                    if (row[column] is string text)
                        row[column] = text.Replace("[日期]", " (Cast ('" + now.Year + "-" + now.Month + "-" + now.Day + "' As DateTime)) ")
                            .Replace("[时间]", " (Cast ('" + now.Hour + ":" + now.Minute + ":" + now.Second + "' As DateTime)) ")
                            .Replace("[机构编号]", "'" + param["subCode"] + "'")
                            .Replace("[机构内码]", "'" + param["subGuid"] + "'")
                            .Replace("[系统内供应商编号]", "'" + param["subSupplierCode"] + "'")
                            .Replace("[系统内客户编号]", "'" + param["subCustomerCode"] + "'");
            return steps;
        }

        /// <summary>
        /// 每个数据步骤的源数据第PageIndex页(每页PageSize行)，表名Table+FDetailID，同在一个DataSet中，返回第一个
        /// </summary>
        private static DataTable StepPage(SqliteConnection con, Hashtable param)
        {
            int pageSize = (int)param["PageSize"], pageIndex = (int)param["PageIndex"];
            DataSet ds = new DataSet();
            foreach (DataRow row in TaskSteps(con, param).Rows)
            {
                if (row["FSQL"].ToString() != "0")
                    continue;
                string sql = "select " + row["FSourceSelect"] + " from " + row["FSourceTable"];
                if (row["FSourceWhere"].ToString().Trim().Length > 0)
                    sql += " where " + row["FSourceWhere"];
                DataTable page = Facade.Query(con, sql + " limit " + pageSize + " offset " + pageSize * pageIndex);
                page.TableName = "Table" + row["FDetailID"];
                ds.Tables.Add(page);
            }
            return ds.Tables.Count > 0 ? ds.Tables[0] : ds.Tables.Add();
        }

        /// <summary>
        /// 把上传的各步骤数据写入目的表(按FTargetSelect的位置对应列)：0 插入关键字不存在的行，1 按关键字覆盖，
        /// 2 先删除FTargetWhere选中的行再同0；FCustom5不为1的SQL步骤在总部执行。全部成功返回true
        /// </summary>
        private static bool AcceptDataAndUpdate(SqliteConnection con, Hashtable param)
        {
            DataSet ds = (DataSet)param["ds"];
            return Facade.InTransaction(con, tran =>
            {
                foreach (DataRow step in ds.Tables[(string)param["tableName"]].Rows)
                {
                    if (step["FSQL"].ToString() != "0")
                    {
                        if (step["FCustom5"].ToString() != "1")
                            foreach (string sql in Regex.Split(step["FSQL"].ToString(), "\\{;\\}", RegexOptions.IgnoreCase))
                                if (sql.Trim().Length > 0)
                                    Facade.Run(tran, sql);
                        continue;
                    }
                    string table = step["FTargetTable"].ToString();
                    string[] columns = step["FTargetSelect"].ToString().Split(',');
                    string[] values = new string[columns.Length], assignments = new string[columns.Length];
                    for (int i = 0; i < columns.Length; i++)
                    {
                        columns[i] = columns[i].Trim();
                        values[i] = "@p" + i;
                        assignments[i] = columns[i] + " = @p" + i;
                    }
                    string key = string.Join(" and ", Array.ConvertAll(step["FTargetKey"].ToString().Split(','),
                        k => k.Trim() + " = @p" + Array.IndexOf(columns, k.Trim())));
                    string update = "update " + table + " set " + string.Join(",", assignments) + " where " + key;
                    string insert = "insert into " + table + " (" + string.Join(",", columns) + ") select " + string.Join(",", values)
                        + " where not exists (select 1 from " + table + " where " + key + ")";
                    if (step["FUpdateMode"].ToString() == "2")
                        Facade.Run(tran, "delete from " + table + " where " + step["FTargetWhere"]);
                    foreach (DataRow row in ds.Tables["Table" + step["FDetailID"]].Rows)
                    {
                        if (step["FUpdateMode"].ToString() == "1")
                            Facade.Run(tran, update, row.ItemArray);
                        Facade.Run(tran, insert, row.ItemArray);
                    }
                }
            }) == "";
        }
    }
}
