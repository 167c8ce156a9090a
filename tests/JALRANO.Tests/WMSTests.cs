// The 012 WMS part's jobs, each from the program's start: log in, open the screen from the 仓库管理 tile (the
// plug-in is downloaded from the server stand-in and loaded), work it with the screen's commands and the scanner, then read
// the screen, the database and the Bluetooth printer's file. One server for the part; three app runs side by side (the
// scanning documents, the queries and inspections (as the inspector wms012), the printing and packing), each on data of its own.
extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using server::JALRANO.Server;
using Xunit;

namespace JALRANO.Tests
{
    /// <summary>The part's server, and its three app runs, made once (side by side) when a test first asks for one.</summary>
    public sealed class WMSRuns : IDisposable
    {
        /// <summary>
        /// One server for the whole class, started with port 0 and a fresh data folder of its own;
        /// its Port goes into each run's launch query, and its Database is where every test reads
        /// what the three runs left behind.
        /// </summary>
        public ServerHost Server { get; } = ServerHost.Start(0, AppHost.NewFolder("jalrano-server-"));
        /// <summary>
        /// Maps a run's key to what the app printed and the data folder it used; it is Lazy so the
        /// three runs start on the first indexer call, not while xunit builds the fixture.
        /// </summary>
        private readonly Lazy<Dictionary<string, (string output, string data)>> runs;

        public WMSRuns()
        {
            // Adds 21 shelf locations before any run can start: the recursive query counts i from
            // 1 to 21, so the ids run from …0012-000000000101 to …0012-000000000121 and the codes
            // from L012-P01 to L012-P21, all in W012-2 at site S01. The LocationPrintMore job
            // needs them, since L012-P21 only appears after 加载更多.
            Server.Database.Execute("with recursive n(i) as (select 1 union all select i + 1 from n where i < 21) insert into MDC_Location "
                + "select printf('10000000-0000-0000-0012-%012d', 100 + i), printf('L012-P%02d', i), printf('货架%02d', i), 'W012-2', 'S01', 0 from n");
            // Built once on first use; every later indexer call gets the same dictionary, so every
            // test reads the output of one shared set of runs.
            runs = new Lazy<Dictionary<string, (string, string)>>(() =>
            {
                // Each run's commands go to Task.Run, so the three apps work side by side against
                // the one server. The key also picks the login: "queries" logs in as
                // wms012/user123 and the other two as admin/admin123. The keys are the names that
                // Job and Printed take.
                var started = new Dictionary<string, string[]> { ["documents"] = WMSTests.Documents, ["queries"] = WMSTests.Queries, ["printing"] = WMSTests.Printing }
                    .ToDictionary(s => s.Key, s => Task.Run(() => Run(s.Key == "queries" ? "wms012" : "admin", s.Key == "queries" ? "user123" : "admin123", s.Value)));
                // Result blocks until all three runs have ended. Lazy's default mode caches an
                // exception, so if one run fails its exit check, that failure comes back on every
                // later indexer call.
                return started.ToDictionary(s => s.Key, s => s.Value.Result);
            });
        }

        /// <summary>
        /// Any key other than documents, queries or printing throws KeyNotFoundException from the
        /// dictionary.
        /// </summary>
        public (string output, string data) this[string run] => runs.Value[run];

        /// <summary>An app run on a device whose one Bluetooth printer is BT012 (the printer of the part's print options).</summary>
        private (string, string) Run(string user, string password, string[] commands)
        {
            // A new folder for each run, so settings and the printer file of one run never mix
            // with another's.
            var data = AppHost.NewFolder();
            // The app sees an empty file under data/bluetooth as a paired printer; BT012 is the
            // only one here, so every print of the run lands in this file, and Printed reads it
            // back.
            Directory.CreateDirectory(Path.Combine(data, "bluetooth"));
            File.WriteAllText(Path.Combine(data, "bluetooth", "BT012"), "");
            // The login commands come first and the job list follows, so each run's first job
            // starts already logged in.
            var (output, exit) = AppHost.Run(data, AppHost.LaunchQuery(Server.Port), AppHost.Login(user, password).Concat(commands).ToArray());
            // Because this assertion runs inside the lazy factory, a non-zero exit fails the run
            // for every test that asks for it.
            Assert.Equal(0, exit);
            return (output, data);
        }

        /// <summary>
        /// xunit calls this once, after the last test of the class, so the server stays up for all
        /// of them.
        /// </summary>
        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// Through IClassFixture, xunit makes one WMSRuns and hands it to each new WMSTests instance,
    /// so the runs and the server are shared by every test below.
    /// </summary>
    public class WMSTests : IClassFixture<WMSRuns>
    {
        private readonly WMSRuns runs;

        public WMSTests(WMSRuns runs)
        {
            this.runs = runs;
        }

        // ---------------------------------------------------------------- the three runs ("screen job X" starts job X)

