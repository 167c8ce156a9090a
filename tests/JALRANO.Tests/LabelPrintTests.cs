// Part 004 LabelPrint's jobs, each from the program's start: log in, open the screen from the 标签打印 menu (the plug-in and
// PluginLib are downloaded from the server stand-in and loaded), work it, and read the screen, the printers and the database.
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
    /// <summary>
    /// One server for the part's jobs, and five app runs (custom labels, order labels, order lists, sending, packing) on data of their
    /// own, started together on first use; a job's slice of its run goes from its marker ("screen #job") to the next marker.
    /// </summary>
    public sealed class LabelPrintFixture : IDisposable
    {
        /// <summary>
        /// A single server serves all five runs, so every run writes into one database, and the
        /// tests query that database after all the runs have ended.
        /// </summary>
        public ServerHost Server { get; } = ServerHost.Start(0, AppHost.NewFolder("jalrano-server-"));
        /// <summary>
        /// This is the packing run's data folder, kept in a property because
        /// OnlinePacking_PrintsTheBoxLabelOnTheBluetoothPrinter_WhenTheCountsAgree reads the
        /// bluetooth/BT004 file left in it.
        /// </summary>
        public string PackData { get; } = AppHost.NewFolder();
        /// <summary>
        /// This is the custom-label run's data folder, kept in a property because
        /// Custom_ABluetoothPrinterGetsTheReportOfTheLabelsJustMade reads the bluetooth/BT004 file
        /// written here.
        /// </summary>
        public string CustomData { get; } = AppHost.NewFolder();
        /// <summary>
        /// Maps each job name to its slice of printed output. It is built on the first Job call,
        /// and a Lazy with a factory and the default mode caches a thrown exception, so one failed
        /// run makes every later Job call fail with that same error.
        /// </summary>
        private readonly Lazy<Dictionary<string, string>> outputs;

        /// <summary>
        /// Every run begins by opening the 标签打印 menu from the main page and waiting for its first
        /// item, after Login has reached the main page.
        /// </summary>
        static readonly string[] Menu = { "tap 标签打印", "wait 自定义标签打印" };

        /// <summary>The default lot of the custom label screens, the last thing they load (a wait for a number would be a time).</summary>
        static readonly string Today = "= \"" + DateTime.Now.ToString("yyyyMMdd") + "\"";

        /// <summary>
        /// Lets one run work several screens: back returns to the 标签打印 menu page, then a tap opens
        /// the next screen, and the wait holds until that screen shows the given text (a title, a
        /// row count or a lot).
        /// </summary>
        static string[] Open(string screen, string shows) => new[] { "back", "wait 标签打印 (FrmMainDetail)", "tap " + screen, "wait " + shows };

        /// <summary>
        /// A message shown for a moment (or, when it came and went within the command, told as a closed popup), then the page under it
        /// again: the screen watched for two seconds, then the page waited for.
        /// </summary>
        static string[] Shown(string page) => new[] { "watch 2000", "wait (" + page + ")" };

        /// <summary>A print: the printer asked for and chosen, then the message and the page.</summary>
        static string[] Print(string printer, string page) => new[] { "wait 请选择打印机", "answer " + printer }.Concat(Shown(page)).ToArray();

        /// <summary>
        /// Five command lists, each flattened by SelectMany into one array. Index 0 must stay the
        /// custom-label run and the last index the packing run, because the constructor gives those
        /// two their kept data folders. Each "screen #name" command starts a job slice. Names must
        /// be unique except "end", which every run uses and no test reads.
        /// </summary>
        static readonly string[][] Runs =
        {
            new[] { Menu, new[] { "tap 自定义标签打印", "wait " + Today, "screen #custom-open", "enter 9 P004-99", "wait 物料不存在", "screen #custom-pick",
                "tap 4", "wait 二厂", "row listView S01", "row listView S01", "wait (FrmCustomLabelPrint)",
                "tap 7", "wait L004-A1", "row listView L004-A1", "row listView L004-A1", "wait (FrmCustomLabelPrint)",
                "tap 10", "wait 齿轮", "row listView P004-01", "row listView P004-01", "wait (FrmCustomLabelPrint)", "screen #custom-qty",
                "enter 14 250", "enter 16 2", "enter 12 50", "enter 14 250", "screen #custom-print", "tap 打印" },
                Print("服务:Printer1", "FrmCustomLabelPrint"), new[] { "screen #custom-cancel", "tap 取消", "wait 1000", "screen #pd-open" },
                Open("寄售标签打印", Today), new[] { "tap 7", "wait VMI-PDPY-004", "screen #pd-locs", "row listView VMI-PDPY-004", "row listView VMI-PDPY-004",
                "wait (FrmCustomLabelPrint_PD)", "enter 9 P004-02", "screen #pd-vmi", "tap 打印", "wait 寄售储位必须选择供应商", "screen #pd-supplier",
                "enter 22 V004-99" }, Shown("FrmCustomLabelPrint_PD"), new[] { "tap 23", "wait 华东寄售供应商", "row listView V004-01",
                "row listView V004-01", "wait (FrmCustomLabelPrint_PD)", "screen #pd-print", "tap 打印" }, Print("服务:Printer2", "FrmCustomLabelPrint_PD"),
                Open("自定义标签打印", Today), new[] { "enter 9 P004-02", "wait 12. entry = \"20\"", "enter 14 45", "screen #custom-bt", "tap 打印" },
                Print("蓝牙:BT004", "FrmCustomLabelPrint"), new[] { "wait 1000", "screen #end" } }.SelectMany(s => s).ToArray(),

            new[] { Menu, new[] { "tap 到货标签打印", "wait (3 rows)", "screen #master-list", "type 2 ASN004-002", "tap 3", "wait (1 rows)", "screen #master-scan",
                "tap 1", "wait 请扫描条形码", "camera ASN004-001", "wait (2 rows)", "screen #detail-open", "tap 6", "wait (FrmOrderLabelDetail)",
                "enter 8 10", "enter 10 20", "screen #detail-print", "tap 打印" }, Print("服务:Printer1", "FrmOrderLabelDetail"),
                new[] { "wait 已打印数量：40", "screen #hist", "tap 重打印", "wait (FrmLabelPrintHist)", "wait (3 rows)", "screen #hist-one", "tap 2" },
                Print("服务:Printer2", "FrmLabelPrintHist"), new[] { "screen #hist-all", "tap 全部重打印", "wait 您确定全部重新打印吗", "answer 确定" },
                Print("服务:Printer2", "FrmLabelPrintHist"), new[] { "screen #detail-over", "back", "wait (FrmOrderLabelDetail)", "back", "wait (FrmOrderLabelMaster)",
                "tap 5", "wait (FrmOrderLabelDetail)", "enter 10 300", "tap 打印" }, Print("服务:Printer1", "FrmOrderLabelDetail"),
                new[] { "back", "wait (FrmOrderLabelMaster)", "screen #end" } }.SelectMany(s => s).ToArray(),

            new[] { Menu, new[] { "tap 到货标签打印(YD)", "wait (3 rows)", "screen #yd" }, Open("订单标签打印", "(1 rows)"), new[] { "screen #od" },
                Open("采购标签打印", "(1 rows)"), new[] { "screen #po" }, Open("采购标签打印(YD)", "(1 rows)"), new[] { "screen #poyd" },
                Open("器具标签打印", "(20 rows)"), new[] { "screen #qj", "tap 加载更多", "wait (21 rows)", "screen #tl" },
                Open("物料退回标签打印", "(1 rows)"), new[] { "screen #tl-detail", "tap 5", "wait (FrmOrderLabelDetailTL)", "tap 打印" },
                Print("服务:Printer1", "FrmOrderLabelDetailTL"), new[] { "wait 已打印数量：30", "screen #tl-hist", "tap 重打印", "wait (2 rows)",
                "tap 全部重打印", "wait 您确定全部重新打印吗", "answer 确定" }, Print("服务:Printer1", "FrmLabelTLPrint"), new[] { "tap 2" },
                Print("服务:Printer2", "FrmLabelTLPrint"), new[] { "screen #end" } }
                .SelectMany(s => s).ToArray(),

            new[] { Menu, new[] { "tap 拣货单发送", "wait (1 rows)", "screen #pk", "tap 3" }, Shown("FrmOrderPrintPK"),
                new[] { "row orderMasterDetailList 1", "tap 3" }, Shown("FrmOrderPrintPK"), new[] { "screen #so" },
                Open("发货单发送", "(1 rows)"), new[] { "screen #so-list", "row orderMasterDetailList 1", "tap 3" }, Shown("FrmOrderPrintSO"),
                new[] { "wait 2000", "screen #so-sent", "screen #wo" }, Open("工单发送", "WO004-001"), new[] { "screen #wo-list", "row orderMasterDetailList WO004-001", "tap 3" },
                Shown("FrmOrderPrintWO"), new[] { "wait 打印日期：20", "screen #agv" }, Open("AGV发送", "(2 rows)"),
                new[] { "screen #agv-list", "enter txtSearch P004-03", "wait (1 rows)", "row orderMasterDetailList 1", "tap 3" }, Shown("FrmSendAGVHeader"),
                new[] { "wait 暂时没有数据", "screen #wcs" }, Open("WCS发送", "(1 rows)"), new[] { "screen #wcs-list", "row orderMasterDetailList 1", "tap 3" },
                Shown("FrmSendWCSHeader"), new[] { "wait 暂时没有数据", "screen #end" } }.SelectMany(s => s).ToArray(),

            new[] { Menu, new[] { "tap 拆包", "wait txtPID = \"\" [focused]", "screen #extract", "enter txtPID PID004-0999" }, Shown("FrmPackExtract"),
                new[] { "enter txtPID PID004-0101" }, Shown("FrmPackExtract"), new[] { "screen #in" },
                Open("在线包装", "生产订单"), new[] { "enter txtWONumber WO004-999" }, Shown("FrmPackPrintIn"), new[] { "screen #in-order",
                "tap btnWONumber", "wait WO004-002", "row listView WO004-001", "row listView WO004-001", "wait 工单数量：10", "screen #in-scan",
                "enter txtPID PID004-0201" }, Shown("FrmPackPrintIn"), new[] { "wait 已扫描数量：1", "enter txtPID PID004-0202" }, Shown("FrmPackPrintIn"),
                new[] { "wait 已扫描数量：2", "enter txtPID PID004-0201" }, Shown("FrmPackPrintIn"), new[] { "screen #in-mismatch", "tap ✎", "enter 8 3", "tap 打印" },
                Shown("FrmPackPrintIn"), new[] { "screen #in-print", "enter 8 2", "tap 打印" },
                Shown("FrmPackPrintIn"), new[] { "wait 已包装数量：3", "screen #in-delete", "tap ✎", "enter txtPID PID004-0203",
                "wait 已扫描数量：1", "tap 全部删除", "wait 工单数量：0", "screen #off" },
                Open("离线包装", "外箱标签"), new[] { "wait 2000", "scan B004-0001", "wait 请选择生产工单", "screen #off-order", "scan WO004-002", "wait 订单数量：6",
                "screen #off-scan", "scan PID004-0301", "wait 已扫描数：1", "enter txtPID PID004-0302", "wait 已扫描数：2", "scan PID004-0303", "wait 已扫描数：3",
                "screen #off-bind", "tap 绑定" }, Shown("FrmPackPrintOff"), new[] { "screen #off-refused", "scan B004-0003",
                "wait 请选择生产工单", "scan WO004-002", "wait 订单数量：6", "scan PID004-0401", "wait 已扫描数：1", "tap 绑定" },
                Shown("FrmPackPrintOff"), new[] { "screen #off-delete", "tap 全部删除" },
                Shown("FrmPackPrintOff"), new[] { "screen #off-cancel", "tap 清空界面" },
                Shown("FrmPackPrintOff"), new[] { "screen #extract-list" }, Open("拆包记录", "PID004-0101"),
                new[] { "screen #pack-list" }, Open("包装记录", "PID004-0303"), new[] { "tap 1", "wait 请扫描条形码", "camera B004-0001", "wait (3 rows)", "screen #end" } }
                .SelectMany(s => s).ToArray(),
        };

        /// <summary>
        /// Does no work up front; all the folders and app runs are deferred into the Lazy, so they
        /// start only when a test first asks for a job.
        /// </summary>
        public LabelPrintFixture()
        {
            // Runs once per fixture. It starts the five apps in parallel, checks each one's exit,
            // and cuts the combined output into job slices.
            outputs = new Lazy<Dictionary<string, string>>(() =>
            {
                // Both kept folders get an empty BT004 file before their runs start. The
                // custom-print job expects "蓝牙:BT004" among the printer choices, and both runs
                // later print to it. The other runs' new folders get no such file.
                foreach (var data in new[] { PackData, CustomData })
                {
                    Directory.CreateDirectory(Path.Combine(data, "bluetooth"));
                    File.WriteAllText(Path.Combine(data, "bluetooth", "BT004"), "");
                }
                // Each run starts on its own task with the same server port and the login commands
                // placed before its own commands. With index 0 the run gets CustomData, with the
                // last index PackData, and any other index a new folder. The ternary checks the
                // last index first, but the two cases cannot overlap while there are several runs.
                var runs = Runs.Select((commands, i) => Task.Run(() => AppHost.Run(i == Runs.Length - 1 ? PackData : i == 0 ? CustomData : AppHost.NewFolder(),
                    AppHost.LaunchQuery(Server.Port), AppHost.Login("admin", "admin123").Concat(commands).ToArray()))).ToArray();
                var jobs = new Dictionary<string, string>();
                // Result blocks on the tasks in array order, so the dictionary is filled in run
                // order. A run that throws surfaces here as an AggregateException.
                foreach (var (output, exit) in runs.Select(r => r.Result))
                {
                    // A nonzero exit or a crash report in any run fails every test that asks for a
                    // job, since all the jobs share this one factory.
                    Assert.Equal(0, exit);
                    Assert.DoesNotContain("crash:", output);
                    // The text before the first marker holds only the login and menu steps, which
                    // no test checks, so Skip(1) drops it. For example, "> screen
                    // #custom-open\n..." gives the part "custom-open\n...", whose key is
                    // "custom-open". Each slice runs to the next marker in the same run.
                    var parts = output.Split("> screen #");
                    // The indexer overwrites a duplicate key, so for the shared name "end" the run
                    // placed last in the array wins.
                    foreach (var part in parts.Skip(1)) jobs[part.Substring(0, part.IndexOf('\n'))] = part;
                }
                return jobs;
            });
        }

        /// <summary>What the run printed from the job's marker to the next one.</summary>
        public string Job(string name)
        {
            // The first call runs all five apps, which can take minutes. Every test calls this
            // before it queries the database or the printer folders, so those reads happen only
            // after all the runs are finished.
            Assert.True(outputs.Value.TryGetValue(name, out var slice), "no job " + name);
            return slice;
        }

        public void Dispose()
        {
            // Only the server is stopped here. The temp data folders stay on disk.
            Server.Dispose();
        }
    }

    /// <summary>
    /// xUnit builds one LabelPrintFixture for all the facts in this class, so the five runs happen
    /// once and each fact reads its own slice of their output.
    /// </summary>
    public class LabelPrintTests : IClassFixture<LabelPrintFixture>
    {
        private readonly LabelPrintFixture fixture;

        public LabelPrintTests(LabelPrintFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A shortcut so the facts read as Job("name"). Each call returns the whole slice, from the
        /// marker to the next marker.
        /// </summary>
        string Job(string name) => fixture.Job(name);

        /// <summary>What the screen printed after the command (its first, or its last, in the slice), up to the next command.</summary>
        static string At(string slice, string command, bool last = false)
        {
            // The pattern includes the newline so that a command matches only in full, and not as
            // the start of a longer one. Passing last: true picks the second "enter 14 250" in the
            // custom-qty slice rather than the first.
            int at = last ? slice.LastIndexOf("> " + command + "\n", StringComparison.Ordinal) : slice.IndexOf("> " + command + "\n", StringComparison.Ordinal);
            Assert.True(at >= 0, "no command " + command + " in:\n" + slice);
            // The search starts at at + 1 so that it skips the matched command's own "> ". The
            // result runs from the command through what the screen printed, and stops before the
            // next command echo. When no command follows, it returns the rest of the slice.
            int end = slice.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
            return end < 0 ? slice.Substring(at) : slice.Substring(at, end - at);
        }

        /// <summary>
        /// These rows come from the shared server database, which holds the writes of all five
        /// runs.
        /// </summary>
        List<Dictionary<string, object>> Rows(string sql) => fixture.Server.Database.Rows(sql);

        object Scalar(string sql) => fixture.Server.Database.Scalar(sql);

        /// <summary>The texts of the print jobs sent to a server printer.</summary>
        IEnumerable<string> Printed(string printer)
        {
            // Each print job to a server printer is read as one file in a folder named after the
            // printer.
            var folder = Path.Combine(fixture.Server.DataFolder, "printers", printer);
            // When a printer received nothing, the result is an empty sequence, so an
            // Assert.Contains over it fails with a message instead of throwing on the missing
            // folder.
            return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(File.ReadAllText) : new string[0];
        }

        // ---------------------------------------------------------------- FrmCustomLabelPrint, FrmCustomLabelPrint_PD

        [Fact]
        public void Custom_OpensOnTheUsersDefaultSiteWithTodaysLot_AndAnUnknownPartIsRefused()
        {
            // This slice starts at the marker taken after the screen's Today wait, so the default
            // site and the lot have already loaded.
            var open = Job("custom-open");
            Assert.Contains("== 自定义标签打印 (FrmCustomLabelPrint) ==", open);
            Assert.Contains("label \"S01\"", open);
            // Entry 18 holds the lot, which defaults to today's date in the yyyyMMdd form.
            Assert.Contains("18. entry = \"" + DateTime.Now.ToString("yyyyMMdd") + "\"", open);
            // An unknown part is named in the message, and the part entry is cleared.
            Assert.Contains("label \"P004-99 物料不存在\"", At(open, "enter 9 P004-99"));
            Assert.Contains("9. entry = \"\"", At(open, "enter 9 P004-99"));
        }

        /// <summary>
        /// The site, location and part lists each need a row chosen twice in the run before the
        /// screen comes back, and that happens before the custom-qty marker.
        /// </summary>
        [Fact]
        public void Custom_PicksSiteLocationAndPart_ThePartFillsItsPackAndLatestLot()
        {
            var pick = Job("custom-pick");
            // The site list offers S02 as well as the default S01, and "wait 二厂" stops the run on
            // that list.
            Assert.Contains("row 1: S02 | 二厂", At(pick, "wait 二厂"));
            Assert.Contains(": L004-A1 | 货架A1", At(pick, "wait L004-A1"));
            Assert.Contains(": P004-01 | 齿轮", At(pick, "wait 齿轮"));
            // The custom-qty marker is taken after the part was picked and before any quantity was
            // typed, so it shows what picking the part filled in.
            var picked = Job("custom-qty");
            Assert.Contains("6. entry = \"L004-A1\"", picked);
            Assert.Contains("9. entry = \"P004-01\"", picked);
            // Picking P004-01 filled its pack size into entry 12, which is 100.
            Assert.Contains("12. entry = \"100\"", picked);
            Assert.Contains("14. entry = \"100\"", picked);
            Assert.Contains("16. entry = \"1\"", picked);
            Assert.Contains("18. entry = \"20261201\"", picked);   // the part's latest lot (FN_GetMaxLot)
        }

        [Fact]
        public void Custom_QuantitiesFollowEachOther_LabelsRoundUp()
        {
            // In this slice entry 12 is the pack size, entry 14 the quantity and entry 16 the
            // label count. Typing into one of them recomputes the others, starting from a pack of
            // 100.
            var qty = Job("custom-qty");
            Assert.Contains("16. entry = \"3\"", At(qty, "enter 14 250"));     // 250 at 100 a label: 3 labels
            Assert.Contains("14. entry = \"200\"", At(qty, "enter 16 2"));     // 2 labels: 200
            var snp = At(qty, "enter 12 50");                                   // a new pack: one full label
            Assert.Contains("14. entry = \"50\"", snp);
            Assert.Contains("16. entry = \"1\"", snp);
            // The second "enter 14 250" comes after the pack changed to 50, so 250 / 50 gives
            // exactly 5 labels.
            Assert.Contains("16. entry = \"5\"", At(qty, "enter 14 250", last: true));
        }

        /// <summary>
        /// The labels checked here come from 250 at a pack of 50, printed to 服务:Printer1.
        /// </summary>
        [Fact]
        public void Custom_CreatesTheLabelsUnderANewNumber_AndPrintsThemOnTheServerPrinter()
        {
            var print = Job("custom-print");
            // The printer choice lists the bluetooth printer from the BT004 file first, then the
            // two server printers.
            Assert.Contains("action sheet: 请选择打印机 | buttons: 蓝牙:BT004 / 服务:Printer1 / 服务:Printer2 / ", print);
            Assert.Contains("标签已生成，已发送至打印机", print);
            // The label number is looked up by this part and a filled location. It is then
            // expected on the screen and as the prefix of every label code.
            var number = (string)Scalar("select Number from Label where Number like 'L%' and Part_ID = '00000000-0004-0000-0002-000000000001' and Loc_ID is not null");
            Assert.Contains("label \"" + number + "\"", print);
            var labels = Rows("select Code, Qty, Lot from VB_Label where Number = '" + number + "' and Loc_Code = 'L004-A1' and Site_Code = 'S01' order by Code");
            // Five labels, -001 to -005, each of 50, match the 250 at 50 entered before printing.
            Assert.Equal(new[] { number + "-001", number + "-002", number + "-003", number + "-004", number + "-005" }, labels.Select(l => (string)l["Code"]));
            Assert.All(labels, l => Assert.Equal(50.0, Convert.ToDouble(l["Qty"])));
            // A single Printer1 job begins with the report title 物料标签 and lists all five codes.
            Assert.Contains(Printed("Printer1"), p => p.StartsWith("物料标签") && labels.All(l => p.Contains((string)l["Code"])));
        }

        [Fact]
        public void Custom_ABluetoothPrinterGetsTheReportOfTheLabelsJustMade()
        {
            // The custom-bt run types part P004-02, waits for its pack of 20, then types a
            // quantity of 45.
            Assert.Contains("标签已生成，已发送至打印机", Job("custom-bt"));
            // Supplier labels are left out because the consignment job also made a P004-02 label,
            // and that one has supplier V004-01.
            var labels = Rows("select Code, Qty from VB_Label where Part_Code = 'P004-02' and Number like 'L%' and ifnull(Supplier_Code, '') = '' order by Code");
            // 45 at a pack of 20 gives two full labels and a remainder: 20 + 20 + 5 = 45.
            Assert.Equal(new[] { 20.0, 20.0, 5.0 }, labels.Select(l => Convert.ToDouble(l["Qty"])));
            // The bluetooth print overwrote the empty BT004 file in CustomData. Its first line is
            // the title, and each label line carries the code and the quantity between tabs.
            var printed = File.ReadAllText(Path.Combine(fixture.CustomData, "bluetooth", "BT004")).Replace("\r", "").Split('\n');
            Assert.Equal("物料标签", printed[0]);
            Assert.All(labels, l => Assert.Contains(printed, line => line.Contains("\t" + l["Code"] + "\t") && line.Contains("\t" + l["Qty"] + "\t")));
        }

        [Fact]
        public void Custom_CancelClearsTheFormButKeepsTheSite()
        {
            // The run taps 取消 and then waits one second. This slice is the screen printed after
            // that wait.
            var cancel = At(Job("custom-cancel"), "wait 1000");
            // The label number shown after the print starts with L. Its absence shows that the
            // number was cleared.
            Assert.DoesNotContain("label \"L", cancel);
            Assert.Contains("label \"S01\"", cancel);
            Assert.Contains("9. entry = \"\"", cancel);
            // The pack entry goes back to 0, while the site S01 stays.
            Assert.Contains("12. entry = \"0\"", cancel);
        }

        [Fact]
        public void Consignment_OffersThePdpyLocations_AndAConsignmentLocationNeedsASupplier()
        {
            // The location list of FrmCustomLabelPrint_PD holds only the two PDPY locations, in
            // this order.
            var locs = Job("pd-locs");
            Assert.Contains("list listView (2 rows)\n      row 1: PDPY-004 | 配送区\n      row 2: VMI-PDPY-004 | 寄售配送区", locs);
            // After the consignment location was picked, the part P004-02 fills its pack of 20.
            Assert.Contains("12. entry = \"20\"", Job("pd-vmi"));
            // Printing on a consignment location with no supplier is refused before any printer is
            // asked for.
            Assert.Contains("label \"寄售储位必须选择供应商\"", Job("pd-supplier"));
        }

        [Fact]
        public void Consignment_AnUnknownSupplierIsRefused_TheChosenOneGoesOnTheLabels()
        {
            // The unknown supplier V004-99 was typed into entry 22, and the pd-supplier slice
            // shows its refusal message.
            Assert.Contains("未找到改供应商", Job("pd-supplier"));
            var print = Job("pd-print");
            Assert.Contains("22. entry = \"V004-01\"", print);
            Assert.Contains("标签已生成，已发送至打印机", print);
            // Single() fails if this supplier and location have anything other than exactly one
            // label.
            var label = Rows("select Code, Qty, Part_Code from VB_Label where Supplier_Code = 'V004-01' and Loc_Code = 'VMI-PDPY-004'").Single();
            Assert.Equal("P004-02", label["Part_Code"]);
            // The consignment labels went to 服务:Printer2, while the first custom print went to
            // Printer1.
            Assert.Contains(Printed("Printer2"), p => p.Contains((string)label["Code"]));
        }

        // ---------------------------------------------------------------- the order-line label families

        [Fact]
        public void OrderLabels_ListTheOpenLinesOfTheScreensOrderType_WithWhatIsLeftToPrint()
        {
            // The list slice begins on the screen's first load, which shows three open lines,
            // before any search.
            var list = Job("master-list");
            Assert.Contains("== 到货标签打印 (FrmOrderLabelMaster) ==", list);
            // Printable is the ordered quantity minus the printed one: 40 − 20 = 20.
            Assert.Contains("row 3: 单号：ASN004-001 | 地点：S01   | 物料编码：P004-02 | 物料名称：轴承 | 单据数量：40    已打印数量：20 | 可打印：20 | 打印", list);
            // Typing ASN004-002 into the search and tapping 3 narrows the list to one row, so the
            // search filters by order number.
            var search = At(list, "wait (1 rows)");
            Assert.Contains("row 1: 单号：ASN004-002", search);
            Assert.DoesNotContain("ASN004-001", search);
        }

        [Fact]
        public void OrderLabels_ACameraScanFindsTheOrder()
        {
            // The camera returns ASN004-001, which becomes the search text and lists that order's
            // two lines.
            var scan = At(Job("master-scan"), "wait (2 rows)");
            Assert.Contains("search = \"ASN004-001\"", scan);
            Assert.Contains("list  (2 rows)", scan);
        }

        [Fact]
        public void OrderLabels_OtherScreensListTheirOwnOrderTypes()
        {
            // Each screen opened in the order-lists run shows only its own order type: YD, OD, PO,
            // PO(YD) and QJ.
            Assert.Contains("== 到货标签打印(YD) (FrmOrderLabelMasterYD) ==", Job("yd"));
            Assert.Contains("row 1: 单号：OD004-001 | 地点：S01   | 物料编码：P004-01 | 物料名称：齿轮 | 单据数量：120", Job("od"));
            Assert.Contains("row 1: 单号：PO004-001 | 地点：S01   | 物料编码：P004-02", Job("po"));
            // The PO(YD) screen lays out its row with a date and a lot, unlike the plain PO
            // screen.
            Assert.Contains("row 1: 单号：PO004-001 | 日期：12/05/2026 17:00:00 | 批次：LOT-PO004 | 物料编码：P004-02", Job("poyd"));
            Assert.Contains("== 器具标签打印 (FrmOrderLabelQJList) ==", Job("qj"));
        }

        [Fact]
        public void OrderLabels_MoreLoadsTheNextPage()
        {
            // The first page shows 20 rows and offers 加载更多.
            var qj = Job("qj");
            Assert.Contains("list  (20 rows)", qj);
            Assert.Contains("button \"加载更多\"", qj);
            // One more row loads, and the button disappears once nothing further is left.
            var more = At(qj, "wait (21 rows)");
            Assert.Contains("row 21: 单号：QJ004-001", more);
            Assert.DoesNotContain("button \"加载更多\"", more);
        }

        [Fact]
        public void OrderLabelDetail_MakesTheLinesLabelsAndPrintsThem()
        {
            // Tap 6 opened the detail of an ASN004-001 line that already had 20 printed.
            var open = Job("detail-open");
            Assert.Contains("== 到货标签打印明细 (FrmOrderLabelDetail) ==", open);
            Assert.Contains("entry = \"20261205\"", At(open, "enter 8 10"));     // an empty lot takes the line's FIFO date
            // In the detail-print slice the pack is 10 and the quantity 20, which gives two labels
            // of 10, so the printed count goes from 20 to 40.
            var detail = Job("detail-print");
            Assert.Contains("已打印数量：40", At(detail, "wait (FrmOrderLabelDetail)"));
            var labels = Rows("select l.Code, l.Qty, l.Lot from OrderLabel ol join VB_Label l on l.ID = ol.Label_ID where ol.OrderDetail_ID = '00000000-0004-0000-0006-000000000012' order by l.Code");
            // The line already had label -001. The print adds -002 and -003, numbered on from the
            // existing ones.
            Assert.Equal(new[] { "ASN004-001-2-001", "ASN004-001-2-002", "ASN004-001-2-003" }, labels.Select(l => (string)l["Code"]));
            Assert.Equal("20261205", labels[2]["Lot"]);
            // Only the labels just made are printed; the earlier -001 is left out of the job.
            Assert.Contains(Printed("Printer1"), p => p.Contains("ASN004-001-2-002") && p.Contains("ASN004-001-2-003") && !p.Contains("ASN004-001-2-001"));
        }

        [Fact]
        public void OrderLabelDetail_MoreThanIsLeftIsRefused()
        {
            // Tapping 5 opens a different line, and 300 is more than that line has left, so
            // printing is refused.
            Assert.Contains("打印数量超过未打印数量", Job("detail-over"));
            // The refusal left no label rows for that line.
            Assert.Equal(0L, Convert.ToInt64(Scalar("select count(*) from OrderLabel where OrderDetail_ID = '00000000-0004-0000-0006-000000000011'")));
        }

        [Fact]
        public void PrintHistory_ListsTheLinesLabels_ReprintsOneOrAllAfterAsking()
        {
            // The history lists the line's three labels. Tapping 2 reprints a single one to
            // Printer2.
            var hist = Job("hist-one");
            Assert.Contains("== 到货标签打印明细重打印 (FrmLabelPrintHist) ==", hist);
            Assert.Contains("row 3: 标签编码：ASN004-001-2-003  | Qty：10 批次：20261205 | 重打印", hist);
            // 全部重打印 asks first. The run answers 确定, and the reprint then goes to Printer2.
            Assert.Contains("alert: 系统提示 | 您确定全部重新打印吗？", Job("hist-all"));
            // Both reprints went to Printer2, so they are told apart by content: one holds -001
            // alone, the other all three codes.
            var reprints = Printed("Printer2").Where(p => p.Contains("ASN004-001-2-001")).ToList();
            Assert.Contains(reprints, p => !p.Contains("ASN004-001-2-002"));
            Assert.Contains(reprints, p => p.Contains("ASN004-001-2-002") && p.Contains("ASN004-001-2-003"));
        }

        [Fact]
        public void ReturnLabels_ListDetailPrint_ReprintAllOrOne()
        {
            // The return line has 30 ordered and 10 printed, which leaves 20 to print.
            Assert.Contains("row 1: 单号：TL004-001 | 地点：S01   | 物料编码：P004-01 | 物料名称：齿轮 | 单据数量：30    已打印数量：10 | 可打印：20", Job("tl"));
            Assert.Contains("== 物料退回标签打印明细 (FrmOrderLabelDetailTL) ==", Job("tl-detail"));
            // Printing the 20 that were left raises the printed count to 30.
            Assert.Contains("已打印数量：30", Job("tl-hist"));
            var hist = At(Job("tl-hist"), "wait (2 rows)");
            Assert.Contains("== 物料退回标签打印明细重打印 (FrmLabelTLPrint) ==", hist);
            Assert.Contains("row 2: 标签编码：TL004-001-1-002  | Qty：20", hist);
            // Printer1 got both labels from the reprint-all. Printer2 got the single reprint,
            // which holds -001 only.
            Assert.Contains(Printed("Printer1"), p => p.Contains("TL004-001-1-001") && p.Contains("TL004-001-1-002"));
            Assert.Contains(Printed("Printer2"), p => p.Contains("TL004-001-1-001") && !p.Contains("TL004-001-1-002"));
        }

        // ---------------------------------------------------------------- sending to AGV / WCS

        [Fact]
        public void PickingOrders_NothingTickedIsRefused_TheTickedOrderGoesToTheAgv()
        {
            var pk = Job("pk");
            Assert.Contains("row 1: 地点：S01  一厂 | 单据编码：PK004-001", pk);
            // The refusal is looked for only in the text before the first row was ticked, so it
            // comes from the send with nothing ticked.
            Assert.Contains("请选择至少一条信息发送！", pk.Substring(0, pk.IndexOf("> row orderMasterDetailList 1", StringComparison.Ordinal)));
            Assert.Contains("发送完成！", pk);
            // The ticked picking order produced exactly one AGV task of type ISSWO.
            Assert.Single(Rows("select 1 from IF_Task where System = 'AGV' and TaskType = 'ISSWO' and OrderNumber = 'PK004-001'"));
        }

        [Fact]
        public void ShipNotices_OfTheSettingsCustomerGoToTheAgv()
        {
            // The listed ship notice belongs to customer C004-01.
            Assert.Contains("单据编码：ASNS004-001 | 销售单号：SO004-001 | 需求日期：2026-12-07 08:00:00 | 到货日期：2026-12-07 17:00:00 | 客户代码：C004-01", Job("so-list"));
            Assert.Single(Rows("select 1 from IF_Task where TaskType = 'ISSSO' and OrderNumber = 'ASNS004-001'"));
            // A send counts one print on the order header.
            Assert.Equal(1, Scalar("select PrintCount from OrderHeader where Number = 'ASNS004-001'"));
        }

        [Fact]
        public void ShipNotices_StayThoseOfTheSettingsCustomerAfterASend()
        {
            // This marker is taken two seconds after the send, so it shows the list as reloaded.
            var sent = Job("so-sent");
            Assert.Contains("list orderMasterDetailList (1 rows)\n      row 1: 地点：S01  一厂 | 单据编码：ASNS004-001", sent);
            // ASNS004-002 is left out because it does not belong to the settings' customer.
            Assert.DoesNotContain("ASNS004-002", sent);
        }

        [Fact]
        public void WorkOrders_ListEachOrderOnce_WithItsCountOfLines()
        {
            var wo = Job("wo-list");
            // Only the screen printed by the marker is used, up to the next command echo, so rows
            // from later commands are not counted.
            var list = wo.Substring(0, wo.IndexOf("\n> ", StringComparison.Ordinal));
            // Matching "WO008-001 |" finds that order's rows in the list.
            var rows = list.Split('\n').Where(line => line.Contains("单据编码：WO008-001 |")).ToList();
            Assert.Single(rows);
            // The order has three lines but appears once, with 明细条数 giving the count: 3.
            Assert.EndsWith("总成编码：P008-01 | 总成名称：控制器 | 产线代码：PL008-1  产线名称：一线 | 打印日期： | 明细条数：3", rows[0]);
        }

        [Fact]
        public void WorkOrders_GoToTheAgv_AndCountAPrint()
        {
            // Before the send, the print date of WO004-001 is empty.
            var wo = Job("wo-list");
            Assert.Contains("地点：S01  一厂 | 单据编码：WO004-001 | 需求日期：2026-12-03 08:00:00 | 总成编码：P004-01 | 总成名称：齿轮 | 产线代码：PL004  产线名称：一号线 | 打印日期： | 明细条数：1", wo);
            // After the send the print date begins with "20", the century of a date that is now
            // filled in.
            Assert.Contains("单据编码：WO004-001 | 需求日期：2026-12-03 08:00:00 | 总成编码：P004-01 | 总成名称：齿轮 | 产线代码：PL004  产线名称：一号线 | 打印日期：20", At(wo, "wait 打印日期：20"));
            Assert.Single(Rows("select 1 from IF_Task where TaskType = 'ISSWB' and OrderNumber = 'WO004-001'"));
        }

        [Fact]
        public void AgvHeader_ListsTheOpenLinesNotSent_SearchesAndSendsTheTickedLine()
        {
            var agv = Job("agv-list");
            Assert.Contains("row 1: 地点：S01  一厂 | 单据编码：PK004-001   | 单据类型：PK+  拣货单 | 行/序：1  10 | 物料编码：P004-02 | 物料名称：轴承 | 物料分类：C004  机加件 | 数量：20  PCS", agv);
            Assert.Contains("row 1: 地点：S01  一厂 | 单据编码：PK004-001   | 单据类型：PK+  拣货单 | 行/序：2  20 | 物料编码：P004-03", At(agv, "wait (1 rows)"));
            Assert.Contains("暂时没有数据", At(agv, "wait 暂时没有数据"));
            // Only the ticked line, P004-03, became an AGV task of type ISS, made by the logged-in
            // user.
            Assert.Equal("ISS", Scalar("select TaskType from IF_Task where System = 'AGV' and OrderNumber = 'PK004-001' and Part_Code = 'P004-03' and CreateUser = 'admin'"));
            // The unticked line P004-02 got no AGV task.
            Assert.Empty(Rows("select 1 from IF_Task where System = 'AGV' and Part_Code = 'P004-02'"));
        }

        [Fact]
        public void WcsHeader_SendsTheTickedLineToTheWcs()
        {
            // The WCS list shows the ship notice's line for P004-01.
            var wcs = Job("wcs-list");
            Assert.Contains("row 1: 地点：S01  一厂 | 单据编码：ASNS004-001   | 单据类型：ASNS+  发货通知 | 行/序：1  10 | 物料编码：P004-01", wcs);
            Assert.Contains("暂时没有数据", At(wcs, "wait 暂时没有数据"));
            // The ticked line became a WCS task of type OUT, and the list then showed nothing.
            Assert.Equal("OUT", Scalar("select TaskType from IF_Task where System = 'WCS' and OrderNumber = 'ASNS004-001' and Part_Code = 'P004-01'"));
        }

        // ---------------------------------------------------------------- packing

        [Fact]
        public void Extract_TakesAPackedTraceLabelOutOfItsBox_AnUnpackedOneIsRefused()
        {
            // PID004-0999 is refused as unpacked. PID004-0101 is then taken out of its box.
            var extract = Job("extract");
            Assert.Contains("追溯码未包装", extract);
            Assert.Contains("拆包成功", extract);
            // Its link to the box is deleted.
            Assert.Empty(Rows("select 1 from PIDLabel where PID = 'PID004-0101'"));
            // Box B004-0002 now holds one piece.
            Assert.Equal(1.0, Convert.ToDouble(Scalar("select Qty from Label where Code = 'B004-0002'")));
            // The extraction is recorded under the logged-in user.
            Assert.Single(Rows("select 1 from PIDExtract where PID = 'PID004-0101' and CreateUser = 'admin'"));
        }

        [Fact]
        public void ExtractList_ShowsTheExtracts()
        {
            // This screen is opened after the packing jobs, from the packing run's menu.
            var list = Job("extract-list");
            Assert.Contains("== 拆包记录 (FrmPackExtractListQry) ==", list);
            Assert.Contains("追溯标签：PID004-0101 | 提取人员/时间：admin  系统管理员", list);
            // The extract list also shows the box B004-0002 as extracted, with another trace label
            // in it.
            Assert.Contains("单据号码：WO004-001  拆包 | 标签编码：B004-0002  已拆包 | 追溯标签：PID004-0109", list);
        }

        [Fact]
        public void PackList_ShowsThePackedTraceLabels_AScanFindsABox()
        {
            // This list is opened last, after the offline bind, which is why B004-0001 already
            // shows as Close.
            var list = Job("pack-list");
            Assert.Contains("单据号码：WO004-002  离线包装 | 标签编码：B004-0001  Close | 追溯标签：PID004-0301", list);
            // The camera scan of B004-0001 keeps only that box's three trace labels.
            var box = At(list, "wait (3 rows)");
            Assert.DoesNotContain("B004-0002", box);
            Assert.Contains("追溯标签：PID004-0303", box);
        }

        [Fact]
        public void PackList_ShowsWhoPackedAndWhen()
        {
            // Each packed row shows the user, their name and the time of packing.
            Assert.Contains("追溯标签：PID004-0102 | 装箱人员/时间：admin  系统管理员  12/01/2026 09:00:00", Job("pack-list"));
        }

        [Fact]
        public void OnlinePacking_AnUnknownOrderIsRefused_ThePickedOrderShowsItsCounts()
        {
            // WO004-999 is an unknown work order, and typing it is refused.
            Assert.Contains("单据无效", Job("in"));
            var order = Job("in-order");
            Assert.Contains(": WO004-001 | P004-01 齿轮", At(order, "wait WO004-002"));
            // Picking WO004-001 shows the counts: 10 ordered, 1 already packed, so 10 − 1 = 9
            // left, and nothing scanned yet.
            Assert.Contains("label \"工单数量：10\"\n 11. label \"物料编码：P004-01\"\n 12. label \"物料名称：齿轮\"\n 13. label \"已包装数量：1  未包装数量：9  已扫描数量：0\"", order);
        }

        [Fact]
        public void OnlinePacking_ScansTraceLabelsIntoTheBox_OnceEach()
        {
            var scan = Job("in-scan");
            // PID004-0201 and PID004-0202 were scanned in turn, so the second appears as row 2.
            Assert.Contains("row 2: 检验标签编码：PID004-0202", scan);
            // Scanning PID004-0201 again is refused, so each trace label enters the box once.
            Assert.Contains("追溯码已在箱中", scan);
        }

        [Fact]
        public void OnlinePacking_PrintsTheBoxLabelOnTheBluetoothPrinter_WhenTheCountsAgree()
        {
            // After ✎ the pack count is set to 3 while only two labels were scanned, and printing
            // is refused.
            Assert.Contains("选择的标签数不等于包装数量！", Job("in-mismatch"));
            // With the pack count set to 2 the print goes through, and the packed count becomes 1
            // + 2 = 3.
            Assert.Contains("已包装数量：3", Job("in-print"));
            // The new box takes a WO004-001-1- code. B004-0002 is excluded by name.
            var box = (string)Scalar("select Code from VB_Label where Code like 'WO004-001-1-%' and Qty = 2 and Code <> 'B004-0002'");
            // Both scanned trace labels now belong to the new box and are closed.
            Assert.Equal(2L, Convert.ToInt64(Scalar("select count(*) from PIDLabel p join Label l on l.ID = p.Label_ID where l.Code = '" + box + "' and p.Status = 'Close' and p.PID in ('PID004-0201', 'PID004-0202')")));
            // The whole BT004 file equals this single print, the box code and the quantity 2, each
            // on its own line.
            Assert.Equal("标签:" + box + "\n数量:2\n", File.ReadAllText(Path.Combine(fixture.PackData, "bluetooth", "BT004")).Replace("\r", ""));
        }

        [Fact]
        public void OnlinePacking_DeleteAllTakesTheOpenTraceLabelsOut()
        {
            // Tapping ✎ again opened a new box. PID004-0203 was scanned into it, then 全部删除 emptied
            // the screen.
            Assert.Contains("已扫描数量：0", At(Job("in-delete"), "wait 工单数量：0"));
            // The open trace label was deleted, while the already packed PID004-0201 stayed.
            Assert.Empty(Rows("select 1 from PIDLabel where PID = 'PID004-0203'"));
            Assert.Single(Rows("select 1 from PIDLabel where PID = 'PID004-0201'"));
        }

        [Fact]
        public void OfflinePacking_AScannedBoxLabelAsksForItsOrder_TheScannedTraceLabelsAreBound()
        {
            // Scanning the box label B004-0001 asks for a work order and locks the box entry.
            var label = Job("off-order");
            Assert.Contains("label \"外箱标签已扫描  请选择生产工单\"", label);
            Assert.Contains("entry txtLabelID = \"B004-0001\" [disabled]", label);
            // Three trace labels were added by scan, typing and scan again.
            Assert.Contains("row 3: 内部条码：PID004-0303", Job("off-scan"));
            Assert.Contains("离线包装绑定成功", Job("off-bind"));
            // Binding closed all three under WO004-002 as an off-line pack.
            Assert.Equal(3L, Convert.ToInt64(Scalar("select count(*) from VW_PIDLabel where Label_Code = 'B004-0001' and Status = 'Close' and Type = 'Off-Line' and Number = 'WO004-002'")));
        }

        [Fact]
        public void OfflinePacking_AnUnfullBoxIsNotBound_DeleteAllEmptiesIt_CancelClearsTheScreen()
        {
            // Box B004-0003 with one trace label, short of what the order needs, is not bound.
            Assert.Contains("已扫描数量不等于包装数量！", Job("off-refused"));
            // 全部删除 removes the scanned trace label PID004-0401 and asks for a box label again.
            Assert.Contains("删除完成，请重新扫描外箱标签", Job("off-delete"));
            Assert.Empty(Rows("select 1 from PIDLabel where PID = 'PID004-0401'"));
            var cancel = Job("off-cancel");
            Assert.Contains("清空完成，请重新扫描外箱标签", cancel);
            // 清空界面 clears the box entry, so the next box can be scanned.
            Assert.Contains("entry txtLabelID = \"\"", At(cancel, "wait (FrmPackPrintOff)"));
        }
    }
}
