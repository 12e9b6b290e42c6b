// Plays the program that uses TorteTia DataTran: a branch account and an HQ account of the stand-in
// facade (stubs/), a goods table and a task on each side, then a download and an upload.
using System;
using System.Collections;
using System.Data;
using System.IO;
using Ixtarix.Common;
using Ixtarix.DataTran;
using Ixtarix.RCP.NET;

// Any folder left from an earlier run is deleted so every run starts with empty account databases;
// the facade keeps each account as <account>.db in the folder that RCP_DATA names.
string folder = Path.Combine(Path.GetTempPath(), "tortetia-example");
if (Directory.Exists(folder))
    Directory.Delete(folder, true);
Directory.CreateDirectory(folder);
Environment.SetEnvironmentVariable("RCP_DATA", folder);

string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DB", "TorteTia.sql"));
string goods = "create table t_Goods (FCode int, FName text)";
// {0} becomes FType: 1 on HQ for the download and 2 on the branch for the upload. FSQL '0' makes
// it a data step, and FUpdateMode '1' overwrites rows by the key FCode.
string task = "insert into t_SubTask_Detail (FType,FID,FDetailID,FSQL,FSourceSelect,FSourceTable,FTargetSelect,FTargetTable,FUpdateMode,FTargetKey)"
    + " values ({0},1,1,'0','FCode,FName','t_Goods','FCode,FName','t_Goods','1','FCode')";
// HQ has codes 1 and 2, and the branch has 2 and 3. Code 2 is on both sides with different names,
// so the output shows whether mode 1 overwrote it.
Exec("hq", schema, goods, "insert into t_Goods values (1,'apple'),(2,'pear')", string.Format(task, 1));
Exec("branch", schema, goods, "insert into t_Goods values (2,'old pear'),(3,'plum')", string.Format(task, 2));

// the program's sign-in on the branch
PublicString.OperatorInfo.userCode = "admin";
PublicString.OperatorInfo.accountID = "branch";
PublicString.OperatorInfo.facadeURL = "http://branch";
PublicString.OperatorInfo.DBType = "SQLSERVER";
// The operator fields above are set first, and then the branch session id goes into PublicString
// for Client to use.
PublicString.UserGuid = Login("branch");

Client client = new Client();
client.ServerFacadeURL = "http://hq";
client.ServerAccountNo = "hq";
client.ServerUserCode = "admin";
// The facade's login checks only that userCode is non-empty, so the empty password is accepted.
client.ServerUserPass = "";
// Non-empty tipInfo is a notice; otherwise tranData true marks a transfer in progress and false
// marks its end.
client.OnExecSchedule += e => Console.WriteLine(e.tipInfo.Length > 0 ? "notice: " + e.tipInfo : e.tranData ? "transferring..." : "transfer done");

// The arguments are the mark 0, then FType and FID of the task row on HQ.
Console.WriteLine("download task (1, 1): " + client.GetDataFromServerAndUpdateLocal(0, 1, 1));
Print("branch");
Console.WriteLine("upload task (2, 1): " + client.GetDataFromLocalAndUpdateServer(0, 2, 1));
Print("hq");

string Login(string account)
{
    Hashtable hash = new Hashtable { { "userCode", "admin" }, { "pwd", "" }, { "dbNumber", account }, { "ClientType", "DotNetWinForm" }, { "IP", "" } };
    // DoPostBack returns null on any error, so a failed login shows up as an exception at the cast
    // or the indexer.
    return ((Hashtable)new NetAccesser("http://" + account, emLinkType.emHTTP).DoPostBack("login", "", "login", hash))["UserGuid"].ToString();
}

void Exec(string account, params string[] statements)
{
    // Blank statements are skipped, and a database error rolls back the whole list.
    new NetAccesser("http://" + account, emLinkType.emHTTP).DoPostBack("RCP", Login(account), "ExecSQLList", new ArrayList(statements));
}

void Print(string account)
{
    // Each call opens a fresh session; all columns of the returned table are typed object.
    DataTable rows = (DataTable)new NetAccesser("http://" + account, emLinkType.emHTTP).DoPostBack("RCP", Login(account), "GetDataTable", "select FCode, FName from t_Goods order by FCode");
    foreach (DataRow row in rows.Rows)
        Console.WriteLine("  " + account + " t_Goods: " + row["FCode"] + " " + row["FName"]);
}