        internal static readonly string[] Documents =
        {
            "tap 仓库管理", "wait 托盘入托",
            "screen job InPallet", "tap 托盘入托", "wait label \"托盘\"", "scan TP012-09", "wait 托盘无效", "scan TP012-01", "wait button \"TR",
            "scan LB012-0005", "wait 已在其他托盘上", "scan LB012-0011", "wait LB012-0011已扫入单据", "back", "tap 托盘入托", "wait label \"托盘\"",
            "tap 备注▾", "tap 未结", "wait row 1", "row listView 1", "row listView 1", "wait button \"TR", "scan LB012-0012", "wait LB012-0012已扫入单据",
            "screen resumed", "tap ×", "scan LB012-0012", "wait 已从单据", "tap ×", "tap ✎", "enter 15 7", "wait 1500", "screen scanned", "tap 提交",
            "wait 提交成功完成", "back",
            "screen job OutPallet", "tap 托盘出托", "wait button \"提交\"", "scan LB012-0010", "wait 不在托盘上", "scan LB012-0006", "wait LB012-0006已扫入单据",
            "tap 取消", "wait alert", "answer 确定", "wait 单据已经取消", "scan LB012-0006", "wait LB012-0006已扫入单据", "tap 提交", "wait 提交成功完成", "back",
            "screen job TrQ", "tap 标签移库", "wait button \"提交\"", "scan LB012-0013", "wait 储位不能为空", "scan L012-X9", "wait 储位无效", "scan L012-B1",
            "wait 储位:L012-B1", "scan LB012-0015", "wait 不在库", "scan LB012-0013", "wait LB012-0013已扫入单据", "scan LB012-0014", "wait LB012-0014已扫入单据",
            "screen job TrQQty", "tap ✎", "enter 11 30", "wait 数量已更改", "screen qty", "back",
            "screen job TrQResume", "tap 标签移库", "wait 历史", "tap 备注▾", "tap 未结", "wait row 1", "row listView 1", "row listView 1", "wait button \"TR",
            "type 6 调拨到成品区", "tap 1", "wait FrmLabelHist", "screen number history", "back", "tap 提交", "wait 提交成功完成", "back",
            "screen job Split", "tap 拆箱", "wait label \"数量\"", "scan LB012-0007", "wait entry = \"25\"", "enter 9 10", "wait row 2", "screen split", "tap 提交",
            "wait 提交成功完成", "back",
            "screen job Merge", "tap 合箱", "wait label \"数量\"", "scan LB012-0008", "wait LB012-0008已扫入单据", "scan LB012-0009", "wait entry = \"25\"", "screen merge",
            "scan LB012-0013", "wait entry = \"75\"", "tap ×", "scan LB012-0013", "wait 已从单据", "tap ×", "wait entry = \"25\"", "screen deleted",
            "tap 提交", "wait alert", "answer 确定提交", "wait 提交成功完成",
            "screen job Debug", "tap 备注▾", "tap 调试", "wait alert", "answer 打印测试页", "wait 打印测试", "back",
            "screen job MergeLabel", "tap 合箱改标签", "wait label \"数量\"", "enter 4 LB012-0013", "wait LB012-0013已扫入单据", "scan LB012-0002",
            "wait row 1", "screen rows", "tap 提交", "wait alert", "answer 确定提交", "wait 提交成功完成", "wait (FrmSplitMerge) ==", "back",
            "screen job MergeLabelAgain", "tap 合箱改标签", "wait label \"数量\"", "enter 4 LB012-2901", "wait LB012-2901已扫入单据", "scan LB012-2902",
            "wait row 1", "tap 提交", "wait alert", "answer 确定提交", "wait 提交成功完成", "enter 4 LB012-2903", "wait LB012-2903已扫入单据", "scan LB012-2904",
            "wait row 1", "tap 取消", "wait alert", "answer 确定取消", "wait 单据已经取消", "enter 4 LB012-2903", "wait LB012-2903已扫入单据", "scan LB012-2904",
            "wait row 1", "tap 提交", "wait alert", "answer 确定提交", "wait 提交成功完成", "wait (FrmSplitMerge) ==", "back",
            "screen job SplitLabel", "tap 拆箱改标签", "wait label \"数量\"", "scan LB012-0014", "wait entry = \"50\"", "enter 9 20", "wait row 2",
            "tap +", "wait row 3", "screen rows", "tap 提交", "wait 提交成功完成", "screen job end",
        };

        /// <summary>
        /// Runs logged in as wms012; like the other two lists, it ends with "screen job end" so
        /// that Job finds a closing marker for its last real job.
        /// </summary>
        internal static readonly string[] Queries =
        {
            "tap 仓库管理", "wait 标签查询",
            "screen job Label", "tap 标签查询", "wait 标签信息", "enter txtLabelID LB012-0001", "wait 原料A1", "screen base", "tap 操作历史",
            "wait TR2612010001", "screen hist", "row trlListView 1", "wait FrmTranLabel", "screen tran", "back", "tap 标签信息",
            "enter txtLabelID NOPE-01", "wait 暂时没有数据", "screen unknown", "tap 操作历史", "wait FrmLabelHist", "screen unknown hist", "back",
            "screen job LabelHist", "tap 移库历史", "wait TR2612010001", "screen list", "back",
            "screen job LabelLocation", "tap 储位标签", "wait 点击查询", "tap 》", "wait L012-A2", "row listView L012-A2", "row listView L012-A2",
            "wait LB012-0006", "screen list", "row listView 1", "wait 标签信息", "screen detail", "back", "back",
            "screen job LabelPart", "tap 物料标签", "wait 点击查询", "type 3 P012-02", "tap 点击查询", "wait LB012-0012", "screen list", "back",
            "screen job LabelWarehouse", "tap 仓库标签", "wait 点击查询", "tap 4", "wait W012-1", "row listView W012-1", "row listView W012-1",
            "type 6 P012-02", "tap 点击查询", "wait LB012-0012", "screen list", "back",
            // Opened in flight mode, 质检单 reads neither the site setting nor the pass list; once the network is back, it reads them again.
            "screen job InspectOffline", "network off", "tap 质检单", "wait 暂时没有数据", "wait listView (0 rows)", "back", "network on",
            "screen job Inspect", "tap 质检单", "wait QC012-002", "screen open", "tap √", "wait (1 rows)",
            "screen job InspectDetail", "row listView QC012-002", "wait 单据：QC012-002", "wait toolbar \"lock\"", "tap lock", "wait 锁定", "screen frozen", "back", "tap 全部",
            "wait 质检历史列表", "wait QC012-001", "screen history", "back", "back",
            // Last: the camera's scanner view keeps the app busy a while after each command.
            "screen job Mould", "tap 标签查询", "wait 标签信息", "tap btnScan", "wait 请扫描条形码", "camera PIDM012-0001", "wait 基础信息", "tap 基础信息",
            "screen model", "tap 流转记录", "screen model hist", "screen job end",
        };

