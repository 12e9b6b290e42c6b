/*
 * Moves business data between the local database and a remote server through RCP facade accessors.
 * The steps come from t_SubTask_Detail or t_Task_Detail rows for a given FType and FID. On upload,
 * each step's select runs locally with its date, time and organization tokens filled in, and the
 * step rows plus one result table per step are posted to the server in a single DataSet. On
 * download, the server returns the step rows and data in pages, and updateLocal replays each step
 * locally: it bulk-loads a temporary table, then inserts, merges or deletes-then-inserts into the
 * target table. Every public entry point opens a local session with LocalLogin before its try
 * block, releases it with LocalUnlogin in finally, and reports progress and errors through
 * OnExecSchedule.
 */
using System;
using System.Collections.Generic;
using Ixtarix.Common;
using System.Collections;
using System.Data;
using Ixtarix.RCP.NET;
using Ixtarix;
using System.Text.RegularExpressions;
using System.Text;

namespace Ixtarix.DataTran
{
    /// <summary>
    /// Holds the connection settings for both ends and the organization and partner codes
    /// substituted into step SQL. The shared hashTable, objAccesser and objServerAccesser fields
    /// are overwritten by each call, so concurrent calls on one instance would interfere with each
    /// other.
    /// </summary>
    public class Client
    {
        #region 事件声明

        /// <summary>
        /// Progress callback signature. Each raise passes a fresh ExecScheduleEventArgs with either
        /// tranData set (true when a transfer starts, false when it ends) or tipInfo set to an
        /// error or warning text.
        /// </summary>
        public delegate void ExecScheduleHandler(ExecScheduleEventArgs e);
        /// <summary>
        /// Backing multicast delegate for OnExecSchedule. Every raise site tests it for null first,
        /// so a Client with no subscribers runs the same way, only silently.
        /// </summary>
        private ExecScheduleHandler m_execSchedule;

        #endregion


        /// <summary>
        /// Parameter bag reused for the server posts and for the bulk insert in CreateTempTable.
        /// Each user clears it before filling it, so keys from an earlier call never leak into the
        /// next request.
        /// </summary>
        private System.Collections.Hashtable hashTable = new System.Collections.Hashtable();

        //表示使用RCP访问器，RCPLib是NET，CCME，C程序库，用来编写RCP的核心层及应用层
        private Ixtarix.RCP.NET.NetAccesser objAccesser = null;
        /// <summary>
        /// Accessor for the remote server, built afresh from ServerFacadeURL inside each upload or
        /// download. objAccesser above is the local one and is rebuilt by every LocalLogin call.
        /// </summary>
        private Ixtarix.RCP.NET.NetAccesser objServerAccesser = null;

        #region 属性调用

        /// <summary>
        /// Server-side database kind. When it equals ORACLE (ignoring case), date and time tokens
        /// in target-side fields become to_date calls; otherwise they become Cast(... As DateTime).
        /// It is only initialized to an empty string here, so the Cast form is the one produced.
        /// </summary>
        private String serverDataType = "";//获得对方的数据类型，则任务发起方将指令传递给对方
        /// <summary>
        /// Server connection settings. They are copied onto objServerAccesser before its login, and
        /// DownloadDataToLocal and UpDataToServer forward them in hashPara.
        /// </summary>
        private String serverFacadeURL = "";
        private String serverAccountNo;
        private String serverUserCode;
        private String serverUserPass;
        /// <summary>
        /// Session guid used for every local post. LocalLogin fills it from the global user guid or
        /// from a fresh login, and LocalUnlogin clears it only when it came from a fresh login.
        /// </summary>
        private String clientUserID = "";
        /// <summary>
        /// When ClientAccountNo or ClientFacadeURL is empty at LocalLogin, both are replaced by the
        /// operator's global account and facade URL, and the global user guid is adopted as the
        /// session.
        /// </summary>
        private String clientFacadeURL = "";
        private String clientAccountNo = "";
        /// <summary>
        /// Each of these four values is wrapped in single quotes and substituted for its matching
        /// bracketed token in step SQL. They are also sent to the server as request parameters when
        /// downloading.
        /// </summary>
        private String subCode = "";
        private String subGuid = "";
        private String supplierCode = "";
        private String customerCode = "";
        public String ServerFacadeURL
        {
            get { return serverFacadeURL; }
            set { serverFacadeURL = value; }
        }
        public String ServerAccountNo
        {
            get { return serverAccountNo; }
            set { serverAccountNo = value; }
        }
        public String ServerUserCode
        {
            get { return serverUserCode; }
            set { serverUserCode = value; }
        }
        public String ServerUserPass
        {
            get { return serverUserPass; }
            set { serverUserPass = value; }
        }
        public String ClientFacadeURL
        {
            get { return clientFacadeURL; }
            set { clientFacadeURL = value; }
        }
        public String ClientAccountNo
        {
            get { return clientAccountNo; }
            set { clientAccountNo = value; }
        }
        public String SubCode
        {
            get { return subCode; }
            set { subCode = value; }
        }
        public String SubGuid
        {
            get { return subGuid; }
            set { subGuid = value; }
        }
        public String SupplierCode
        {
            get { return supplierCode; }
            set { supplierCode = value; }
        }
        public String CustomerCode
        {
            get { return customerCode; }
            set { customerCode = value; }
        }
        #endregion

        #region  事件

        /// <summary>
        /// 异步执行消息通知事件
        /// </summary>
        public event ExecScheduleHandler OnExecSchedule
        {
            // Subscribers are combined into m_execSchedule with delegate addition. Removing a
            // handler that was never added leaves the delegate unchanged.
            add { m_execSchedule += value; }
            remove { m_execSchedule -= value; }
        }
        #endregion

