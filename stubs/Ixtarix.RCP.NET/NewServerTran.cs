// Stand-in for the branch facade's service "NewServerTran", which runs a transfer on the branch's behalf.
// As a facade loads a service that it hosts, it loads Ixtarix.DataTran.Client by its type name (this project
// can't reference the library, which references it), runs the Client method of the same name with mark 0,
// and returns "" or the failure text.
using System;
using System.Collections;
using System.Reflection;

namespace Ixtarix.RCP.NET
{
    internal static class NewServerTran
    {
        internal static string Call(string facadeURL, string accountNo, string method, Hashtable param)
        {
            Type clientType = Type.GetType("Ixtarix.DataTran.Client, TorteTia", true);
            object client = Activator.CreateInstance(clientType);
            foreach (string key in new[] { "serverFacadeURL", "serverAccountNo", "serverUserCode", "serverUserPass", "subCode", "subGuid", "supplierCode", "customerCode" })
                clientType.GetProperty(char.ToUpper(key[0]) + key.Substring(1)).SetValue(client, param[key]);
            clientType.GetProperty("ClientFacadeURL").SetValue(client, facadeURL);
            clientType.GetProperty("ClientAccountNo").SetValue(client, accountNo);

            string reported = "";
            Action<EventArgs> report = e =>
            {
                string tipInfo = (string)e.GetType().GetField("tipInfo").GetValue(e);
                if (reported.Length == 0)
                    reported = tipInfo;
            };
            EventInfo onExecSchedule = clientType.GetEvent("OnExecSchedule");
            onExecSchedule.AddEventHandler(client, Delegate.CreateDelegate(onExecSchedule.EventHandlerType, report.Target, report.Method));

            if ((bool)clientType.GetMethod(method).Invoke(client, new object[] { 0, param["FType"], param["FID"] }))
                return "";
            return reported.Length > 0 ? reported : method + " 失败";
        }
    }
}