        /// <summary>
        /// The LocationPrintMore job depends on the 21 locations the fixture inserted, and the
        /// printed labels all go to this run's BT012 file.
        /// </summary>
        internal static readonly string[] Printing =
        {
            "tap 仓库管理", "wait 执行单标签",
            "screen job EOLabel", "tap 执行单标签", "wait EO012-001", "screen list", "tap 打印", "wait FrmLabelExecutiveOrderEdit", "type 11 12", "tap 打印",
            "wait 超过允许打印数量", "wait (FrmLabelExecutiveOrderEdit) ==", "type 11 6", "tap 打印", "wait 打印完成", "wait (FrmLabelExecutiveOrderEdit) ==",
            "back", "wait 已打印数量：6", "screen printed", "back",
            "screen job ProduceLabel", "tap 到货计划标签", "wait PO012-001", "screen list", "tap 打印", "wait FrmLabelProduceEdit", "tap 打印", "wait 打印完成",
            "wait (FrmLabelProduceEdit) ==", "screen printed", "back", "back",
            "screen job LocationPrint", "tap 储位标签打印", "wait L012-A1", "screen list", "tap 打印", "wait 打印完成", "wait (FrmLocationPrintList) ==",
            "screen job LocationPrintMore", "wait !hud:", "tap 加载更多", "wait L012-P21", "screen more", "back",
            "screen job ToolingPrint", "tap 工装标签打印", "wait T012-01", "tap 打印", "wait 打印完成", "wait (FrmToolingList) ==", "back",
            "screen job Pack", "tap 产品装箱", "wait 外箱标签", "enter 2 BX012-9999", "wait 箱标签不存在", "enter 2 BX012-0001", "wait 请扫描PID装箱", "enter 6 SN012-9999", "wait PID不存在",
            "enter 6 SN012-0001", "wait (1 rows)", "enter 6 SN012-0001", "wait PID已装箱", "enter 6 SN012-0002", "wait (2 rows)",
            "enter 6 SN012-0003", "wait (3 rows)", "screen three", "enter 6 SN012-0004", "wait 箱已装满", "screen full", "back",
            // 装箱打印 loads its settings (the movement code of its boxes) after it shows: the first scan waits for them.
            "screen job PackPrint", "tap 装箱打印", "wait 检验标签", "wait !hud:", "wait 2000", "enter 3 SN012-0005", "wait 检验标签编码：SN012-0005", "enter 3 SN012-0006", "wait 检验标签编码：SN012-0006",
            "tap ✎", "enter 6 2", "wait alert", "screen confirm", "answer 确定更改", "wait 整箱完成", "screen closed",
            "tap ✎", "enter 3 SN012-0007", "wait 检验标签编码：SN012-0007", "enter 3 SN012-0008", "wait 已包装数量：8", "screen full", "back",
            "screen job PackExtract", "tap 装箱提取", "wait 追溯标签", "enter 3 SN012-0010", "wait 已从箱中提取", "wait SN012-0012", "screen extracted", "back",
            "screen job PackQry", "tap 装箱查询", "wait 单据号码", "type 2 BX012-0009", "tap 3", "wait SN012-0011", "wait (3 rows)", "screen list", "back",
            "screen job PackExtractQry", "tap 提取查询", "wait SN012-0013", "screen list", "screen job end",
        };

        // ---------------------------------------------------------------- reading a run

        /// <summary>What the run printed for job <paramref name="name"/>: from its "screen job" marker to the next one.</summary>
        private string Job(string run, string name)
        {
            // Reading the output through the indexer is what starts, or waits on, all three runs.
            var output = runs[run].output;
            // A crash anywhere in the run fails every job read from it, not just the job where it
            // happened.
            Assert.DoesNotContain("crash:", output);
            // The trailing newline keeps one job name from matching the start of a longer one: ">
            // screen job Merge\n" does not match "> screen job MergeLabel\n", and the same holds
            // for TrQ/TrQQty, Inspect/InspectOffline and Pack/PackPrint.
            int from = output.IndexOf("> screen job " + name + "\n", StringComparison.Ordinal);
            Assert.True(from >= 0, "no job " + name + " in:\n" + output);
            // The search starts past the job's own marker. Every list ends with "screen job end",
            // so the last real job has a marker after it; with none, to would be -1 and Substring
            // would throw.
            int to = output.IndexOf("> screen job ", from + 1, StringComparison.Ordinal);
            // The slice holds the job's own marker line and everything up to, but not including,
            // the next job's marker.
            var job = output.Substring(from, to - from);
            Assert.DoesNotContain("\n! ", job);   // no command of the job failed (nothing to tap, a wait that timed out, ...)
            return job;
        }

        /// <summary>The screen printed by "screen <paramref name="marker"/>" in the job.</summary>
        private static string Shown(string job, string marker)
        {
            // The newline after the marker keeps "screen unknown" from matching "screen unknown
            // hist", and "screen model" from matching "screen model hist".
            int at = job.IndexOf("> screen " + marker + "\n", StringComparison.Ordinal);
            Assert.True(at >= 0, "no screen " + marker + " in:\n" + job);
            // The screen ends where the next echoed command starts; a screen that is the job's
            // last output runs to the end of the job text.
            int end = job.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
            return end < 0 ? job.Substring(at) : job.Substring(at, end - at);
        }

        /// <summary>What the run's Bluetooth printer received.</summary>
        private string Printed(string run) => File.ReadAllText(Path.Combine(runs[run].data, "bluetooth", "BT012"));

        /// <summary>
        /// Every test calls Job first, so by the time it reads the database all three runs have
        /// finished. Values therefore show the final state after every job, e.g. LB012-0013 at 100
        /// after Merge and MergeLabel.
        /// </summary>
        private object Scalar(string sql) => runs.Server.Database.Scalar(sql);