        #region 对内数据提交前的处理
        /// <summary>
        /// 对内数据提交前的处理
        /// </summary>
        /// <param name="mark"></param>
        /// <param name="FType"></param>
        /// <param name="FID"></param>
        //对于DataSet数据集来讲普通的数据类型可以直接发送，但是主键约束，奇异类型无法执行
        //所以需要对服务器进处理，接收DataSet
        public bool GetDataFromLocalAndUpdateServer(int mark, Int32 FType, Int32 FID)
        {
            //查看任务单之后，刚刚创建好执行实例，此处跳到执行SQL语句以及上传数据
            if (!LocalLogin()) return false;
            // Uploads one task. It reads the step rows, resolves tokens, runs each step's source
            // query on the local database, then posts everything to the server's
            // AcceptDataAndUpdate. The result is the server's reply converted to bool, and any
            // exception is logged and yields false.
            String strID = ""; //日志 
            try
            {
                #region 

                #region  业务时间替换
                // Start marker with the task type and number. The matching success and failure
                // lines below use the same layout, so one task can be traced through the log.
                strID = "[" + DateTime.Now.ToLongTimeString() + "]:上传任务类型" + FType.ToString() + " :  任务号:" + FID.ToString() + "开始...";
                Common.WriteLog(0, strID);



                #endregion
                String tableName = "";
                DataSet dsDetail = new DataSet();
                // mark 0 reads subtask steps and mark 1 reads task steps. Any other value leaves
                // tableName empty, so the query below names no table.
                if (mark == 0) //区分是Task下推的还是细节下推的
                    tableName = "t_SubTask_Detail";
                else if (mark == 1)
                    tableName = "t_Task_Detail";

                #region  根据任务单代号和子任务单代号查找数据

                //sql语句
                String sql = "select FType,FID,FDetailID,FSQL,FSourceSelect,FSourceTable,FSourceWhere,FTargetSelect,FTargetTable,FTargetWhere,FUpdateMode,FSourceKey,FTargetKey,FCustom1,FCustom2,FCustom3,FCustom4,FCustom5 from  " + tableName + "  where FType = " + FType
                     + " and FID = " + FID + " Order by FDetailID";
                // Step rows come back ordered by FDetailID. That order fixes both the order in
                // which steps run here and the order of the per-step tables added to dsDetail.
                DataSet dsTemp = objAccesser.DoPostBack("RCP", clientUserID, "GetDataSet", sql) as System.Data.DataSet;
                // The returned table is renamed and copied into dsDetail because a DataTable can
                // belong to only one DataSet. The copy is the one whose rows are edited and sent.
                dsTemp.Tables[0].TableName = tableName;
                DataTable dtTemp = dsTemp.Tables[tableName].Copy();
                dsDetail.Tables.Add(dtTemp);
                dsDetail.Tables[0].TableName = tableName;
                #endregion

                //遍历子任务书里面的每一步转换
                foreach (DataRow row in dsDetail.Tables[tableName].Rows)
                {
                    // FSQL equal to 0 marks a column-mapping step. Any other value is script text
                    // handled in the else branch.
                    if (row["FSQL"].ToString() == "0") //遍历所有非SQL语句
                    {

                        #region  业务时间替换
                        // FSourceSelect is formatted for the local database type because it runs
                        // here. With a date value d, Oracle gets to_date('d','yyyy-MM-dd') and the
                        // other engines get Cast ('d' As DateTime); time uses hh24:mi:ss or the
                        // same Cast.
                        if (Ixtarix.Common.PublicString.OperatorInfo.DBType.ToUpper() == "ORACLE")
                        {
                            row["FSourceSelect"] = row["FSourceSelect"].ToString().Replace("[日期]", " ( to_date('" + Common.GetNowDate() + "','yyyy-MM-dd') ) ");
                            row["FSourceSelect"] = row["FSourceSelect"].ToString().Replace("[时间]", " ( to_date ('" + Common.GetNowTime() + "','hh24:mi:ss')) ");
                        }
                        else
                        {
                            row["FSourceSelect"] = row["FSourceSelect"].ToString().Replace("[日期]", " (Cast ('" + Common.GetNowDate() + "' As DateTime)) ");
                            row["FSourceSelect"] = row["FSourceSelect"].ToString().Replace("[时间]", " (Cast ('" + Common.GetNowTime() + "' As DateTime)) ");
                        }
                        // Organization and partner tokens become quoted literals. For example,
                        // with SubCode A01 the organization-code token becomes 'A01', quotes
                        // included.
                        row["FSourceSelect"] = row["FSourceSelect"].ToString().Replace("[机构编号]", "'" + subCode + "'");
                        row["FSourceSelect"] = row["FSourceSelect"].ToString().Replace("[机构内码]", "'" + subGuid + "'");
                        row["FSourceSelect"] = row["FSourceSelect"].ToString().Replace("[系统内供应商编号]", "'" + supplierCode + "'");
                        row["FSourceSelect"] = row["FSourceSelect"].ToString().Replace("[系统内客户编号]", "'" + customerCode + "'");


                        // FSQL is 0 on this branch, so these replacements leave it as 0 and the
                        // row still reads as a mapping step when it reaches the server.
                        if (Ixtarix.Common.PublicString.OperatorInfo.DBType.ToUpper() == "ORACLE")
                        {
                            row["FSQL"] = row["FSQL"].ToString().Replace("[日期]", " (to_date ('" + Common.GetNowDate() + "' ,'yyyy-MM-dd')) ");
                            row["FSQL"] = row["FSQL"].ToString().Replace("[时间]", " (to_date ('" + Common.GetNowTime() + "' ,'hh24:mi:ss')) ");
                        }
                        else
                        {
                            row["FSQL"] = row["FSQL"].ToString().Replace("[日期]", " (Cast ('" + Common.GetNowDate() + "' As DateTime)) ");
                            row["FSQL"] = row["FSQL"].ToString().Replace("[时间]", " (Cast ('" + Common.GetNowTime() + "' As DateTime)) ");
                        }
                        row["FSQL"] = row["FSQL"].ToString().Replace("[机构编号]", "'" + subCode + "'");
                        row["FSQL"] = row["FSQL"].ToString().Replace("[机构内码]", "'" + subGuid + "'");
                        row["FSQL"] = row["FSQL"].ToString().Replace("[系统内供应商编号]", "'" + supplierCode + "'");
                        row["FSQL"] = row["FSQL"].ToString().Replace("[系统内客户编号]", "'" + customerCode + "'");

                        // FTargetSelect, and also FSourceTable and FTargetTable below, take their
                        // date and time form from serverDataType rather than the local database
                        // type.
                        if (serverDataType.ToUpper() == "ORACLE")
                        {
                            row["FTargetSelect"] = row["FTargetSelect"].ToString().Replace("[日期]", " (to_date ('" + Common.GetNowDate() + "' ,'yyyy-MM-dd')) ");
                            row["FTargetSelect"] = row["FTargetSelect"].ToString().Replace("[时间]", " (to_date ('" + Common.GetNowTime() + "' ,'hh24:mi:ss')) ");
                        }
                        else
                        {
                            row["FTargetSelect"] = row["FTargetSelect"].ToString().Replace("[日期]", " (Cast ('" + Common.GetNowDate() + "' As DateTime)) ");
                            row["FTargetSelect"] = row["FTargetSelect"].ToString().Replace("[时间]", " (Cast ('" + Common.GetNowTime() + "' As DateTime)) ");
                        }
                        row["FTargetSelect"] = row["FTargetSelect"].ToString().Replace("[机构编号]", "'" + subCode + "'");
                        row["FTargetSelect"] = row["FTargetSelect"].ToString().Replace("[机构内码]", "'" + subGuid + "'");
                        row["FTargetSelect"] = row["FTargetSelect"].ToString().Replace("[系统内供应商编号]", "'" + supplierCode + "'");
                        row["FTargetSelect"] = row["FTargetSelect"].ToString().Replace("[系统内客户编号]", "'" + customerCode + "'");


                        if (serverDataType.ToUpper() == "ORACLE")
                        {
                            row["FSourceTable"] = row["FSourceTable"].ToString().Replace("[日期]", " (to_date ('" + Common.GetNowDate() + "' ,'yyyy-MM-dd')) ");
                            row["FSourceTable"] = row["FSourceTable"].ToString().Replace("[时间]", " (to_date ('" + Common.GetNowTime() + "' ,'hh24:mi:ss')) ");
                        }
                        else
                        {
                            row["FSourceTable"] = row["FSourceTable"].ToString().Replace("[日期]", " (Cast ('" + Common.GetNowDate() + "' As DateTime)) ");
                            row["FSourceTable"] = row["FSourceTable"].ToString().Replace("[时间]", " (Cast ('" + Common.GetNowTime() + "' As DateTime)) ");
                        }
                        row["FSourceTable"] = row["FSourceTable"].ToString().Replace("[机构编号]", "'" + subCode + "'");
                        row["FSourceTable"] = row["FSourceTable"].ToString().Replace("[机构内码]", "'" + subGuid + "'");
                        row["FSourceTable"] = row["FSourceTable"].ToString().Replace("[系统内供应商编号]", "'" + supplierCode + "'");
                        row["FSourceTable"] = row["FSourceTable"].ToString().Replace("[系统内客户编号]", "'" + customerCode + "'");

                        if (serverDataType.ToUpper() == "ORACLE")
                        {
                            row["FTargetTable"] = row["FTargetTable"].ToString().Replace("[日期]", " (to_date ('" + Common.GetNowDate() + "' ,'yyyy-MM-dd')) ");
                            row["FTargetTable"] = row["FTargetTable"].ToString().Replace("[时间]", " (to_date ('" + Common.GetNowTime() + "' ,'hh24:mi:ss')) ");
                        }
                        else
                        {
                            row["FTargetTable"] = row["FTargetTable"].ToString().Replace("[日期]", " (Cast ('" + Common.GetNowDate() + "' As DateTime)) ");
                            row["FTargetTable"] = row["FTargetTable"].ToString().Replace("[时间]", " (Cast ('" + Common.GetNowTime() + "' As DateTime)) ");
                        }
                        row["FTargetTable"] = row["FTargetTable"].ToString().Replace("[机构编号]", "'" + subCode + "'");
                        row["FTargetTable"] = row["FTargetTable"].ToString().Replace("[机构内码]", "'" + subGuid + "'");
                        row["FTargetTable"] = row["FTargetTable"].ToString().Replace("[系统内供应商编号]", "'" + supplierCode + "'");
                        row["FTargetTable"] = row["FTargetTable"].ToString().Replace("[系统内客户编号]", "'" + customerCode + "'");
                        #endregion

                        // Builds the local source query as select FSourceSelect from FSourceTable,
                        // adding a where clause only when FSourceWhere is non-blank. For example,
                        // fields a,b, table T and condition x=1 give select a,b from T where x=1.
                        sql = "select " + row["FSourceSelect"].ToString() + " from " + row["FSourceTable"].ToString();
                        // FSourceWhere is rewritten in the row as well, so the row sent to the
                        // server carries the same resolved condition that was queried here.
                        if (row["FSourceWhere"] != DBNull.Value && row["FSourceWhere"].ToString().Trim().Length > 0)
                        {
                            if (Ixtarix.Common.PublicString.OperatorInfo.DBType.ToUpper() == "ORACLE")
                            {
                                row["FSourceWhere"] = row["FSourceWhere"].ToString().Replace("[日期]", " (to_date ('" + Common.GetNowDate() + "' ,'yyyy-MM-dd')) ");
                                row["FSourceWhere"] = row["FSourceWhere"].ToString().Replace("[时间]", " (to_date ('" + Common.GetNowTime() + "' ,'hh24:mi:ss')) ");
                            }
                            else
                            {
                                row["FSourceWhere"] = row["FSourceWhere"].ToString().Replace("[日期]", " (Cast ('" + Common.GetNowDate() + "' As DateTime)) ");
                                row["FSourceWhere"] = row["FSourceWhere"].ToString().Replace("[时间]", " (Cast ('" + Common.GetNowTime() + "' As DateTime)) ");
                            }
                            row["FSourceWhere"] = row["FSourceWhere"].ToString().Replace("[机构编号]", "'" + subCode + "'");
                            row["FSourceWhere"] = row["FSourceWhere"].ToString().Replace("[机构内码]", "'" + subGuid + "'");
                            row["FSourceWhere"] = row["FSourceWhere"].ToString().Replace("[系统内供应商编号]", "'" + supplierCode + "'");
                            row["FSourceWhere"] = row["FSourceWhere"].ToString().Replace("[系统内客户编号]", "'" + customerCode + "'");
                            sql += " where " + row["FSourceWhere"].ToString();
                        }
                        // FTargetWhere is not part of the local query. It is only resolved for
                        // serverDataType and stored in the row that is posted to the server.
                        if (row["FTargetWhere"] != DBNull.Value && row["FTargetWhere"].ToString().Trim().Length > 0)
                        {
                            if (serverDataType.ToUpper() == "ORACLE")
                            {
                                row["FTargetWhere"] = row["FTargetWhere"].ToString().Replace("[日期]", " (to_date ('" + Common.GetNowDate() + "' ,'yyyy-MM-dd')) ");
                                row["FTargetWhere"] = row["FTargetWhere"].ToString().Replace("[时间]", " (to_date ('" + Common.GetNowTime() + "' ,'hh24:mi:ss')) ");
                            }
                            else
                            {
                                row["FTargetWhere"] = row["FTargetWhere"].ToString().Replace("[日期]", " (Cast ('" + Common.GetNowDate() + "' As DateTime)) ");
                                row["FTargetWhere"] = row["FTargetWhere"].ToString().Replace("[时间]", " (Cast ('" + Common.GetNowTime() + "' As DateTime)) ");
                            }
                            row["FTargetWhere"] = row["FTargetWhere"].ToString().Replace("[机构编号]", "'" + subCode + "'");
                            row["FTargetWhere"] = row["FTargetWhere"].ToString().Replace("[机构内码]", "'" + subGuid + "'");
                            row["FTargetWhere"] = row["FTargetWhere"].ToString().Replace("[系统内供应商编号]", "'" + supplierCode + "'");
                            row["FTargetWhere"] = row["FTargetWhere"].ToString().Replace("[系统内客户编号]", "'" + customerCode + "'");
                        }

                        // Ends the pending edit so the resolved values are in place in the row
                        // before the table is posted.
                        row.EndEdit();
                    }
                    else //存在SQL语句
                    {
                        // Works on a copy of the script text. The resolved text is written back to
                        // FSQL only after any local run has succeeded.
                        string strSQL = row["FSQL"].ToString();
                        #region  业务时间替换
                        // Tokens are resolved for the local database type when FCustom5 is 1,
                        // because only those scripts run here. Otherwise they are resolved for
                        // serverDataType.
                        if ((row["FCustom5"].ToString() == "1" ? Ixtarix.Common.PublicString.OperatorInfo.DBType : serverDataType).ToUpper() == "ORACLE")
                        {
                            strSQL = strSQL.Replace("[日期]", " (to_date ('" + Common.GetNowDate() + "' ,'yyyy-MM-dd')) ");
                            strSQL = strSQL.Replace("[时间]", " (to_date ('" + Common.GetNowTime() + "' ,'hh24:mi:ss')) ");
                        }
                        else
                        {
                            strSQL = strSQL.Replace("[日期]", " (Cast ('" + Common.GetNowDate() + "' As DateTime)) ");
                            strSQL = strSQL.Replace("[时间]", " (Cast ('" + Common.GetNowTime() + "' As DateTime)) ");
                        }
                        strSQL = strSQL.Replace("[机构编号]", "'" + subCode + "'");
                        strSQL = strSQL.Replace("[机构内码]", "'" + subGuid + "'");
                        strSQL = strSQL.Replace("[系统内供应商编号]", "'" + supplierCode + "'");
                        strSQL = strSQL.Replace("[系统内客户编号]", "'" + customerCode + "'");
                        #endregion
                        if (row["FCustom5"].ToString() == "1")
                        {
                            // Splits the script on the literal separator {;} into separate
                            // statements. For example, A{;}B gives two entries, A and B.
                            String[] arrsql = Regex.Split(strSQL, "\\{;\\}", RegexOptions.IgnoreCase);
                            System.Collections.ArrayList arrList = new ArrayList();
                            for (int i = 0; i < arrsql.Length; i++)
                            {
                                arrList.Add(arrsql[i]);
                            }
                            // ExecSQLList runs the statement list with a 600 timeout. A non-empty
                            // reply is treated as an error text, which is logged and aborts the
                            // whole upload with false.
                            string reFstring = objAccesser.DoPostBack("RCP", clientUserID, "ExecSQLList", arrList, 600, true).ToString();
                            if (reFstring.Length > 0)
                            {
                                Common.WriteLog(0, reFstring);
                                return false;
                            }
                        }
                        // Stores the resolved script so the server receives it with tokens already
                        // replaced. For FCustom5 other than 1, this write-back is its only use on
                        // this side.
                        row["FSQL"] = strSQL;
                        row.EndEdit();
                    }

                    // Fetches this step's data with a 600 timeout and stores a copy named Table
                    // plus FDetailID, for example Table3 for detail 3. That name is how
                    // CreateTempTable finds a step's rows. For a mapping row the query is the
                    // select assembled above.
                    DataTable dtSourceData = objAccesser.DoPostBack("RCP", clientUserID, "GetDataTable", sql, 600, true) as System.Data.DataTable;
                    dtSourceData.TableName = "Table" + row["FDetailID"].ToString(); dsDetail.Tables.Add(dtSourceData.Copy());
                }

                //获得数据表后提交到服务器，数据交换过程
                strID = "[" + DateTime.Now.ToLongTimeString() + "]:开始...";
                Common.WriteLog(0, strID);
                // An HTTP prefix, checked after trimming and upper-casing, selects the HTTP link;
                // anything else selects TCP. A URL shorter than four characters makes Substring
                // throw, which the catch turns into false.
                if (serverFacadeURL.Trim().ToUpper().Substring(0, 4) == "HTTP")
                    objServerAccesser = new Ixtarix.RCP.NET.NetAccesser(serverFacadeURL, emLinkType.emHTTP);
                else
                    objServerAccesser = new Ixtarix.RCP.NET.NetAccesser(serverFacadeURL, emLinkType.emTCP);

                // The server account, user code and password go onto the new accessor before the
                // login check below.
                objServerAccesser.DataBaseNumber = serverAccountNo;
                objServerAccesser.UserName = serverUserCode;
                objServerAccesser.Password = serverUserPass;
                // Logs in only when the accessor has no session guid. The reply must be a
                // non-empty Hashtable whose UserGuid becomes the session for the following calls.
                // An error flag or an empty reply returns false with no unlogin, because no server
                // session was obtained.
                if (objServerAccesser.UserGuid.Length == 0)
                {
                    Hashtable hash = new Hashtable();
                    hash.Add("userCode", serverUserCode);
                    hash.Add("pwd", serverUserPass);
                    hash.Add("dbNumber", serverAccountNo);
                    hash.Add("ClientType", "DotNetWinForm");
                    hash.Add("IP", "");

                    object objReturn = objServerAccesser.DoPostBack("login", "", "login", hash);

                    if (objServerAccesser.HasError)
                    {

                        return false;
                    }
                    Hashtable hashResult = objReturn as Hashtable;
                    if (hashResult.Count == 0)
                    {
                        return false;
                    }
                    objServerAccesser.UserGuid = hashResult["UserGuid"].ToString();
                }
                //发送事件
                if (m_execSchedule != null)
                {
                    // Tells subscribers the transfer has started. The same args type is raised
                    // with tranData false once the server has answered.
                    ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                    e.tranData = true;//正在传输数据
                    m_execSchedule(e);
                }
                // The server receives the detail table name plus the whole DataSet: the step rows
                // under tableName and one Table{FDetailID} result table per step.
                hashTable.Clear();
                hashTable.Add("tableName", tableName);
                hashTable.Add("ds", dsDetail);
                strID = "[" + DateTime.Now.ToLongTimeString() + "]:开始1...";
                Common.WriteLog(0, strID);
                // AcceptDataAndUpdate gets a 1200 timeout. Convert.ToBoolean turns a null reply
                // into false, and a text reply other than True or False throws into the catch.
                bool succ = Convert.ToBoolean(objServerAccesser.DoPostBack("ServerTran", objServerAccesser.UserGuid, "AcceptDataAndUpdate", hashTable, 1200, true));
                strID = "[" + DateTime.Now.ToLongTimeString() + "]:开始2...";
                Common.WriteLog(0, strID);
                if (m_execSchedule != null)
                {
                    ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                    e.tranData = false;//数据全部上传结束
                    m_execSchedule(e);
                }
                // Ends the server session whatever succ is. An exception before this line skips it
                // and goes straight to the catch.
                objServerAccesser.DoPostBack("login", objServerAccesser.UserGuid, "unlogin", "");

                strID = "[" + DateTime.Now.ToLongTimeString() + "]:上传任务类型" + FType.ToString() + "  任务号:" + FID.ToString() + "成功";
                Common.WriteLog(0, strID);
                // The success line is written for both values of succ, so callers must rely on the
                // returned value rather than the log.
                return succ;
                #endregion
            }
            catch (Exception ex)
            {
                // Failure line carrying the exception message. Any throw in the body lands here
                // and makes the upload return false.
                strID = "[" + DateTime.Now.ToLongTimeString() + "]:上传任务类型" + FType.ToString() + "  任务号:" + FID.ToString() + "失败" + ex.Message;
                Common.WriteLog(0, strID);
                return false;
            }
            finally
            {
                // Runs on every exit from the try, including the early returns after a failed
                // server login, so the local session opened at the top is always released.
                LocalUnlogin();
            }
        }
        #endregion
        #region// 对外数据提交处理
        /// <summary>
        /// 下载数据
        /// </summary>
        /// <param name="mark"></param>
        /// <param name="FType"></param>
        /// <param name="FID"></param>
        /// <returns></returns>
        //处理过程
        //分页从服务器获取数据（每页30000条）并合并，然后更新到本地
        public bool GetDataFromServerAndUpdateLocal(int mark, Int32 FType, Int32 FID)//下载行为，就是从服务器获取
        {
            // Downloads one task. It logs into the server, fetches the step rows with
            // GetDataFromServerByTask and the step data page by page with GetDataFromServerByStep,
            // then combines them into one DataSet. After logging out of the server it applies the
            // steps locally through updateLocal; the result is updateLocal's, or false on any
            // server error or exception.
            string strID = "";
            if (!LocalLogin()) return false;
            try
            {
                #region 

                strID = "[" + DateTime.Now.ToLongTimeString() + "]:下载任务类型_1" + FType.ToString() + "  任务号:" + FID.ToString() + "开始...";
                Common.WriteLog(0, strID);



                // Same mark mapping as the upload: 0 selects subtask steps, 1 selects task steps,
                // and anything else leaves the name empty.
                String tableName = "";
                if (mark == 0) //区分是Task下推的还是细节下推的
                    tableName = "t_SubTask_Detail";
                else if (mark == 1)
                    tableName = "t_Task_Detail";

                // Link selection and credential setup match the upload path: an HTTP prefix means
                // HTTP, otherwise TCP.
                if (serverFacadeURL.Trim().ToUpper().Substring(0, 4) == "HTTP")
                    objServerAccesser = new Ixtarix.RCP.NET.NetAccesser(serverFacadeURL, emLinkType.emHTTP);
                else
                    objServerAccesser = new Ixtarix.RCP.NET.NetAccesser(serverFacadeURL, emLinkType.emTCP);
                objServerAccesser.DataBaseNumber = serverAccountNo;
                objServerAccesser.UserName = serverUserCode;
                objServerAccesser.Password = serverUserPass;
                // The URL, account and user code are written to the log before login; the password
                // is not.
                Common.WriteLog(0, serverFacadeURL);
                Common.WriteLog(0, serverAccountNo);
                Common.WriteLog(0, serverUserCode);
                // The login rules are the same as for the upload: it runs only without a guid, and
                // an error flag or empty reply means false before any server session exists.
                if (objServerAccesser.UserGuid.Length == 0)
                {
                    Hashtable hash = new Hashtable();
                    hash.Add("userCode", serverUserCode);
                    hash.Add("pwd", serverUserPass);
                    hash.Add("dbNumber", serverAccountNo);
                    hash.Add("ClientType", "DotNetWinForm");
                    hash.Add("IP", "");

                    object objLoginReturn = objServerAccesser.DoPostBack("login", "", "login", hash);

                    if (objServerAccesser.HasError)
                    {
                        return false;
                    }
                    Hashtable hashResult = objLoginReturn as Hashtable;
                    if (hashResult.Count == 0)
                    {
                        return false;
                    }
                    objServerAccesser.UserGuid = hashResult["UserGuid"].ToString();
                }
                //发送事件
                if (m_execSchedule != null)
                {
                    ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                    e.tranData = true;//正在传输数据
                    m_execSchedule(e);
                }

                // The step-row request carries the table name, the task keys and the four
                // organization codes, with a 3600 timeout. The reply is read as a DataTable.
                hashTable.Clear();
                hashTable.Add("tableName", tableName);
                hashTable.Add("FType", FType);
                hashTable.Add("FID", FID);
                hashTable.Add("subCode", subCode);
                hashTable.Add("subGuid", subGuid);
                hashTable.Add("subSupplierCode", this.supplierCode);
                hashTable.Add("subCustomerCode", this.customerCode);
                object objReturn = objServerAccesser.DoPostBack("ServerTran", objServerAccesser.UserGuid, "GetDataFromServerByTask", hashTable, 3600, true);
                // On a server error, the message goes to subscribers, the server session is closed
                // and false is returned. Each later server call repeats this pattern with its own
                // numbered log marker.
                if (objServerAccesser.HasError)
                {
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = objServerAccesser.Error.Message;
                        m_execSchedule(e);
                    }
                    objServerAccesser.DoPostBack("login", objServerAccesser.UserGuid, "unlogin", "");
                    strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:下载任务类型_2" + FType.ToString() + "  任务号:" + FID.ToString() + "失败";
                    Common.WriteLog(0, strID);
                    return false;
                }
                // A reply that is not a DataTable becomes null here. It then fails when its
                // DataSet is read below, and the catch turns that into false.
                DataTable headDataTable = objReturn as DataTable;


                // The bag is refilled with the same keys plus PageSize and PageIndex for the paged
                // data request.
                hashTable.Clear();
                hashTable.Add("tableName", tableName);
                hashTable.Add("FType", FType);
                hashTable.Add("FID", FID);
                hashTable.Add("subCode", subCode);
                hashTable.Add("subGuid", subGuid);
                hashTable.Add("subSupplierCode", this.supplierCode);
                hashTable.Add("subCustomerCode", this.customerCode);
                // A full first page means more rows may follow. For example, 72000 rows arrive as
                // pages of 30000, 30000 and 12000, and the short third page ends the loop. With
                // exactly 60000 rows, the third request returns 0 rows, which is not merged but
                // still ends the loop.
                int pageSize = 30000;
                hashTable.Add("PageSize", pageSize);
                hashTable.Add("PageIndex", 0);
                int pageIndex = 0;
                objReturn = objServerAccesser.DoPostBack("ServerTran", objServerAccesser.UserGuid, "GetDataFromServerByStep", hashTable, 3600, true);
                if (objServerAccesser.HasError)
                {
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = objServerAccesser.Error.Message;
                        m_execSchedule(e);
                    }
                    objServerAccesser.DoPostBack("login", objServerAccesser.UserGuid, "unlogin", "");
                    strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:下载任务类型_3" + FType.ToString() + "  任务号:" + FID.ToString() + "失败";
                    Common.WriteLog(0, strID);
                    return false;
                }
                DataTable dtNew = objReturn as DataTable;

