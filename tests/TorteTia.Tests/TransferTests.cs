/*
 * Runs downloads and uploads through Client between two fresh accounts made by Accounts, one
 * acting as HQ and one as the branch. Each test checks the return value, the target table's rows
 * and the progress reports. Every Client made here adds its OnExecSchedule events to the reports
 * field. xUnit builds a new class instance for each test, so reports holds only the current test's
 * events.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarix.DataTran;
using Xunit;

namespace TorteTia.Tests
{
    public class TransferTests
    {
        /// <summary>
        /// The events are kept in the order Client raised them, which lets tests assert exact
        /// sequences.
        /// </summary>
        private readonly List<ExecScheduleEventArgs> reports = new List<ExecScheduleEventArgs>();

        private Client NewClient(string branch, string hq)
        {
            Client client = Accounts.NewClient(branch, hq);
            client.OnExecSchedule += reports.Add;
            return client;
        }

        [Fact]
        public void DownloadAppliesEachUpdateModeAndTheTargetSql()
        {
            // Step 1 (mode 0, codes 1 and 4) adds 4 but keeps the branch's 'old1'. Step 2 (mode 1,
            // codes 2 and 5) overwrites 2 with 'b' and adds 5. Step 3 (mode 2) first deletes codes
            // 3 and 9 on the branch, then inserts 3 'c'. Step 4, with FCustom5 '0', runs on the
            // branch: it renames 5 to 'sql' and inserts 7 with the placeholder replaced by SubCode
            // 'S01'.
            string hq = Accounts.New("insert into t_Goods values (1,'a'),(2,'b'),(3,'c'),(4,'d'),(5,'e')",
                Accounts.DataStep(1, "0", "FCode in (1,4)"),
                Accounts.DataStep(2, "1", "FCode in (2,5)"),
                Accounts.DataStep(3, "2", "FCode = 3", "FCode in (3,9)"),
                Accounts.SqlStep(4, "update t_Goods set FName = 'sql' where FCode = 5{;}insert into t_Goods values (7,[机构编号])", "0"));
            string branch = Accounts.New("insert into t_Goods values (1,'old1'),(2,'old2'),(3,'old3'),(9,'x')");
            Assert.True(NewClient(branch, hq).GetDataFromServerAndUpdateLocal(0, 1, 1));
            Assert.Equal(new[] { "1 old1", "2 b", "3 c", "4 d", "5 sql", "7 S01" }, Accounts.Rows(branch, Accounts.Goods));
            // Exactly two reports come back: one when data starts moving and one when the transfer
            // ends.
            Assert.Equal(new[] { true, false }, reports.Select(e => e.tranData));
        }

        [Fact]
        public void UploadRunsTheSourceSqlFirstThenMovesTheRows()
        {
            string hq = Accounts.New("insert into t_Goods values (1,'a'),(3,'c')");
            // The SQL step has custom5 "1", so it runs on the branch before the data moves and
            // renames code 1 to 'up'. The mode 1 step then sends codes 1 and 2 to HQ, while HQ's
            // code 3 is left alone.
            string branch = Accounts.New("insert into t_Goods values (1,'b1'),(2,'b2'),(3,'b3')",
                Accounts.SqlStep(1, "update t_Goods set FName = 'up' where FCode = 1", "1"),
                Accounts.DataStep(2, "1", "FCode <= 2"));
            Assert.True(NewClient(branch, hq).GetDataFromLocalAndUpdateServer(0, 1, 1));
            Assert.Equal(new[] { "1 up", "2 b2", "3 c" }, Accounts.Rows(hq, Accounts.Goods));
        }

        [Fact]
        public void DownloadFailsWhenSourceAndTargetColumnsDiffer()
        {
            // The source selects FCode,FName but the target lists only FCode. Client rejects the
            // task with this tip, and no row reaches the branch.
            string hq = Accounts.New("insert into t_Goods values (1,'a')", Accounts.DataStep(1, "0", "", targetSelect: "FCode"));
            string branch = Accounts.New();
            Assert.False(NewClient(branch, hq).GetDataFromServerAndUpdateLocal(0, 1, 1));
            Assert.Contains("原查询部分与目的查询部分的定义存在岐义，需要重新定义！", reports.Select(e => e.tipInfo));
            Assert.Empty(Accounts.Rows(branch, Accounts.Goods));
        }

        [Fact]
        public void DeleteUpdateWithoutTargetWhereFailsAndChangesNothing()
        {
            // Mode 2 deletes by FTargetWhere, which is empty here. The download returns false, and
            // the branch keeps its one old row.
            string hq = Accounts.New("insert into t_Goods values (1,'a'),(2,'b')", Accounts.DataStep(1, "2", ""));
            string branch = Accounts.New("insert into t_Goods values (1,'old')");
            Assert.False(NewClient(branch, hq).GetDataFromServerAndUpdateLocal(0, 1, 1));
            Assert.Equal(new[] { "1 old" }, Accounts.Rows(branch, Accounts.Goods));
        }

        [Fact]
        public void DownloadOfMoreThanOnePageArrivesWhole()
        {
            // The recursive query fills codes 1 to 30001, enough to need more than one page.
            // Counting distinct codes on the branch shows that no code was lost between pages.
            string hq = Accounts.New("insert into t_Goods with recursive n(i) as (select 1 union all select i + 1 from n where i < 30001) select i, 'g' || i from n",
                Accounts.DataStep(1, "0", ""));
            string branch = Accounts.New();
            Assert.True(NewClient(branch, hq).GetDataFromServerAndUpdateLocal(0, 1, 1));
            Assert.Equal(new[] { "30001" }, Accounts.Rows(branch, "select count(distinct FCode) from t_Goods"));
        }

        [Fact]
        public void BranchFacadeDownloadsTheTask()
        {
            string hq = Accounts.New("insert into t_Goods values (1,'a'),(2,'b')", Accounts.DataStep(1, "0", ""));
            string branch = Accounts.New();
            // The branch facade's NewServerTran service builds its own Client by reflection and
            // runs the download with mark 0.
            Assert.True(NewClient(branch, hq).DownloadDataToLocal(1, 1));
            Assert.Equal(new[] { "1 a", "2 b" }, Accounts.Rows(branch, Accounts.Goods));
        }

        [Fact]
        public void ClientWithItsOwnLoginSignsInAgainForTheNextTransfer()
        {
            string hq = Accounts.New("insert into t_Goods values (1,'a')", Accounts.DataStep(1, "1", ""));
            string branch = Accounts.New();
            Client client = NewClient(branch, hq);
            // With its own branch URL and account set, the Client signs in on its own. The second
            // call passes only if it can sign in again after the first transfer ended.
            client.ClientFacadeURL = "http://branch";
            client.ClientAccountNo = branch;
            Assert.True(client.GetDataFromServerAndUpdateLocal(0, 1, 1));
            // Mode 1 overwrites by key, so repeating the download leaves the same row instead of
            // failing on it.
            Assert.True(client.GetDataFromServerAndUpdateLocal(0, 1, 1));
        }

        [Fact]
        public void BranchFacadeUploadsTheTask()
        {
            string hq = Accounts.New();
            string branch = Accounts.New("insert into t_Goods values (1,'a')", Accounts.DataStep(1, "0", ""));
            Assert.True(NewClient(branch, hq).UpDataToServer(1, 1, "100"));
            Assert.Equal(new[] { "1 a" }, Accounts.Rows(hq, Accounts.Goods));
        }

        [Fact]
        public void BranchFacadeReportsAFailedDownload()
        {
            string hq = Accounts.New(Accounts.DataStep(1, "0", ""));
            Client client = NewClient(Accounts.New(), hq);
            // An empty user code makes HQ's login return no UserGuid, so the download fails.
            client.ServerUserCode = "";
            Assert.False(client.DownloadDataToLocal(1, 1));
            // NewServerTran passes on the first tipInfo it saw and otherwise returns the method
            // name with 失败. This one report shows that no tip was raised before the failure.
            Assert.Equal(new[] { "GetDataFromServerAndUpdateLocal 失败" }, reports.Select(e => e.tipInfo));
        }
    }
}