        /// <summary>
        /// Converts whatever boxed number the scalar comes back as into a long, so counts compare
        /// as plain numbers.
        /// </summary>
        private long Count(string sql) => Convert.ToInt64(Scalar(sql));

        // ---------------------------------------------------------------- the scanning documents

        [Fact]
        public void InPallet_APalletIsCheckedTheLabelsGoOnItAndTheDocumentIsSubmitted()
        {
            // This job scans an invalid pallet, then a label already on another pallet, takes
            // LB012-0011, resumes the open document, adds LB012-0012, removes it again and
            // submits.
            var job = Job("documents", "InPallet");
            Assert.Contains("TP012-09托盘无效", job);
            Assert.Contains("标签LB012-0005已在其他托盘上", job);
            Assert.Contains("标签LB012-0012已从单据TR", job);
            var scanned = Shown(job, "scanned");
            // The count reads 1 because LB012-0011 and LB012-0012 were both scanned in and
            // LB012-0012 was then removed.
            Assert.Contains("  2. label \"1\"", scanned);                  // one label left in the document
            Assert.Contains("entry = \"TP012-01\" [disabled]", scanned);
            Assert.Contains("提交成功完成，可继续操作！", job);
            // After the submit, only the label left in the document is on TP012-01; the removed
            // LB012-0012 has no pallet, and the document is closed.
            Assert.Equal("TP012-01", Scalar("select PalletCode from VW_WMS_Label where LabelID = 'LB012-0011'"));
            Assert.Null(Scalar("select PalletCode from VW_WMS_Label where LabelID = 'LB012-0012'"));
            Assert.Equal("Close", Scalar("select tm.Status from WMS_TranMaster tm join WMS_TranLabel tl on tl.Number = tm.Number where tl.LabelID = 'LB012-0011'"));
        }

        /// <summary>
        /// The resumed document is picked from the 未结 list by tapping row 1 twice; it must come
        /// back with its pallet fixed in the disabled entry and still accept a scan.
        /// </summary>
        [Fact]
        public void InPallet_AResumedDocumentWithAPalletTakesLabels()
        {
            var resumed = Shown(Job("documents", "InPallet"), "resumed");
            Assert.Contains("entry = \"TP012-01\" [disabled]", resumed);
            Assert.Contains("标签LB012-0012已扫入单据TR", resumed);
        }

        /// <summary>
        /// After the delete, ✎ and the entry of 7 act on the label that is left: the entry shows 7
        /// and the removed LB012-0012 never comes back on the screen.
        /// </summary>
        [Fact]
        public void InPallet_ALabelDeletedIsNoLabelToChange()
        {
            var scanned = Shown(Job("documents", "InPallet"), "scanned");
            Assert.Contains("entry = \"7\"", scanned);
            Assert.DoesNotContain("LB012-0012", scanned);
        }

        /// <summary>
        /// LB012-0006 is scanned into a first OUTP document that is cancelled, then into a second
        /// that is submitted. Ordering by Number gives "Cancel,Close", and only the submitted
        /// document takes the label off its pallet.
        /// </summary>
        [Fact]
        public void OutPallet_ALabelComesOffItsPallet_ACancelledDocumentMovesNothing()
        {
            var job = Job("documents", "OutPallet");
            Assert.Contains("标签LB012-0010不在托盘上", job);
            Assert.Contains("alert: Error | 确定要取消当前单据，取消后需要重新扫描标签？ | buttons: 确定 / 点错了", job);
            Assert.Contains("单据已经取消，可继续操作！", job);
            Assert.Contains("提交成功完成，可继续操作！", job);
            Assert.Equal("Cancel,Close", Scalar("select group_concat(Status) from (select tm.Status from WMS_TranMaster tm " +
                "join WMS_TranLabel tl on tl.Number = tm.Number where tl.LabelID = 'LB012-0006' and tm.FuncType = 'OUTP' order by tm.Number)"));
            Assert.Null(Scalar("select PalletCode from VW_WMS_Label where LabelID = 'LB012-0006'"));
        }

        /// <summary>
        /// The target location must be scanned before any label: a label scan first gives 储位不能为空,
        /// L012-X9 is refused, and L012-B1 is accepted. LB012-0015 is refused as out of stock, and
        /// then LB012-0013 and LB012-0014 go in.
        /// </summary>
        [Fact]
        public void TrQ_TheTargetLocationIsAskedForAndChecked_ALabelOutOfStockIsRefused()
        {
            var job = Job("documents", "TrQ");
            Assert.Contains("储位不能为空", job);
            Assert.Contains("L012-X9储位无效，检查自己储位权限！", job);
            Assert.Contains("储位:L012-B1 成品B1", job);
            Assert.Contains("标签LB012-0015不在库", job);
            Assert.Contains("标签LB012-0014已扫入单据TR", job);
        }

        /// <summary>
        /// ✎ with 30 entered changes LB012-0014, the label scanned last; the change is checked on
        /// screen and in WMS_TranLabel, where the stored quantity reads back as the real 30.0.
        /// </summary>
        [Fact]
        public void TrQ_TheQuantityOfTheLabelScannedLastIsChanged()
        {
            var qty = Shown(Job("documents", "TrQQty"), "qty");
            Assert.Contains("标签LB012-0014的数量已更改", qty);
            Assert.Contains("数量:30", qty);
            Assert.Equal(30.0, Scalar("select Qty from WMS_TranLabel where LabelID = 'LB012-0014'"));
        }

