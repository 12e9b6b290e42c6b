/*
 * Checks that the log writer stores its text together with this machine's name in t_Log. Also
 * checks that a download with no server facade URL returns false and leaves a t_Log line
 * containing 失败.
 */
using System;
using System.Linq;
using Ixtarix.DataTran;
using Xunit;

namespace TorteTia.Tests
{
    public class LogTests
    {
        [Fact]
        public void WriteLogLeavesItsTextAndThisMachinesName()
        {
            string branch = Accounts.New();
            Accounts.SignIn(branch);
            Common.WriteLog(0, "it's logged");
            Assert.Equal(new[] { "it's logged " + Environment.MachineName }, Accounts.Rows(branch, "select FDescription, FComputer from t_Log"));
        }

        [Fact]
        public void DownloadWithoutServerFacadeFailsAndLogsIt()
        {
            string branch = Accounts.New();
            Client client = Accounts.NewClient(branch, Accounts.New());
            // The signed-in branch still works, so the failure is logged in the branch's own
            // t_Log.
            client.ServerFacadeURL = "";
            Assert.False(client.GetDataFromServerAndUpdateLocal(0, 1, 1));
            Assert.Contains(Accounts.Rows(branch, "select FDescription from t_Log"), line => line.Contains("失败"));
        }
    }
}