                if (dtNew.Rows.Count == pageSize)
                {
                    while (true)
                    {
                        // PageIndex is updated in place in the shared bag, so every other key
                        // stays exactly as sent for page 0.
                        pageIndex++;
                        hashTable["PageIndex"] = pageIndex;
                        objReturn = objServerAccesser.DoPostBack("ServerTran", objServerAccesser.UserGuid, "GetDataFromServerByStep", hashTable, 3600, true);
                        if (objServerAccesser.HasError)
                        {
                            if (m_execSchedule != null)
                            {
                                ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                                e.tipInfo = objServerAccesser.Error.Message;
                                m_execSchedule(e);
                            }
                            objServerAccesser.DoPostBack("login", objServerAccesser.UserGuid, "unlogin", "");
                            strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:下载任务类型_4" + FType.ToString() + "  任务号:" + FID.ToString() + "失败";
                            Common.WriteLog(0, strID);
                            return false;
                        }
                        DataTable dtTemp = objReturn as DataTable;
                        if (dtTemp.Rows.Count != 0)
                        {
                            // Merge with preserveChanges true folds the page's rows into dtNew.
                            // Empty pages are skipped.
                            dtNew.Merge(dtTemp, true);
                        }

                        // A page shorter than pageSize is the last one. After a full page,
                        // GC.Collect reclaims memory from the previous reply before the next page
                        // is fetched.
                        if (dtTemp.Rows.Count < pageSize)
                            break;
                        else
                            GC.Collect();
                    }
                }
                // Assembles one DataSet holding both the step rows and the merged data for
                // updateLocal.
                DataSet ds = null;
                // DataTableCollection.Add throws for a table that already belongs to another
                // DataSet. So each table is added directly when it is free and as a Copy when it
                // is owned. When the merged data already sits in a DataSet, that DataSet is reused
                // and only the step rows are added.
                if (dtNew.DataSet == null)
                {
                    ds = new DataSet();
                    if (headDataTable.DataSet == null)
                        ds.Tables.Add(headDataTable);
                    else
                        ds.Tables.Add(headDataTable.Copy());


                    ds.Tables.Add(dtNew);
                }
                else
                {
                    ds = dtNew.DataSet;
                    if (headDataTable.DataSet == null)
                        ds.Tables.Add(headDataTable);
                    else
                        ds.Tables.Add(headDataTable.Copy());

                }