        /// <summary>
        /// The open transfer document is resumed from 未结, gets the remark typed into entry 6, and
        /// its history screen lists both labels: 0013 at 50 and 0014 at the changed 30. After the
        /// submit, the remark is stored and both labels sit in L012-B1.
        /// </summary>
        [Fact]
        public void TrQ_AnOpenDocumentIsResumedWithItsHistoryAndRemark_ThenSubmitted()
        {
            var job = Job("documents", "TrQResume");
            var history = Shown(job, "number history");
            // The title carries the document number as TR followed by ten digits.
            Assert.Matches(@"== 标签移库TR\d{10} \(FrmLabelHist\) ==", history);
            Assert.Contains("(2 rows)", history);
            Assert.Contains("标签编码：LB012-0013 | 50 个 | 从库位：L012-A1 至库位：L012-B1", history);
            Assert.Contains("标签编码：LB012-0014 | 30 个", history);
            Assert.Contains("提交成功完成，可继续操作！", job);
            Assert.Equal("调拨到成品区", Scalar("select tm.Remark from WMS_TranMaster tm join WMS_TranLabel tl on tl.Number = tm.Number where tl.LabelID = 'LB012-0013'"));
            Assert.Equal(2, Count("select count(*) from WMS_Label where LabelID in ('LB012-0013', 'LB012-0014') and LocationCode = 'L012-B1'"));
        }

        /// <summary>
        /// LB012-0007 holds 25; entering 10 splits it into a row of 10 and a row of 15 (25 − 10).
        /// After the submit, the new labels are the document number with -1 and -2 appended, the
        /// old label is closed, and both new labels are printed in that order.
        /// </summary>
        [Fact]
        public void Split_ALabelBecomesTwoPrintedLabels()
        {
            var job = Job("documents", "Split");
            var split = Shown(job, "split");
            Assert.Contains("row 1: 标签：1 |    数量： | 10", split);
            Assert.Contains("row 2: 标签：2 |    数量： | 15", split);
            Assert.Contains("提交成功完成，可继续操作！", job);
            // The document number is read back from the transaction label, because the new label
            // ids are built from it.
            var number = (string)Scalar("select Number from WMS_TranLabel where LabelID = 'LB012-0007'");
            Assert.Equal(10.0, Scalar("select Qty from WMS_Label where LabelID = '" + number + "-1'"));
            Assert.Equal(15.0, Scalar("select Qty from WMS_Label where LabelID = '" + number + "-2'"));
            Assert.Equal("Close", Scalar("select LabelStatus from WMS_Label where LabelID = 'LB012-0007'"));
            Assert.Contains("标签:" + number + "-1\r\n物料:P012-01\r\n数量:10\r\n标签:" + number + "-2\r\n物料:P012-01\r\n数量:15", Printed("documents"));
        }

        /// <summary>
        /// LB012-0008 and LB012-0009 give a total of 25. Adding LB012-0013 raises it to 75, so 0013
        /// holds 50, and removing it brings the total back to 25. After the confirmed submit, one
        /// new label -1 holds 25, and neither source label is Open.
        /// </summary>
        [Fact]
        public void Merge_TwoLabelsBecomeOnePrintedLabel()
        {
            var job = Job("documents", "Merge");
            Assert.Contains("entry = \"25\"", Shown(job, "merge"));
            Assert.Contains("alert: 系统提醒 | 确定要提交当前单据吗？", job);
            var number = (string)Scalar("select Number from WMS_TranLabel where LabelID = 'LB012-0008'");
            Assert.Equal(25.0, Scalar("select Qty from WMS_Label where LabelID = '" + number + "-1'"));
            Assert.Equal(0, Count("select count(*) from WMS_Label where LabelID in ('LB012-0008', 'LB012-0009') and LabelStatus = 'Open'"));
            Assert.Contains("标签:" + number + "-1\r\n物料:P012-01\r\n数量:25", Printed("documents"));
        }

        /// <summary>
        /// After LB012-0013 is scanned in and removed again, the total shown is back to the 25 of
        /// the two remaining labels, not 75 or 50.
        /// </summary>
        [Fact]
        public void Merge_ADeleteLeavesTheServersTotal()
        {
            Assert.Contains("entry = \"25\"", Shown(Job("documents", "Merge"), "deleted"));
        }

        /// <summary>
        /// The target LB012-0013 is typed into entry 4 and LB012-0002 (50) is scanned onto it. 0013
        /// held 50 after Merge, so it ends at 50 + 50 = 100, and 0002 is closed.
        /// </summary>
        [Fact]
        public void MergeLabel_LabelsMergeIntoATargetLabel()
        {
            Assert.Contains("row 1: 标签：LB012-0002 |    数量： | 50", Shown(Job("documents", "MergeLabel"), "rows"));
            Assert.Equal(100.0, Scalar("select Qty from WMS_Label where LabelID = 'LB012-0013'"));
            Assert.Equal("Close", Scalar("select LabelStatus from WMS_Label where LabelID = 'LB012-0002'"));
        }

        /// <summary>
        /// LB012-0014 shows 50. Entering 20 adds a row, and + adds another, so 50 splits into 10
        /// kept on the label and two new labels of 20 each. FuncType SPLL picks this split document
        /// from the label's other transactions, such as its TrQ transfer.
        /// </summary>
        [Fact]
        public void SplitLabel_ALabelGivesUpNewLabelsWithPlus()
        {
            var rows = Shown(Job("documents", "SplitLabel"), "rows");
            Assert.Contains("row 1: 标签：LB012-0014 |    数量： | 10", rows);
            Assert.Contains("row 3: 标签：2 |    数量： | 20", rows);
            var number = (string)Scalar("select Number from WMS_TranLabel where LabelID = 'LB012-0014' and FuncType = 'SPLL'");
            Assert.Equal(10.0, Scalar("select Qty from WMS_Label where LabelID = 'LB012-0014'"));
            Assert.Equal(2, Count("select count(*) from WMS_Label where LabelID in ('" + number + "-1', '" + number + "-2') and Qty = 20"));
            Assert.Contains("标签:LB012-0014\r\n物料:P012-01\r\n数量:10\r\n标签:" + number + "-1\r\n物料:P012-01\r\n数量:20\r\n标签:" + number + "-2", Printed("documents"));
        }

