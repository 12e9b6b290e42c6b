using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using Ixtarix.Common;
using Ixtarix.DataTran;
using Ixtarix.RCP.NET;
using Xunit;

// PublicString and RCP_DATA are the process's own: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorteTia.Tests
{
    /// <summary>
    /// Accounts of the stand-in facade, each a new database with the schema and a goods table,
    /// and the sign-in that the program does before it uses Client.
    /// </summary>
    internal static class Accounts
    {
        public const string Goods = "select FCode, FName from t_Goods order by FCode";

        /// <summary>
        /// Each test run gets one new folder, set before any account is made, because every sign-in
        /// reads RCP_DATA.
        /// </summary>
        static Accounts()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tortetia-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("RCP_DATA", folder);
        }

        public static string New(params string[] statements)
        {
            // A new name per call, so every account starts as an empty database.
            string account = "a" + Guid.NewGuid().ToString("N");
            ArrayList list = new ArrayList();
            // The schema and goods table come first, because the caller's statements may insert
            // into them. The empty result asserted below means every statement ran.
            list.Add(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DB", "TorteTia.sql")));
            list.Add("create table t_Goods (FCode int, FName text)");
            list.AddRange(statements);
            Assert.Equal("", Post(account, "ExecSQLList", list));
            return account;
        }

        /// <summary>
        /// The rows that sql selects on the account, each as its values joined by blanks.
        /// </summary>
        public static string[] Rows(string account, string sql)
        {
            DataTable table = (DataTable)Post(account, "GetDataTable", sql);
            return table.Rows.Cast<DataRow>().Select(row => string.Join(" ", row.ItemArray)).ToArray();
        }

        private static object Post(string account, string method, object param)
        {
            NetAccesser accesser = new NetAccesser("http://" + account, emLinkType.emHTTP);
            // Signs in and out around the one call, so no session is left behind.
            string userGuid = Login(accesser, account);
            object result = accesser.DoPostBack("RCP", userGuid, method, param);
            accesser.DoPostBack("login", userGuid, "unlogin", "");
            return result;
        }

        private static string Login(NetAccesser accesser, string account)
        {
            Hashtable hash = new Hashtable { { "userCode", "admin" }, { "pwd", "" }, { "dbNumber", account }, { "ClientType", "DotNetWinForm" }, { "IP", "" } };
            // There is no session yet, hence the empty userGuid.
            return ((Hashtable)accesser.DoPostBack("login", "", "login", hash))["UserGuid"].ToString();
        }

        /// <summary>
        /// PublicString set for the branch and signed in, as the program does at its start.
        /// </summary>
        public static void SignIn(string branch)
        {
            PublicString.OperatorInfo.userCode = "admin";
            PublicString.OperatorInfo.userPass = "";
            PublicString.OperatorInfo.accountID = branch;
            // The URL is the same for every branch; the account alone tells them apart.
            PublicString.OperatorInfo.facadeURL = "http://branch";
            PublicString.OperatorInfo.linkType = emLinkType.emHTTP;
            PublicString.OperatorInfo.DBType = "SQLSERVER";
            // The branch's own session, used by Common.WriteLog and by the branch side of Client.
            PublicString.UserGuid = Login(new NetAccesser(PublicString.OperatorInfo.facadeURL, emLinkType.emHTTP), branch);
        }

        /// <summary>
        /// A Client of the signed-in branch for the HQ account hq.
        /// </summary>
        public static Client NewClient(string branch, string hq)
        {
            SignIn(branch);
            Client client = new Client();
            client.ServerFacadeURL = "http://hq";
            client.ServerAccountNo = hq;
            client.ServerUserCode = "admin";
            client.ServerUserPass = "";
            // SubCode replaces [机构编号] in task text, which is why TransferTests expects a row "7
            // S01".
            client.SubCode = "S01";
            return client;
        }

        /// <summary>
        /// A data step of task (1, 1), t_Goods to t_Goods by key FCode.
        /// </summary>
        public static string DataStep(int detailID, string updateMode, string sourceWhere, string targetWhere = "", string targetSelect = "FCode,FName")
        {
            // FSQL '0' marks a data step. The arguments are put into the SQL unescaped, so they
            // must not contain a single quote.
            return "insert into t_SubTask_Detail (FType,FID,FDetailID,FSQL,FSourceSelect,FSourceTable,FSourceWhere,FTargetSelect,FTargetTable,FTargetWhere,FUpdateMode,FTargetKey,FCustom5)"
                + " values (1,1," + detailID + ",'0','FCode,FName','t_Goods','" + sourceWhere + "','" + targetSelect + "','t_Goods','" + targetWhere + "','" + updateMode + "','FCode','0')";
        }

        /// <summary>
        /// A SQL step of task (1, 1); custom5 "1" runs it on the source side.
        /// </summary>
        public static string SqlStep(int detailID, string sql, string custom5)
        {
            // Quotes in sql are doubled, so the step may carry literals. FCustom5 '0' leaves it to
            // the target side.
            return "insert into t_SubTask_Detail (FType,FID,FDetailID,FSQL,FCustom5) values (1,1," + detailID + ",'" + sql.Replace("'", "''") + "','" + custom5 + "')";
        }
    }
}