                // The accessor's error flag is checked once more, and only then is completion
                // signalled to subscribers.
                if (objServerAccesser.HasError)
                {
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = objServerAccesser.Error.Message;
                        m_execSchedule(e);
                    }
                    objServerAccesser.DoPostBack("login", objServerAccesser.UserGuid, "unlogin", "");
                    strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:下载任务类型_5" + FType.ToString() + "  任务号:" + FID.ToString() + "失败";
                    Common.WriteLog(0, strID);
                    return false;
                }
                if (m_execSchedule != null)
                {
                    ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                    e.tranData = false;//数据全部传输结束
                    m_execSchedule(e);
                }
                // The server session is closed before updateLocal, so the local writes run without
                // holding it open.
                objServerAccesser.DoPostBack("login", objServerAccesser.UserGuid, "unlogin", "");

                // updateLocal finds the step rows under tableName and each step's data under Table
                // plus FDetailID in ds. Its outcome picks the success or failure log line and is
                // the method's result.
                bool bRefresh = updateLocal(ds, tableName);
                if (bRefresh)
                {
                    strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:下载任务类型_6" + FType.ToString() + "  任务号:" + FID.ToString() + "成功";
                    Common.WriteLog(0, strID);
                }
                else
                {
                    strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:下载任务类型_7" + FType.ToString() + "  任务号:" + FID.ToString() + "失败";
                    Common.WriteLog(0, strID);
                }