        /// <summary>
        /// The admin answers 调试 with 打印测试页; the test page goes to BT012, the run's only Bluetooth
        /// printer, and the button then reads 打印测试.
        /// </summary>
        [Fact]
        public void SplitMerge_TheAdminsTestPageGoesToTheDefaultPrinter()
        {
            var job = Job("documents", "Debug");
            Assert.Contains("alert: 选择 | 是否启用调试？ | buttons: 打印测试页 / 启用", job);
            Assert.Contains("button btnDebug \"打印测试\"", job);
            Assert.Contains("^FD123456789ABCDEFG中国^FS", Printed("documents"));
        }

        // ---------------------------------------------------------------- the queries and inspections

        [Fact]
        public void Label_ALabelIsLookedUpWithItsTransactions()
        {
            // The Label job looks up LB012-0001, shows its history tab, and opens one transaction
            // row in FrmTranLabel.
            var job = Job("queries", "Label");
            var label = Shown(job, "base");
            Assert.Contains("label \"标签：LB012-0001  在库\"", label);
            Assert.Contains("label \"数量：50 个  批号：LOT0121\"", label);
            Assert.Contains("label \"储位：L012-A1 原料A1  仓库：原料仓\"", label);
            Assert.Contains("tab \"操作历史\"", label);
            Assert.DoesNotContain("基础信息", label);                        // not a mould
            Assert.Contains("row 1: 标签编码：LB012-0001 | 50 个 | 从库位：L012-A2 至库位：L012-A1 | LOT0121 | 单据编号：TR2612010001", Shown(job, "hist"));
            var tran = Shown(job, "tran");
            Assert.Contains("== 操作历史明细 (FrmTranLabel) ==", tran);
            Assert.Contains("label \"从：L012-A2\"", tran);
        }

        /// <summary>
        /// NOPE-01 is entered right after a known label, so nothing from LB012-0001, such as its
        /// status or location, may stay on the screen.
        /// </summary>
        [Fact]
        public void Label_AnUnknownLabelSaysSoAndShowsNoOldData()
        {
            var unknown = Shown(Job("queries", "Label"), "unknown");
            Assert.Contains("label \"暂时没有数据\"", unknown);
            Assert.DoesNotContain("在库", unknown);
            Assert.DoesNotContain("原料A1", unknown);
        }

        /// <summary>
        /// The history of an unknown label must show the words 暂时没有数据, never the raw NotContext
        /// value.
        /// </summary>
        [Fact]
        public void Label_TheHistoryOfAnUnknownLabelSaysNoDataInWords()
        {
            var hist = Shown(Job("queries", "Label"), "unknown hist");
            Assert.Contains("label \"暂时没有数据\"", hist);
            Assert.DoesNotContain("NotContext", hist);
        }

        /// <summary>
        /// The mould is scanned through the camera command, not typed; its base screen shows model
        /// values, and its history lists the inspection QC012-003.
        /// </summary>
        [Fact]
        public void Label_AMouldScannedByTheCameraShowsItsModelAndInspections()
        {
            var job = Job("queries", "Mould");
            var model = Shown(job, "model");
            Assert.Contains("== 基础信息 (frmlabelmodel) ==", model);
            Assert.Contains("label \"上盖冲压模\"", model);
            Assert.Contains("label \"连续模\"", model);
            Assert.Contains("row 1: Close | 单据：QC012-003 | 物料：P012-04 | 2套", Shown(job, "model hist"));
        }

        /// <summary>
        /// Only transfers of the menu's own move type appear, so the pallet label LB012-0011 from
        /// InPallet stays out.
        /// </summary>
        [Fact]
        public void LabelHist_TheTransfersOfTheMenusMoveType()
        {
            var list = Shown(Job("queries", "LabelHist"), "list");
            Assert.Contains("标签编码：LB012-0001 | 50 个 | 从库位：L012-A2 至库位：L012-A1 | LOT0121 | 单据编号：TR2612010001 | 已提交", list);
            Assert.DoesNotContain("LB012-0011", list);                     // a pallet's label (another move type)
        }

        /// <summary>
        /// 》 lists the user's locations, and L012-A2 is chosen by tapping its row twice. Its stock
        /// is two rows totalling 50, with LB012-0003 at 30, and tapping a row opens that label's
        /// details.
        /// </summary>
        [Fact]
        public void LabelLocation_TheStockOfALocationChosenFromTheUsersLocations()
        {
            var job = Job("queries", "LabelLocation");
            var list = Shown(job, "list");
            Assert.Contains("entry = \"L012-A2\"", list);
            Assert.Contains("label \"50\"", list);                         // the total
            Assert.Contains("(2 rows)", list);
            Assert.Contains("row 1: 标签：LB012-0003 | 状态：在库 | 30个", list);
            Assert.Contains("label \"标签：LB012-0003  在库\"", Shown(job, "detail"));
        }

        /// <summary>
        /// P012-02 is typed into entry 3; the part has six labels in stock totalling 120, the sixth
        /// being LB012-0012 at 20.
        /// </summary>
        [Fact]
        public void LabelPart_TheStockOfAPart()
        {
            var list = Shown(Job("queries", "LabelPart"), "list");
            Assert.Contains("label \"120\"", list);
            Assert.Contains("(6 rows)", list);
            Assert.Contains("row 6: 标签：LB012-0012 | 状态：在库 | 20个 | 物料：P012-02 端盖", list);
        }

        /// <summary>
        /// The warehouse W012-1 is chosen through control 4, then P012-02 is typed into entry 6;
        /// the list keeps to that part, so no P012-01 row appears.
        /// </summary>
        [Fact]
        public void LabelWarehouse_TheStockOfAPartInAWarehouse()
        {
            var list = Shown(Job("queries", "LabelWarehouse"), "list");
            Assert.Contains("entry = \"W012-1\"", list);
            Assert.Contains("label \"120\"", list);
            Assert.Contains("库位：L012-A2 原料A2", list);
            Assert.DoesNotContain("物料：P012-01", list);
        }

