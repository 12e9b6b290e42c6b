/*
 * Builds date, time and TRAN table-name strings from the local clock, and writes a t_Log row by
 * posting an INSERT statement to the "ExecSQL" handler through NetAccesser, using settings held in
 * PublicString.OperatorInfo.
 */
using System;
using Ixtarix.RCP.NET;
using Ixtarix.Common;

namespace Ixtarix.DataTran
{
    public static class Common
    {
        public static string GetNowDate()
        {
            // Parts are not zero-padded, so month 3 and day 5 end the string with "-3-5".
            return DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString();
        }

        public static string GetNowTime()
        {
            // Likewise unpadded: hour 9, minute 5, second 7 give "9:5:7".
            return DateTime.Now.Hour.ToString() + ":" + DateTime.Now.Minute.ToString() + ":" + DateTime.Now.Second.ToString();
        }

        /// <summary>
        /// 获取Tran表名称.TRAN+操作员编号+当前日期
        /// </summary>
        public static string NewTableName()
        {
            return NewTableName( false);
        }

        /// <summary>
        /// 获取Tran表名称.TRAN+操作员编号+当前日期
        /// </summary>
        public static string NewTableName(bool hasUserName)
        {           
            string sDate = DateTime.Today.ToString("yyyy-MM-dd").Replace("-", "");
            // Appends HHmmssfff, so 14:03:07.125 adds "140307125" after the 8-digit date.
            sDate += DateTime.Now.ToString("HH:mm:ss.fff").Replace(":", "");
            sDate = sDate.Replace(".", "");
            // With userCode "01", the name becomes "TRAN01" followed by the 17 digits.
            sDate = "TRAN"+ PublicString.OperatorInfo.userCode+sDate;
            if (hasUserName) return "TMPDBO." + sDate; else return sDate;
        }

        public static void WriteLog(Int32 FStatement, string FDescription)
        {
            string FComputer = new Microsoft.VisualBasic.Devices.Computer().Name;
            string commandText = "Insert Into t_Log (FDate,FType,FDescription,FComputer) ";
            // Oracle takes the server's sysdate; other databases get the client clock as
            // culture-formatted text.
            if (PublicString.OperatorInfo.DBType.ToUpper() == "ORACLE")
            {
                commandText = commandText + " Values (sysdate,'" + FStatement + "','" + FDescription.Replace("'", "''") + "','" + FComputer.Replace("'", "''") + "')";
            }
            else
            {
                commandText = commandText + " Values ('" + DateTime.Now.ToString() + "','" + FStatement + "','" + FDescription.Replace("'", "''") + "','" + FComputer.Replace("'", "''") + "')";
            }
            // Any failure while sending is swallowed, so logging never throws to the caller.
            try
            {
                NetAccesser accesser = new NetAccesser(PublicString.OperatorInfo.facadeURL, PublicString.OperatorInfo.linkType);
                accesser.DoPostBack("RCP", PublicString.UserGuid, "ExecSQL", commandText);
            }
            catch (Exception)
            {
            }
        }

    }
}