                return bRefresh;
                #endregion
            }
            catch (Exception ex)
            {
                strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:下载任务类型_8" + FType.ToString() + "  任务号:" + FID.ToString() + "失败." + ex.Message;
                Common.WriteLog(0, strID);
                return false;
            }
            finally
            {
                LocalUnlogin();
            }
        }
        /// <summary>
        /// Applies downloaded steps to the local database in row order. It stops at the first
        /// failing step and returns false; steps already applied are not undone here. Any exception
        /// is logged and also returns false.
        /// </summary>
        private bool updateLocal(System.Data.DataSet thisDataSet, string tableName)
        {
            try
            {
                bool state = true;
                foreach (DataRow row in thisDataSet.Tables[tableName].Rows)
                {
                    // Rows whose FSQL is null or empty are skipped entirely.
                    if (!(row["FSQL"] != DBNull.Value && row["FSQL"] != null && row["FSQL"].ToString() != string.Empty))
                    {
                        continue;
                    }
                    // FSQL 0 is a mapping step, dispatched on FUpdateMode. Any other text is a
                    // script.
                    switch (row["FSQL"].ToString())
                    {
                        case "0":
                            // FUpdateMode 0 inserts only rows whose key is new, 1 updates matching
                            // keys and inserts the rest, and 2 deletes the rows matching
                            // FTargetWhere and then inserts. Any other mode does nothing for the
                            // step.
                            switch (row["FUpdateMode"].ToString())//临时表的数据同步到本地
                            {
                                case "0":
                                    #region  数据插入

                                    state = InsertData(thisDataSet, row);

                                    if (!state)
                                        return state;


                                    break;

                                #endregion
                                case "1":
                                    #region 数据覆盖


                                    state = OverrideData(thisDataSet, row);
                                    if (!state)
                                        return state;

                                    break;


                                #endregion
                                case "2": 
                                    #region 删除已有数据前更新
                                    state = DeleteUpdate(thisDataSet, row);
                                    if (!state)
                                        return state;
                                    break;
                                #endregion
                                default:
                                    break;
                            }

                            break;

                        default:
                            // Scripts run locally only when FCustom5 is null or 0. When FCustom5
                            // is 1 they are skipped here; that same value is what makes the upload
                            // path run a script on the sending side.
                            if (row["FCustom5"] == DBNull.Value || row["FCustom5"] == null || row["FCustom5"].ToString() == "0")
                            {
                                //需要执行SQL语句
                                string strSQL = row["FSQL"].ToString();	//SQL语句

                                // Tokens are resolved for the local database type, with the same
                                // to_date or Cast forms and quoted codes used throughout.
                                if (Ixtarix.Common.PublicString.OperatorInfo.DBType.ToUpper() == "ORACLE")
                                {
                                    strSQL = strSQL.Replace("[日期]", " (to_date ('" + Common.GetNowDate() + "' ,'yyyy-MM-dd')) ");
                                    strSQL = strSQL.Replace("[时间]", " (to_date ('" + Common.GetNowTime() + "' ,'hh24:mi:ss')) ");
                                }
                                else
                                {
                                    strSQL = strSQL.Replace("[日期]", " (Cast ('" + Common.GetNowDate() + "' As DateTime)) ");
                                    strSQL = strSQL.Replace("[时间]", " (Cast ('" + Common.GetNowTime() + "' As DateTime)) ");
                                }
                                strSQL = strSQL.Replace("[机构编号]", "'" + subCode + "'");
                                strSQL = strSQL.Replace("[机构内码]", "'" + subGuid + "'");
                                strSQL = strSQL.Replace("[系统内供应商编号]", "'" + supplierCode + "'");
                                strSQL = strSQL.Replace("[系统内客户编号]", "'" + customerCode + "'");
                                // The script is split on {;} and run as a list with a 600 timeout.
                                // A non-empty reply is logged and ends updateLocal with false.
                                String[] arrsql = Regex.Split(strSQL, "\\{;\\}", RegexOptions.IgnoreCase);
                                System.Collections.ArrayList arrList = new ArrayList();
                                for (int i = 0; i < arrsql.Length; i++)
                                {
                                    arrList.Add(arrsql[i]);
                                }
                                string reFstring = objAccesser.DoPostBack("RCP", clientUserID, "ExecSQLList", arrList, 600, true).ToString();
                                if (reFstring != string.Empty)
                                {
                                    Common.WriteLog(0, reFstring);
                                    return false;
                                }
                            }
                            break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Common.WriteLog(0, ex.Message);
                return false;
            }



        }

        /// <summary>
        /// 删除源库已有数据中存在的数据后更新
        /// </summary>
        private bool DeleteUpdate(System.Data.DataSet thisDataSet, DataRow row)
        {
            // Replaces the target rows selected by FTargetWhere. It deletes them, then reloads
            // from the step data through InsertData, whose new-key filter lets the just-deleted
            // keys back in.
            try
            {
                string sql = "";
                // A blank FTargetWhere throws, and the catch turns that into a logged false. This
                // mode therefore never issues a delete without a condition.
                if (row["FTargetWhere"] == null || row["FTargetWhere"] == DBNull.Value || row["FTargetWhere"].ToString().Trim().Length == 0)
                    throw new Exception("删除更新没有删除条件，终止执行！");
                // For example, target T with condition org='A01' gives delete from T Where
                // org='A01'.
                sql = "delete from " + row["FTargetTable"].ToString() + " Where " + row["FTargetWhere"].ToString();

                // An empty reply from ExecSQL counts as success in this class. Anything else is
                // logged, and the method stops before the insert.
                string reFstring = objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql).ToString();
                if (reFstring != string.Empty)
                {
                    Common.WriteLog(0, reFstring);
                    return false;
                }
                return InsertData(thisDataSet, row);

            }
            catch (Exception ex)
            {
                Common.WriteLog(0, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 数据覆盖
        /// </summary>
        private bool OverrideData(System.Data.DataSet thisDataSet, DataRow row)
        {
            //创建临时表
            string newTableName = Common.NewTableName(true);
            // Upserts a step's data. It loads the data into a fresh temporary table, runs one
            // MERGE that updates rows with matching keys and inserts the rest, then drops the
            // temporary table. Outside Oracle, the TMPDBO. prefix is removed from the generated
            // name.
            if (Ixtarix.Common.PublicString.OperatorInfo.DBType.ToUpper() != "ORACLE")
            {
                newTableName = newTableName.Replace("TMPDBO.", "");
            }
            // Source and target column lists are split on commas and trimmed. CreateTempTable
            // later pairs them by position.
            String[] sourceList = row["FSourceSelect"].ToString().Split(',');
            String[] targetList = row["FTargetSelect"].ToString().Split(',');
            ArrayList targetdel = new ArrayList();
            for (int i = 0; i < sourceList.Length; i++)
                sourceList[i] = sourceList[i].Trim();

            for (int i = 0; i < targetList.Length; i++)
                targetList[i] = targetList[i].Trim();


            //查询合并
            string targetKey = row["FTargetKey"].ToString();
            // FTargetKey may list several comma-separated key columns, which together form the
            // match condition.
            string[] targetKeyList = targetKey.Split(',');


            string strInsert = ""; //插入语句
            string strSelect = ""; //查询语句
            // strInsert joins the target columns for CreateTempTable's select. strSelect is built
            // alongside it with an a. prefix.
            for (int i = 0; i < targetList.Length; i++)
            {
                if (strInsert.Length == 0)
                {
                    strInsert = targetList[i];
                    strSelect = "a." + targetList[i];
                }
                else
                {
                    strInsert = strInsert + "," + targetList[i];
                    strSelect = strSelect + ",a." + targetList[i];
                }
            }



            //建表
            if (!CreateTempTable(thisDataSet, row, newTableName, sourceList, targetList, targetKeyList, strInsert)) return false;


            #region 将表插入
            String sql = "";
            string targetTableName = row["FTargetTable"].ToString();
            string strAdditional = "";
            targetdel.Clear();
            // The ON condition pairs each target key column with the temporary table's column. For
            // example, keys ID,Org on target T and temp X give T.ID = X.ID and T.Org = X.Org. The
            // key names are also collected in targetdel.
            if (targetKeyList.Length > 1)
            {
                for (int i = 0; i < targetKeyList.Length; i++)
                {
                    targetdel.Add(targetKeyList[i]);
                    if (i == 0)
                        strAdditional += "  " + targetTableName + "." + targetKeyList[i] + " = " + newTableName + "." + targetKeyList[i];
                    else
                        strAdditional += " and  " + targetTableName + "." + targetKeyList[i] + " = " + newTableName + "." + targetKeyList[i];

                }
            }
            else
            {

                // A single key produces one equality, for example T.ID = X.ID, and is the only
                // entry in targetdel.
                targetdel.Add(row["FTargetKey"].ToString());
                strAdditional += "  " + targetTableName + "." + row["FTargetKey"].ToString() + " = " + newTableName + "." + row["FTargetKey"].ToString();
            }
            String[] selectKeyList = row["FTargetSelect"].ToString().Split(',');
            string strUpdString = string.Empty;
            string strInsertString = string.Empty;
            String strTargetInsertString = string.Empty;
            // Three lists are built from FTargetSelect: temp-table columns for VALUES, bare column
            // names for the INSERT list, and col=col pairs for SET. Key columns in targetdel are
            // left out of SET because they form the match. For example, ID,Name,Qty with key ID
            // give T.Name=X.Name,T.Qty=X.Qty.
            for (int i = 0; i < selectKeyList.Length; i++)
            {
                {
                    if (i == 0)
                    {
                        strInsertString = newTableName + "." + selectKeyList[i];
                        strTargetInsertString = selectKeyList[i];
                    }
                    else
                    {
                        strInsertString = strInsertString + "," + newTableName + "." + selectKeyList[i];
                        strTargetInsertString = strTargetInsertString + "," + selectKeyList[i];
                    }



                    if (strUpdString.Trim().Length == 0)
                    {

                        if (!targetdel.Contains(selectKeyList[i]))
                            strUpdString = targetTableName + "." + selectKeyList[i] + "=" + newTableName + "." + selectKeyList[i];

                    }
                    else
                    {
                        if (!targetdel.Contains(selectKeyList[i]))//如果不包含该字段继续循环
                            strUpdString = strUpdString + "," + targetTableName + "." + selectKeyList[i] + "=" + newTableName + "." + selectKeyList[i];
                    }



                }
            }



            #region SQL语句的拼装

            // Template with braced placeholders that the Replace calls below fill in. The result
            // reads MERGE INTO target USING temp ON (keys) WHEN MATCHED THEN UPDATE SET ... WHEN
            // NOT MATCHED THEN INSERT (...) VALUES (...).
            StringBuilder tempSQLStringBuilder = new StringBuilder();
            tempSQLStringBuilder.Append("MERGE INTO {目的表名} ");
            tempSQLStringBuilder.Append(" USING {源表名}  ");
            tempSQLStringBuilder.Append(" ON ({关键字列表}) ");
            tempSQLStringBuilder.Append(" WHEN MATCHED THEN ");
            tempSQLStringBuilder.Append(" UPDATE ");
            tempSQLStringBuilder.Append(" SET {更新字段列表} ");
            tempSQLStringBuilder.Append(" {目的表条件} ");
            tempSQLStringBuilder.Append(" WHEN NOT MATCHED THEN ");
            tempSQLStringBuilder.Append(" INSERT ({目的添加字段列表})");
            tempSQLStringBuilder.Append(" VALUES ({添加字段列表}) ");
            tempSQLStringBuilder.Append(" {源表条件} ");
            string tempSQLString = tempSQLStringBuilder.ToString();
            tempSQLString = tempSQLString.Replace("{目的表名}", row["FTargetTable"].ToString());
            tempSQLString = tempSQLString.Replace("{源表名}", newTableName);
            tempSQLString = tempSQLString.Replace("{关键字列表}", strAdditional);
            tempSQLString = tempSQLString.Replace("{更新字段列表}", strUpdString);
            tempSQLString = tempSQLString.Replace("{添加字段列表}", strInsertString);


            tempSQLString = tempSQLString.Replace("{目的添加字段列表}", strTargetInsertString);

            // A non-blank FTargetWhere becomes a Where after the SET list, limiting which matched
            // rows are updated. The source-condition placeholder is always emptied.
            if (row["FTargetWhere"].ToString().Trim().Length > 0)
                tempSQLString = tempSQLString.Replace("{目的表条件}", " Where " + row["FTargetWhere"].ToString());
            else
                tempSQLString = tempSQLString.Replace("{目的表条件}", "");

            tempSQLString = tempSQLString.Replace("{源表条件}", "");


            #endregion

            try
            {
                // The merge runs with a 600 timeout. A non-empty reply is logged, the temporary
                // table is dropped and false is returned.
                string reFstring = objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", tempSQLString, 600, true).ToString();
                if (reFstring != string.Empty)
                {
                    Common.WriteLog(0, reFstring);
                    //删除本地的临时表
                    sql = "DROP TABLE " + newTableName;
                    objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql);
                    return false;
                }
                #region 删除新建临时表
                // Drops the temporary table after a successful merge. A transport error on the
                // drop is only reported to subscribers, and the method still returns true. A
                // non-empty reply is reported and logged, another drop is attempted, and false is
                // returned.
                sql = "Drop table " + newTableName;
                reFstring = objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql).ToString();
                if (objAccesser.HasError)
                {
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = objAccesser.Error.Message;
                        m_execSchedule(e);
                    }
                }
                else
                {
                    if (reFstring != string.Empty)
                    {
                        if (m_execSchedule != null)
                        {
                            ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                            e.tipInfo = reFstring;
                            m_execSchedule(e);
                        }
                        //删除本地的临时表
                        sql = "DROP TABLE " + newTableName;
                        objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql);
                        Common.WriteLog(0, reFstring);
                        return false;
                    }

                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception during the merge or cleanup is logged, a drop of the temporary
                // table is attempted, and false is returned.
                Common.WriteLog(0, ex.Message);
                //删除本地的临时表
                sql = "DROP TABLE " + newTableName;
                objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql);
                return false;
            }

            #endregion
            return true;
        }

        /// <summary>
        /// 数据插入
        /// </summary>
        private bool InsertData(System.Data.DataSet thisDataSet, DataRow row)
        {
            //创建临时表
            string newTableName = Common.NewTableName(true);
            // Appends only the step's rows whose keys are not yet in the target. The data goes
            // into a temporary table, an insert-select with a left join keeps the rows with no
            // match, and the temporary table is dropped afterwards. Outside Oracle, the TMPDBO.
            // prefix is removed from the name.
            if (Ixtarix.Common.PublicString.OperatorInfo.DBType.ToUpper() != "ORACLE")
            {
                newTableName = newTableName.Replace("TMPDBO.", "");
            }
            String[] sourceList = row["FSourceSelect"].ToString().Split(',');
            String[] targetList = row["FTargetSelect"].ToString().Split(',');
            for (int i = 0; i < sourceList.Length; i++)
                sourceList[i] = sourceList[i].Trim();

            for (int i = 0; i < targetList.Length; i++)
                targetList[i] = targetList[i].Trim();


            //查询合并
            string targetKey = row["FTargetKey"].ToString();
            string[] targetKeyList = targetKey.Split(',');

            string strInsert = "";
            string strSelect = "";

            // strInsert is the target column list for both CreateTempTable and the INSERT.
            // strSelect is the same list qualified with a. for reading from the temporary table.
            for (int i = 0; i < targetList.Length; i++)
            {
                if (strInsert.Length == 0)
                {
                    strInsert = targetList[i];
                    strSelect = "a." + targetList[i];
                }
                else
                {
                    strInsert = strInsert + "," + targetList[i];
                    strSelect = strSelect + ",a." + targetList[i];
                }
            }


            //建表
            if (!CreateTempTable(thisDataSet, row, newTableName, sourceList, targetList, targetKeyList, strInsert)) return false;


            #region 将表插入
            String sql = "";
            string reFstring = "";
            try
            {
                // With several keys, every key column joins a to b, and a row counts as new when
                // b's first key column is null. For example, keys A,B give on a.A = b.A and a.B =
                // b.B Where b.A is null.
                if (targetKeyList.Length > 1)
                {
                    string strKeySQL = string.Empty;
                    for (int i = 0; i < targetKeyList.Length; i++)
                    {
                        if (i == 0)
                            strKeySQL = " on a." + targetKeyList[i] + " = b." + targetKeyList[i];
                        else
                            strKeySQL += " and  a." + targetKeyList[i] + " = b." + targetKeyList[i];

                    }
                    sql = " Insert into " + row["FTargetTable"].ToString() + " (" + strInsert + ") Select " + strSelect + " From " + newTableName + "  a "
                        + "Left Join " + row["FTargetTable"].ToString() + "  b " + strKeySQL + " Where b." + targetKeyList[0] + " is null";

                }
                else
                {
                    // With one key, the join and the null test use FTargetKey directly. For
                    // example, key ID gives on a.ID = b.ID Where b.ID is null.
                    sql = " Insert into " + row["FTargetTable"].ToString() + " (" + strInsert + ") Select " + strSelect + " From " + newTableName + "  a "
                         + "Left Join " + row["FTargetTable"].ToString() + "  b  on a ." + row["FTargetKey"].ToString() + " = b." + row["FTargetKey"].ToString() + " Where b." + row["FTargetKey"].ToString() + " is null";

                }
                // A transport error and a non-empty reply both notify subscribers, drop the
                // temporary table and return false. The non-empty reply is also logged.
                reFstring = objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql).ToString();
                if (objAccesser.HasError)
                {
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = objAccesser.Error.Message;
                        m_execSchedule(e);
                    }
                    sql = "DROP TABLE " + newTableName;
                    objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql);
                    return false;
                }
                else
                {
                    if (reFstring != string.Empty)
                    {
                        if (m_execSchedule != null)
                        {
                            ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                            e.tipInfo = reFstring;
                            m_execSchedule(e);
                        }
                        Common.WriteLog(0, reFstring);
                        sql = "DROP TABLE " + newTableName;
                        objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql);
                        return false;
                    }
                }

                #region 删除新建临时表
                // Drops the temporary table after a successful insert. A non-empty reply is
                // logged, a second drop is attempted, and false is returned even though the rows
                // were inserted.
                sql = "Drop table " + newTableName;
                reFstring = objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql).ToString();
                if (reFstring != string.Empty)
                {
                    Common.WriteLog(0, reFstring);
                    //删除本地的临时表
                    sql = "DROP TABLE " + newTableName;
                    objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql);
                    return false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                Common.WriteLog(0, ex.Message);
                //删除本地的临时表
                sql = "DROP TABLE " + newTableName;
                objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql);
                return false;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        private bool CreateTempTable(System.Data.DataSet thisDataSet, DataRow row, string newTableName, string[] sourceList, string[] targetList, string[] targetKeyList, string strSelect)
        {
            // Creates an empty table shaped like the chosen target columns and indexes it on the
            // key columns. It then renames the step's downloaded columns to the target names by
            // position and bulk-inserts them. After creation, every failure drops the temporary
            // table before returning false. strSelect here receives the caller's plain
            // comma-joined target column list.
            string sql = "";
            string reFstring = "";


            #region 创建本地临时表
            //建立新的临时表
            if (Ixtarix.Common.PublicString.OperatorInfo.DBType.ToUpper() != "ORACLE")
            {
                newTableName = newTableName.Replace("TMPDBO.", "");
            }

            // Outside Oracle, Select Top 0 ... into copies column names and types from the target
            // with no rows. For example, columns ID,Name from T into X. Oracle instead gets Create
            // Table X AS Select ID,Name From T Where rownum<0, whose condition never holds, for
            // the same empty copy.
            sql = "Select Top 0 " + strSelect + " into " + newTableName + " From " + row["FTargetTable"].ToString();  //字段类型保持一致

            if (Ixtarix.Common.PublicString.OperatorInfo.DBType.ToUpper() == "ORACLE")
            {
                sql = "Create Table " + newTableName + " AS Select " + strSelect + " From " + row["FTargetTable"].ToString();  //字段类型保持一致
                sql += " Where rownum<0";
            }


            // A creation failure is logged and returns false; no drop is attempted at this point.
            reFstring = objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql).ToString();
            if (reFstring.Length > 0)
            {
                Common.WriteLog(0, reFstring);
                return false;
            }

            #endregion
            //创建索引
            try
            {
                // Split always returns at least one element, so this branch runs for every step.
                // Keys A, B, C give Create Index Idx_X on X (A,B,C), and a single key A gives (A).
                // The index name omits any TMPDBO. prefix.
                if (targetKeyList.Length > 0)
                {
                    sql = "Create Index Idx_" + newTableName.Replace("TMPDBO.", "") + " on " + newTableName + " (";
                    for (int i = 0; i < targetKeyList.Length; i++)
                    {
                        if (i == 0)//第一个字段不加逗号
                        {
                            if (targetKeyList.Length == 1) //如果只有一个关键字，就直接加上这个关键字
                                sql = sql + targetKeyList[i] + ")";
                            else
                                sql += targetKeyList[i];//如果不是只有一个就加上逗号在后面加上关键字
                        }
                        else
                        {
                            if (i == targetKeyList.Length - 1)
                            {
                                sql = sql + "," + targetKeyList[i] + ")";
                            }
                            else
                            {
                                sql = sql + "," + targetKeyList[i];
                            }
                        }

                    }

                    reFstring = objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql).ToString();
                    if (reFstring != string.Empty)
                    {
                        Common.WriteLog(0, reFstring);
                        sql = "DROP TABLE " + newTableName;
                        objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql);
                        return false;
                    }
                }

                // The step's downloaded data is found under Table plus FDetailID and renamed in
                // place to the temporary table's name. That lookup therefore succeeds only once
                // per step.
                DataTable dtNew = thisDataSet.Tables["Table" + row["FDetailID"].ToString()];//插入临时表作为临时表
                dtNew.TableName = newTableName;
                // A paging sequence column, when present, is removed before counting, so only data
                // columns take part in the positional match.
                if (dtNew.Columns.Contains("分页序号"))
                {
                    dtNew.Columns.Remove("分页序号");
                }

                // The column count of the data must equal the number of target columns, because
                // the mapping is positional. On a mismatch the table is dropped, the problem is
                // logged and reported, and false is returned. For example, three data columns
                // against target ID,Name give false.
                if (dtNew.Columns.Count != targetList.Length)
                {
                    sql = "DROP TABLE " + newTableName;
                    objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql);
                    Common.WriteLog(0, "原查询部分与目的查询部分的定义存在岐义，需要重新定义！");
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = "原查询部分与目的查询部分的定义存在岐义，需要重新定义！";
                        m_execSchedule(e);
                    }
                    return false;
                }
                // Column i of the downloaded data takes the name of target column i. The source
                // select order must therefore line up with FTargetSelect.
                for (int i = 0; i < targetList.Length; i++) //列名改为目的字段名
                {
                    dtNew.Columns[i].ColumnName = targetList[i];
                }

                //批量插入表格
                Common.WriteLog(0, "开始批量插入临时表数据:" + dtNew.Rows.Count.ToString());
                // The shared bag carries the temporary table name and the data for
                // BatchInsertData, which runs with a 1000 timeout. Both an error flag and a
                // non-empty reply count as failure.
                hashTable.Clear();
                hashTable["tableName"] = newTableName;
                hashTable["tempTable"] = dtNew;

                reFstring = objAccesser.DoPostBack("RCP", clientUserID, "BatchInsertData", hashTable, 1000, true).ToString();
                if (objAccesser.HasError)
                {
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = objAccesser.Error.Message;
                        m_execSchedule(e);
                    }
                    sql = "DROP TABLE " + newTableName;
                    objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql);
                    return false;
                }
                else
                {
                    if (reFstring != string.Empty)
                    {
                        if (m_execSchedule != null)
                        {
                            ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                            e.tipInfo = reFstring;
                            m_execSchedule(e);
                        }
                        Common.WriteLog(0, reFstring);
                        sql = "DROP TABLE " + newTableName;
                        objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql);
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
                if (m_execSchedule != null)
                {
                    ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                    e.tipInfo = ex.Message;
                    m_execSchedule(e);
                }
                Common.WriteLog(0, ex.Message);
                sql = "DROP TABLE " + newTableName;
                objAccesser.DoPostBack("RCP", clientUserID, "ExecSQL", sql);
                return false;
            }

            return true;

        }

        #endregion
        #region//客户端业务签到
        //客户端业务签到--因为客户端需要调用服务器端的登陆，所以包括下载数据传输数据都需要登陆登出,接口的命名规范
        private bool LocalLogin()
        {

            // Opens the local session that every other call posts through. When either client
            // setting is empty, the account, URL and session guid are all taken from the
            // operator's global settings.
            if (clientAccountNo.Length == 0 || clientFacadeURL.Length == 0)
            {
                clientAccountNo = Ixtarix.Common.PublicString.OperatorInfo.accountID;
                clientFacadeURL = Ixtarix.Common.PublicString.OperatorInfo.facadeURL;
                clientUserID = Ixtarix.Common.PublicString.UserGuid;
            }

            // As for the server accessor, an HTTP prefix picks the HTTP link and anything else
            // TCP. Every call replaces any previous local accessor.
            if (clientFacadeURL.Trim().ToUpper().Substring(0, 4)=="HTTP")
                objAccesser = new Ixtarix.RCP.NET.NetAccesser(clientFacadeURL, emLinkType.emHTTP);
            else
                objAccesser = new Ixtarix.RCP.NET.NetAccesser(clientFacadeURL, emLinkType.emTCP);

            objAccesser.DataBaseNumber = clientAccountNo;

            objAccesser.UserName = Ixtarix.Common.PublicString.OperatorInfo.userCode;

            objAccesser.Password = Ixtarix.Common.PublicString.OperatorInfo.userPass;

            // A known session guid is reused without logging in. Otherwise a login hash with the
            // operator's code, password and account is posted, and the UserGuid from a non-empty
            // reply becomes clientUserID. An error flag or empty reply returns false, and the
            // caller then returns before its try, so no unlogin follows.
            if (clientUserID.Length == 0)//如果没登录就登录
            {
                Hashtable hash = new Hashtable();
                hash.Add("userCode", Ixtarix.Common.PublicString.OperatorInfo.userCode);
                hash.Add("pwd", Ixtarix.Common.PublicString.OperatorInfo.userPass);
                hash.Add("dbNumber", clientAccountNo);
                hash.Add("ClientType", "DotNetWinForm");
                hash.Add("IP", "");

                //login 登录 RCP接口规范 login 方法 hash hash 键值对 hashtable
                //登录接口上是在服务端的
                object objReturn = objAccesser.DoPostBack("login", "", "login", hash);

                if (objAccesser.HasError)
                {
                    return false;
                }
                Hashtable hashResult = objReturn as Hashtable;

                if (hashResult.Count == 0)
                {
                    return false;
                }
                objAccesser.UserGuid = hashResult["UserGuid"].ToString();
                clientUserID = objAccesser.UserGuid;
            }
            else
                objAccesser.UserGuid = clientUserID;
            return true;

        }

        private void LocalUnlogin()
        {
            // Closes and forgets only a session that LocalLogin opened itself. When clientUserID
            // equals the global user guid, the shared session stays open. Clearing clientUserID
            // makes the next LocalLogin log in again.
            if (clientUserID != Ixtarix.Common.PublicString.UserGuid)
            {
                objAccesser.DoPostBack("login", clientUserID, "unlogin", "");
                clientUserID = "";
            }

        }
        /// <summary>
        /// 在下载和上传模块中增加异常处理，如果出现异常，原因可能有：
        /// 1、服务器断电（这里是频繁的IO处理），
        /// 2、网络异常，
        /// 3、传输数据量超大
        /// </summary>
        public bool DownloadDataToLocal(Int32 FType, Int32 FID)
        {
            // Hands a whole download to the local facade's NewServerTran service, passing the
            // server connection settings and the organization codes, with a 1200 timeout. An empty
            // reply means success, and a non-empty one is passed to subscribers as an error text.
            if (!LocalLogin()) return false;
            String strID = "";

            try
            {
                strID = "[" + DateTime.Now.ToLongTimeString() + "]:下载任务类型_9" + FType.ToString() + "  任务号:" + FID.ToString() + "开始...";
                Common.WriteLog(0, strID);
                // The server credentials and codes travel in hashPara, so the service receives
                // everything it needs in one post.
                Hashtable hashPara = new Hashtable();
                hashPara["FType"] = FType;
                hashPara["FID"] = FID;
                hashPara["serverFacadeURL"] = serverFacadeURL;
                hashPara["serverAccountNo"] = serverAccountNo;
                hashPara["serverUserCode"] = serverUserCode;
                hashPara["serverUserPass"] = serverUserPass;
                hashPara["subCode"] = subCode;
                hashPara["subGuid"] = subGuid;
                hashPara["supplierCode"] = supplierCode;
                hashPara["customerCode"] = customerCode;
                // The transport error flag is checked before the reply is read, so a failed post
                // never reaches the ToString below.
                object objReturn = objAccesser.DoPostBack("NewServerTran", clientUserID, "GetDataFromServerAndUpdateLocal", hashPara, 1200, true);
                if (objAccesser.HasError)
                {
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = objAccesser.Error.Message;
                        m_execSchedule(e);
                    }
                    strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:下载任务类型_10" + FType.ToString() + "  任务号:" + FID.ToString() + "失败";
                    Common.WriteLog(0, strID);
                    return false;
                }

                // A null reply makes ToString throw, and the catch logs that and returns false.
                if (objReturn.ToString().Length > 0)
                {
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = objReturn.ToString();
                        m_execSchedule(e);
                    }
                    return false;
                }


            }
            catch (Exception ex)
            {
                Common.WriteLog(0, ex.Message);
                return false;
            }
            finally
            {
                LocalUnlogin();
            }



            return true;
        }
        public bool UpDataToServer(Int32 FType, Int32 FID)
        {

            // Same request shape as DownloadDataToLocal but calling
            // GetDataFromLocalAndUpdateServer on NewServerTran. An empty reply means success, and
            // the local session is released in finally.
            if (!LocalLogin()) return false;
            String strID = "";

            try
            {

                strID = "[" + DateTime.Now.ToLongTimeString() + "]:上传任务类型" + FType.ToString() + "  任务号:" + FID.ToString() + "开始...";
                Common.WriteLog(0, strID);
                Hashtable hashPara = new Hashtable();
                hashPara["FType"] = FType;
                hashPara["FID"] = FID;
                hashPara["serverFacadeURL"] = serverFacadeURL;
                hashPara["serverAccountNo"] = serverAccountNo;
                hashPara["serverUserCode"] = serverUserCode;
                hashPara["serverUserPass"] = serverUserPass;
                hashPara["subCode"] = subCode;
                hashPara["subGuid"] = subGuid;
                hashPara["supplierCode"] = supplierCode;
                hashPara["customerCode"] = customerCode;
                // An error flag is reported to subscribers and logged as an upload failure before
                // false is returned.
                object objReturn = objAccesser.DoPostBack("NewServerTran", clientUserID, "GetDataFromLocalAndUpdateServer", hashPara, 1200, true);
                if (objAccesser.HasError)
                {
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = objAccesser.Error.Message;
                        m_execSchedule(e);
                    }
                    strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:上传任务类型" + FType.ToString() + "  任务号:" + FID.ToString() + "失败";
                    Common.WriteLog(0, strID);
                    return false;
                }

                // A non-empty reply is shown to subscribers as the failure reason and gives false;
                // it is not written to the log here.
                if (objReturn.ToString().Length > 0)
                {
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = objReturn.ToString();
                        m_execSchedule(e);
                    }
                    return false;
                }
                // Success marker written to the log only by this overload.
                strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:222";
                Common.WriteLog(0, strID);
            }
            catch (Exception ex)
            {
                strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:上传任务类型" + FType.ToString() + "  任务号:" + FID.ToString() + "失败" + ex.Message;
                Common.WriteLog(0, strID);
                return false;
            }
            finally
            {
                LocalUnlogin();
            }

            return true;
        }
        /// <summary>
        /// Also forwards pageSize, as text, under the pageSize key in hashPara. Apart from that and
        /// the missing success marker, it behaves like the two-argument overload.
        /// </summary>
        public bool UpDataToServer(Int32 FType, Int32 FID, string pageSize)
        {

            if (!LocalLogin()) return false;
            String strID = "";

            try
            {

                strID = "[" + DateTime.Now.ToLongTimeString() + "]:上传任务类型" + FType.ToString() + "  任务号:" + FID.ToString() + "开始...";
                Common.WriteLog(0, strID);
                Hashtable hashPara = new Hashtable();
                hashPara["FType"] = FType;
                hashPara["FID"] = FID;
                hashPara["serverFacadeURL"] = serverFacadeURL;
                hashPara["serverAccountNo"] = serverAccountNo;
                hashPara["serverUserCode"] = serverUserCode;
                hashPara["serverUserPass"] = serverUserPass;
                hashPara["subCode"] = subCode;
                hashPara["subGuid"] = subGuid;
                hashPara["supplierCode"] = supplierCode;
                hashPara["customerCode"] = customerCode;
                // The value is passed on as given, without parsing or range checks on this side.
                hashPara["pageSize"] = pageSize;
                object objReturn = objAccesser.DoPostBack("NewServerTran", clientUserID, "GetDataFromLocalAndUpdateServer", hashPara, 1200, true);
                if (objAccesser.HasError)
                {
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = objAccesser.Error.Message;
                        m_execSchedule(e);
                    }
                    strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:上传任务类型" + FType.ToString() + "  任务号:" + FID.ToString() + "失败";
                    Common.WriteLog(0, strID);
                    return false;
                }

                if (objReturn.ToString().Length > 0)
                {
                    if (m_execSchedule != null)
                    {
                        ExecScheduleEventArgs e = new ExecScheduleEventArgs();
                        e.tipInfo = objReturn.ToString();
                        m_execSchedule(e);
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                strID = "[" + System.DateTime.Now.ToLongTimeString() + "]:上传任务类型" + FType.ToString() + "  任务号:" + FID.ToString() + "失败" + ex.Message;
                Common.WriteLog(0, strID);
                return false;
            }
            finally
            {
                LocalUnlogin();
            }

            return true;
        }
        #endregion
    }
}