        /// <summary>
        /// Logged in as wms012, the list holds two open inspections. √ on QC012-001 passes it,
        /// which is stored in both tables: as true in QCS_InspectMaster and as the text "2" in
        /// QCS_TraceMaster.
        /// </summary>
        [Fact]
        public void Inspect_AnOpenInspectionPassesFromTheList()
        {
            var job = Job("queries", "Inspect");
            var open = Shown(job, "open");
            Assert.Contains("(2 rows)", open);                             // wms012 inspects the 012 parts alone
            Assert.Contains("row 1: 待检 | 标签：LB012-0003 | 物料编码：P012-01 | QC012-001 | A | √", open);
            Assert.Equal(true, Scalar("select IsPass from QCS_InspectMaster where Number = 'QC012-001'"));
            Assert.Equal("2", Scalar("select IsPass from QCS_TraceMaster where InspectNumber = 'QC012-001'"));
        }

        /// <summary>
        /// The offline opening shows an empty list. Once the network is back, the same screen lists
        /// QC012-001 with 待检, so the failed reads were not kept.
        /// </summary>
        [Fact]
        public void Inspect_OpenedWithoutNetwork_ListsTheInspectionsOnceTheNetworkIsBack()
        {
            Assert.Contains("list listView (0 rows)", Job("queries", "InspectOffline"));
            // The failed reads were not kept: the site's inspections are listed, and 待检 comes from the pass list.
            Assert.Contains("row 1: 待检 | 标签：LB012-0003 | 物料编码：P012-01 | QC012-001", Shown(Job("queries", "Inspect"), "open"));
        }

        /// <summary>
        /// Locking QC012-002 closes it in the database. The 全部 history then shows the passed
        /// QC012-001 and the locked QC012-002 side by side.
        /// </summary>
        [Fact]
        public void Inspect_AnInspectionIsFrozen_TheHistoryListsBoth()
        {
            var job = Job("queries", "InspectDetail");
            var frozen = Shown(job, "frozen");
            Assert.Contains("label \"单据：QC012-002\"", frozen);
            Assert.Contains("label \"锁定\"", frozen);
            var history = Shown(job, "history");
            Assert.Contains("== 质检历史列表 (FrmInspectMaster) ==", history);
            Assert.Contains("合格 | 标签：LB012-0003 | 物料编码：P012-01 | QC012-001", history);
            Assert.Contains("锁定 | 标签：LB012-0004 | 物料编码：P012-02 | QC012-002", history);
            Assert.Equal("Close", Scalar("select Status from QCS_InspectMaster where Number = 'QC012-002'"));
        }

        // ---------------------------------------------------------------- the printing and packing

        [Fact]
        public void EOLabel_AnExecutiveOrdersLabelsAreMadeAndPrinted_NoMoreThanIsLeft()
        {
            // Asking for 12 labels on EO012-001 is refused with 超过允许打印数量; 6 is then accepted. The
            // order now shows 6 printed out of 10, and the printer received two labels of 4 and 2.
            var job = Job("printing", "EOLabel");
            Assert.Contains("row 2: 单号：EO012-001 | 工单状态：  已下达   | 组织编码：S01  一厂 | 物料编码：P012-03", Shown(job, "list"));
            Assert.Contains("lblContent \"超过允许打印数量\"", job);
            Assert.Contains("工单数量：10    已打印数量：6", Shown(job, "printed"));
            Assert.Equal(6.0, Scalar("select PrintQty from MES_ExecutiveOrder where Number = 'EO012-001'"));
            Assert.Contains("标签:LEO012-001-001\r\n物料:P012-03\r\n数量:4\r\n标签:LEO012-001-002\r\n物料:P012-03\r\n数量:2", Printed("printing"));
        }

        [Fact]
        public void ProduceLabel_APlanOrderLinesLabelsAreMadeAndPrinted()
        {
            var job = Job("printing", "ProduceLabel");
            var list = Shown(job, "list");
            Assert.Contains("row 1: 单号：PO012-001 | 状态：  已审核", list);
            Assert.Contains("button \"打印\" (row 1)", list);
            Assert.DoesNotContain("(row 2)", list);                          // line 2 is not released
            Assert.Contains("已打印数量：100", Shown(job, "printed"));
            Assert.Contains("标签:LPO012-001-1-001\r\n物料:P012-01\r\n数量:50\r\n标签:LPO012-001-1-002", Printed("printing"));
        }

        /// <summary>
        /// A location label is printed as a report: a title line, a tab-separated header, then a
        /// row with the location, its name and its warehouse.
        /// </summary>
        [Fact]
        public void LocationPrint_ALocationsLabelIsItsReport()
        {
            Assert.Contains("row 1: 库位编码：L012-A1  原料A1", Shown(Job("printing", "LocationPrint"), "list"));
            Assert.Contains("储位标签\nID\tSiteCode\tSiteName\tLocationCode", Printed("printing"));
            Assert.Contains("\tL012-A1\t原料A1\tW012-1\t原料仓", Printed("printing"));
        }

        /// <summary>
        /// L012-P21 is one of the 21 locations the fixture inserted; it shows only after 加载更多 loads
        /// the next page.
        /// </summary>
        [Fact]
        public void LocationPrint_LoadMoreShowsTheLocationsAfterTheFirstPage()
        {
            Assert.Contains("库位编码：L012-P21", Shown(Job("printing", "LocationPrintMore"), "more"));
        }

        /// <summary>
        /// The tooling T012-01 is printed as a report titled 工装标签, with a row holding its code and
        /// name.
        /// </summary>
        [Fact]
        public void ToolingPrint_AToolingsLabelIsItsReport()
        {
            Assert.Contains("打印完成，已发送至打印机", Job("printing", "ToolingPrint"));
            Assert.Contains("工装标签", Printed("printing"));
            Assert.Contains("\tT012-01\t冲压夹具", Printed("printing"));
        }

        /// <summary>
        /// Box BX012-0001 is checked, then PIDs are scanned in. An unknown PID and a repeated PID
        /// are refused, three PIDs give three rows, and the fourth fills the box. Focus then
        /// returns to the box entry for the next box, and the database has four closed PIDs under
        /// the closed box.
        /// </summary>
        [Fact]
        public void Pack_PIDsFillTheBoxOfABoxLabel()
        {
            var job = Job("printing", "Pack");
            Assert.Contains("PID不存在", job);
            Assert.Contains("PID已装箱", job);
            var three = Shown(job, "three");
            Assert.Contains("label \"生产工单：EO012-002\"", three);
            Assert.Contains("(3 rows)", three);
            var full = Shown(job, "full");
            Assert.Contains("label \"箱已装满\"", full);
            Assert.Contains("label \"已包装数量：4  未包装数量：4\"", full);
            Assert.Contains("entry = \"BX012-0001\" [focused]", full);      // the next box
            Assert.Equal(4, Count("select count(*) from WMS_PID d join WMS_PrintMaster b on b.Number = d.Number " +
                "where b.LabelID = 'BX012-0001' and b.Status = 'Close' and d.Status = 'Close'"));
        }

        /// <summary>
        /// BX012-9999 gets its own 箱标签不存在 message, with no unfilled {1} placeholder anywhere in the
        /// job.
        /// </summary>
        [Fact]
        public void Pack_AnUnknownBoxLabelHasItsOwnMessage()
        {
            var job = Job("printing", "Pack");
            Assert.Contains("label \"箱标签不存在\"", job);
            Assert.DoesNotContain("{1}", job);
        }

        /// <summary>
        /// With two PIDs packed, setting the box size to 2 asks for confirmation, then closes the
        /// box and prints its label at once. Two more PIDs fill a second box, for 8 packed in all.
        /// Every closed PKP box must appear on the printer with a count of 2.
        /// </summary>
        [Fact]
        public void PackPrint_FullBoxesGetTheirLabelsPrinted_ASmallerBoxClosesAtOnce()
        {
            var job = Job("printing", "PackPrint");
            Assert.Contains("alert: 系统提醒 | 箱数量不大于已装数量，确定更改并打印箱标签？ | buttons: 确定更改 / 取消", Shown(job, "confirm"));
            Assert.Contains("label \"整箱完成，箱标签已打印\"", Shown(job, "closed"));
            Assert.Contains("label \"已包装数量：8  未包装数量：0\"", Shown(job, "full"));
            var boxes = runs.Server.Database.Rows("select LabelID from WMS_PrintMaster where FuncType = 'PKP' and Status = 'Close' order by Number");
            Assert.Equal(2, boxes.Count);
            foreach (var box in boxes)
                Assert.Contains("箱号:" + box["LabelID"] + "\r\n物料:P012-03\r\n装箱数:2", Printed("printing"));
        }

        /// <summary>
        /// Extracting SN012-0010 sets the PID back to New and records the box BX012-0009 it came
        /// out of.
        /// </summary>
        [Fact]
        public void PackExtract_APIDIsTakenOutOfItsBox()
        {
            var extracted = Shown(Job("printing", "PackExtract"), "extracted");
            Assert.Contains("label \"PID已从箱中提取\"", extracted);
            Assert.Contains("label \"已包装数量：3  未包装数量：2\"", extracted);
            Assert.Equal("New", Scalar("select Status from WMS_PID where PID = 'SN012-0010'"));
            Assert.Equal("BX012-0009", Scalar("select LabelID from WMS_PIDExtract where PID = 'SN012-0010'"));
        }

        /// <summary>
        /// After the extract, the list holds the three pieces left in the box, with SN012-0011 in
        /// row 2.
        /// </summary>
        [Fact]
        public void PackExtract_TheListShowsThePiecesLeftInTheBox()
        {
            var extracted = Shown(Job("printing", "PackExtract"), "extracted");
            Assert.Contains("(3 rows)", extracted);
            Assert.Contains("row 2: 追溯标签：SN012-0011", extracted);
        }

        /// <summary>
        /// BX012-0009 is typed in and searched through control 3; its three packed PIDs are listed,
        /// and the extracted SN012-0013 is not among them.
        /// </summary>
        [Fact]
        public void PackQry_ThePIDsPackedInABox()
        {
            var list = Shown(Job("printing", "PackQry"), "list");
            Assert.Contains("(3 rows)", list);
            Assert.Contains("标签编码：BX012-0009  成品仓 | 追溯标签：SN012-0011", list);
            Assert.DoesNotContain("SN012-0013", list);
        }

        /// <summary>
        /// The extract list shows SN012-0013, which was taken out, and not SN012-0011, which is
        /// still packed.
        /// </summary>
        [Fact]
        public void PackExtractQry_ThePIDsTakenOut()
        {
            var list = Shown(Job("printing", "PackExtractQry"), "list");
            Assert.Contains("追溯标签：SN012-0013", list);
            Assert.DoesNotContain("SN012-0011", list);
        }

        /// <summary>
        /// Three merges in a row: 2902 onto 2901 is submitted, 2904 onto 2903 is cancelled, then
        /// done again and submitted. Each target is typed in anew, and the resulting quantities
        /// show that each merge went onto its own target.
        /// </summary>
        [Fact]
        public void MergeLabel_AfterASubmitOrACancelTheNextMergeTakesItsOwnTarget()
        {
            Job("documents", "MergeLabelAgain");                        // each target entered in the target entry again
            Assert.Equal(30.0, Scalar("select Qty from WMS_Label where LabelID = 'LB012-2901'"));
            Assert.Equal(35.0, Scalar("select Qty from WMS_Label where LabelID = 'LB012-2903'"));
        }
    }
}
