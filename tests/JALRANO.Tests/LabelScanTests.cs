// Part 005 LabelScan: the jobs of the 标签扫描 screens, each from the program's start, against one server stand-in. Three app runs
// (labels and queries; transfers: pallets, splits and merges; checks: availability, source documents, customer labels, packing) go
// at once, each on its own seed data; after the checks, a fourth checks customer labels with extra codes asked for. Each fact reads
// its slice of a run, the database and the printers.
extern alias server;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using server::JALRANO.Server;
using Xunit;

namespace JALRANO.Tests
{
    /// <summary>
    /// Class fixture shared by every fact in LabelScanTests: it starts one server, runs the four
    /// app scripts against it the first time any fact reads a run, and exposes the outputs, the
    /// printers and the database that the facts check afterwards.
    /// </summary>
    public sealed class LabelScanRuns : IDisposable
    {
        /// <summary>
        /// The server is shared by all four runs, so its database and its printers folder gather
        /// what every run did. Each app run finds it through Server.Port, not through a port fixed
        /// here.
        /// </summary>
        public readonly ServerHost Server = ServerHost.Start(0, AppHost.NewFolder("jalrano-server-"));
        /// <summary>
        /// The four outputs, indexed by run number (0 labels, 1 transfers, 2 checks, 3 codes). They
        /// are built once, on the first read of any run property, so the runs cost nothing until a
        /// fact needs them. With Lazy's default mode a failure is cached, so a failed run fails
        /// every fact that reads any run.
        /// </summary>
        private readonly Lazy<string[]> runs;

        public LabelScanRuns()
        {
            runs = new Lazy<string[]>(() =>
            {
                // The checks run is held in its own task so that the fourth run can be chained
                // after it while the other two go at the same time.
                var checks = Task.Run(() => Run(2, Checks));
                // The array order from WhenAll is the order of the tasks given, which is what
                // makes index 3 the continuation. Result blocks until all four are done, and an
                // assertion failing inside any Run surfaces here as an AggregateException.
                // ContinueWith runs whether or not the checks run succeeded.
                return Task.WhenAll(Task.Run(() => Run(0, Labels)), Task.Run(() => Run(1, Transfers)), checks, checks.ContinueWith(_ =>
                {
                    // 客户标签验证 now asks for a customer part and a trace code after the customer label; CL005-003 is registered for P005-01.
                    Server.Database.Execute("insert into SYS_FuncD values ('LabelScan_PartValid', 'IsValidCustPart', '1', ''), ('LabelScan_PartValid', 'IsCustBarcode', '1', ''); " +
                        "insert into CustomerLabel select '00000000-0005-000c-0000-000000000003', 'CL005-003', Site_ID, Customer_ID, Part_Code, UpdateTime from CustomerLabel where Code = 'CL005-001'");
                    // The settings rows are inserted only after the checks run has finished, so
                    // its 客户标签验证 steps still see the screen without the extra codes. The codes run
                    // then sees them, together with CL005-003, a copy of CL005-001's row under a
                    // new ID and code.
                    return Run(3, Codes);
                })).Result;
            });
        }

        /// <summary>
        /// Each of these four properties forces the same lazy computation, so reading any one of
        /// them waits for all four runs.
        /// </summary>
        public string LabelsRun => runs.Value[0];
        public string TransfersRun => runs.Value[1];
        public string ChecksRun => runs.Value[2];
        public string CodesRun => runs.Value[3];
        /// <summary>The Bluetooth printer of each run (a file of the device).</summary>
        public string Bluetooth(int run) => File.ReadAllText(Path.Combine(folders[run], "bluetooth", "BT005"));
        /// <summary>
        /// Joins every file the server wrote for the named printer, in file-name order. The folder
        /// is shared by all runs, so facts check for a piece with Contains rather than for the
        /// whole text.
        /// </summary>
        public string Printed(string printer) => string.Concat(Directory.GetFiles(Path.Combine(Server.DataFolder, "printers", printer)).OrderBy(f => f).Select(File.ReadAllText));
        /// <summary>
        /// Reads the shared database after all runs are done, so a query sees the combined effect
        /// of every script and must pick its rows by codes that only one run touches.
        /// </summary>
        public object Scalar(string sql) => Server.Database.Scalar(sql);

        /// <summary>
        /// The data folder of each run. Run sets it before the app starts, and Bluetooth reads it
        /// to find that run's device printer file.
        /// </summary>
        private readonly string[] folders = new string[4];

        /// <summary>
        /// Script of run 0. Each string is one command given to the app after the login and the
        /// opening of 标签扫描. A "screen &lt;name&gt;" command marks the point in the output that the
        /// facts read back with At or Between, so renaming a marker here means renaming it in the
        /// facts too.
        /// </summary>
        static readonly string[] Labels =
        {
            "tap 标签查询", "wait txtLabelID", "enter txtLabelID L005-0001", "wait TR2612010001", "screen label",
            "tap 操作历史", "wait row 1:", "screen history", "row trlListView 1", "wait FrmTranLabel", "screen transaction", "back",
            "wait row 1:", "tap 条码信息", "wait txtLabelID",
            "tap 打印", "wait 请选择打印机", "answer 服务:Printer1", "wait 1500", "tap 打印", "wait 请选择打印机", "answer 蓝牙:BT005", "wait 1500",
            "enter txtLabelID L005-0009", "wait 知道了", "screen out of stock", "answer 知道了", "wait 已出库", "screen out shown",
            "enter txtLabelID XX-404", "wait 不存在", "screen unknown label", "wait 2000", "back",
            "wait 标签扫描 (FrmMainDetail)", "tap 包装标签", "wait txtPackLabel", "enter txtPackLabel P005-02", "wait L005-0007", "screen pack",
            "row listView 1", "wait P005-02", "screen pack label", "back",
            "wait 包装标签 (FrmPackLabels)", "enter txtPackLabel P005-29",
            "wait (10 rows)", "tap 加载更多", "wait (20 rows)", "tap 加载更多", "wait (30 rows)", "tap 加载更多", "wait 2000", "screen pack full", "back",
            "wait 标签扫描 (FrmMainDetail)", "tap 库位标签", "wait txtLocation", "tap 4", "wait L005-B1", "row listView L005-B1", "row listView L005-B1",
            "wait L005-0018", "screen location", "enter txtLocation L005-29",
            "wait (10 rows)", "tap 加载更多", "wait (20 rows)", "tap 加载更多", "wait (30 rows)", "tap 加载更多", "wait 2000", "screen location full", "back",
            "wait 标签扫描 (FrmMainDetail)", "tap 仓库标签", "wait 点击查询", "tap 4", "wait W005-02", "row listView W005-02", "row listView W005-02",
            "wait 仓库标签 (FrmLabelWarehouse)", "tap 点击查询", "wait (30 rows)", "screen warehouse page", "tap 加载更多", "wait (35 rows)", "screen warehouse more",
            "tap 7", "wait P005-04", "row listView P005-02", "row listView P005-02", "wait 仓库标签 (FrmLabelWarehouse)",
            "tap 点击查询", "wait (1 rows)", "screen warehouse", "row listView 1", "wait LOT-C", "screen warehouse label", "back",
            "wait 仓库标签 (FrmLabelWarehouse)", "type 6 P005-99", "tap 点击查询", "wait 暂时没有数据", "wait 2000", "screen warehouse none",
            "type 3 W005-29", "type 6", "tap 点击查询", "wait (30 rows)", "tap 加载更多", "wait 2000", "screen warehouse full", "back",
            "wait 标签扫描 (FrmMainDetail)", "tap 物料标签", "wait txtCode", "enter txtCode L005-0017", "wait L005-0018", "screen part",
            "enter txtCode XYZ", "wait 请输入/扫描标准标签/物料", "screen part refused", "wait 物料标签 (FrmLabelPart)", "enter txtCode L005-2901",
            "wait (10 rows)", "tap 加载更多", "wait (20 rows)", "tap 加载更多", "wait (30 rows)", "tap 加载更多", "wait 2000", "screen part full", "back",
            "wait 标签扫描 (FrmMainDetail)", "tap 质检", "wait QC005-002", "screen inspections", "row listView QC005-002", "wait 质检单明细", "wait toolbar \"lock\"", "tap lock",
            "wait 锁定", "back", "wait 质检 (FrmInspectMaster)", "back", "wait 标签扫描 (FrmMainDetail)", "tap 质检", "wait QC005-001", "wait 1000", "screen locked",
            "row listView 1", "wait 质检单明细", "tap 2", "wait 合格",
            "screen passed", "back", "wait 质检 (FrmInspectMaster)", "tap 4", "wait (1 rows)", "screen quick pass", "tap 1", "wait 质检历史列表",
            "wait (2 rows)", "screen inspected",
        };

        /// <summary>
        /// Script of run 1: pallet binding at L005-A1, a cancelled pallet transfer, a split by
        /// quantity, a split by box count, a merge, and finally the 30-label pallet P005-29 paged
        /// to its end.
        /// </summary>
        static readonly string[] Transfers =
        {
            "tap 托盘绑定", "wait txtPallet", "tap 5", "wait L005-A1", "row listView L005-A1", "row listView L005-A1", "wait 托盘绑定 (FrmInPallet)",
            "enter txtPallet P005-03", "wait 托盘已绑定过外箱", "screen bound", "answer 是", "wait txtLabel = \"\" [focused]",
            "scan L005-0012", "watch 2000", "scan L005-0013", "watch 2000", "scan L005-0009", "watch 2000", "screen scanned",
            "tap 8", "wait FrmShowLabel", "wait L005-0008", "screen contents", "back",
            "wait 托盘绑定 (FrmInPallet)", "tap tbSubmit", "watch 2000", "screen submitted",
            "tap 5", "wait L005-A1", "row listView L005-A1", "row listView L005-A1", "wait 托盘绑定 (FrmInPallet)", "enter txtPallet P005-01",
            "wait txtLabel = \"\" [focused]", "scan L005-0014", "watch 2000", "tap tbCancel", "wait 确定要取消当前单据", "answer 确定", "watch 2000",
            "screen cancelled", "back",
            "wait 标签扫描 (FrmMainDetail)", "tap 标签拆分", "wait Mode1", "scan L005-0003", "wait 数量:30", "screen split scanned", "back",
            "wait 标签扫描 (FrmMainDetail)", "tap 标签拆分", "wait SPL", "wait 2000", "screen split reopened",
            "enter TxtInputNum 10", "wait 结果明细", "screen split rows", "tap 确认", "wait 标签拆分 (FrmSplitMerge)",
            "tap tbSubmit", "wait 请选择打印机", "answer 服务:Printer1", "wait 提交成功完成", "screen split done",
            "tap 历史", "wait row 2:", "screen split history", "row trlListView 1", "wait 重新打印标签", "tap 重新打印标签", "wait 请选择打印机",
            "answer 服务:Printer2", "wait 1500", "back", "back", "wait 标签拆分 (FrmSplitMerge)",
            "tap BtnChooseMode", "wait Mode2", "row listView Mode2", "row listView Mode2", "wait 按箱数拆分", "scan L005-0019", "wait 数量:10",
            "type TxtInputBoxCount 4", "tap tbSubmit", "wait 结果明细", "screen boxes", "tap 确认", "wait 标签拆分 (FrmSplitMerge)",
            "tap tbSubmit", "wait 请选择打印机", "answer 放弃打印", "wait 提交成功完成", "back",
            "wait 标签扫描 (FrmMainDetail)", "tap 标签合并", "wait label \"标签\"", "scan L005-0004", "wait 数量:5", "scan L005-0001", "wait 物料不同",
            "screen merge refused", "scan L005-0005", "wait label \"10\"", "screen merge scanned", "tap tbSubmit", "wait 确定要提交当前单据吗",
            "answer 确定提交", "wait 请选择打印机", "answer 服务:Printer2", "wait 提交成功完成", "screen merge done", "back",
            "wait 标签扫描 (FrmMainDetail)", "tap 托盘绑定", "wait txtPallet", "tap 5", "wait L005-A1", "row listView L005-A1", "row listView L005-A1",
            "wait 托盘绑定 (FrmInPallet)", "enter txtPallet P005-29", "wait 托盘已绑定过外箱", "answer 是", "wait txtLabel = \"\" [focused]", "tap 8",
            "wait (10 rows)", "tap 加载更多", "wait (20 rows)", "tap 加载更多", "wait (30 rows)", "tap 加载更多", "wait 2000", "screen pallet full",
        };

        /// <summary>
        /// Script of run 2: label availability, a source document scanned twice, customer label
        /// checks, and packing with box labels printed to the Bluetooth device of this run.
        /// </summary>
        static readonly string[] Checks =
        {
            "tap 标签有效期", "wait entry = \"1\"", "enter 5 3", "tap 9", "enter 8 备用", "enter 11 WL005-001", "wait 提交", "tap 提交", "wait 提交成功完成",
            "screen availability", "tap ×", "tap 提交", "wait !hud:", "screen availability cleared",
            "enter 11 WL005-999", "wait 不存在", "screen availability unknown", "back",
            "wait 标签扫描 (FrmMainDetail)", "tap 来源单据扫描", "wait txtReqNumber = \"\" [focused]", "enter txtReqNumber DN005-001", "wait 扫描完成", "screen order",
            "tap 1", "wait FrmScan", "camera DN005-001", "wait 选择拒收原因", "screen order refused", "answer 数量不符", "wait 数量不符", "tap 确认",
            "wait 操作完成", "screen order reason", "back",
            "wait 标签扫描 (FrmMainDetail)", "tap 客户标签验证", "wait 今天登记", "wait toolbar \"scanlable\"", "wait !hud:", "enter 8 C005-01", "wait txtLabel = \"\" [focused]",
            "enter txtLabel L005-0010", "wait P005-01", "enter txtPLabel CL005-001", "wait 验证通过", "screen valid",
            "enter txtLabel L005-0011", "wait P005-02", "enter txtPLabel CL005-002", "wait FrmShowLabelAlert", "screen mismatch", "tap 放弃",
            "wait 客户标签验证 (FrmPartValid)", "enter txtLabel L005-0009", "wait FrmShowLabelAlert", "screen invalid", "tap 放弃", "back",
            // 装箱打印 loads its settings (the movement code of its boxes) after it shows: the first scan waits for them.
            "wait 标签扫描 (FrmMainDetail)", "tap 装箱打印", "wait 检验标签", "wait !hud:", "wait 2000", "enter 3 PID005-01", "wait 装箱成功", "screen packed",
            // After 整箱完成 the page still prints the box label, and drops a scan while it is busy: the next scan waits.
            "enter 3 PID005-02", "wait 整箱完成", "screen box done", "wait 3000", "enter 3 PID005-02", "wait 已装箱", "screen packed again",
            "enter 3 PID005-03", "wait 装箱成功", "tap ✎", "enter 6 1", "wait 确定更改并打印", "answer 确定更改", "wait 1500", "screen smaller box",
        };

        /// <summary>
        /// Script of run 3, which starts only after the settings inserted for it. A customer label
        /// now asks for a customer part and a trace code, the entry numbered 20 receiving each in
        /// turn.
        /// </summary>
        static readonly string[] Codes =
        {
            "tap 客户标签验证", "wait 今天登记", "wait toolbar \"scanlable\"", "wait !hud:", "enter 8 C005-01", "wait txtLabel = \"\" [focused]",
            "enter txtLabel L005-0016", "wait P005-01", "screen codes label", "tap scanlable", "wait FrmScan", "camera CL005-404", "wait 未登记", "screen codes unregistered",
            "enter txtPLabel CL005-003", "wait 20. entry = \"\" [focused]", "enter 20 CP-OLD", "wait label \"CP-OLD\"", "tap 取消",
            "enter 8 C005-01", "wait txtLabel = \"\" [focused]", "enter txtLabel L005-0016", "wait P005-01", "enter txtPLabel CL005-003",
            "wait 20. entry = \"\" [focused]", "screen codes asked again", "enter 20 CP-NEW", "wait label \"CP-NEW\"", "enter 20 TR-1", "wait 验证通过", "screen codes valid",
        };

        /// <summary>
        /// Runs one script in a new app data folder against the shared server and returns
        /// everything the app printed. The assertions in here make every fact reading this run fail
        /// if the app exited badly, crashed or printed an error line.
        /// </summary>
        private string Run(int run, string[] commands)
        {
            // Stored before the app starts so that Bluetooth(run) can find the folder.
            var data = folders[run] = AppHost.NewFolder();
            Directory.CreateDirectory(Path.Combine(data, "bluetooth"));
            // The device file exists and is empty from the start, so reading it gives "" instead
            // of throwing when a run prints nothing to Bluetooth.
            File.WriteAllText(Path.Combine(data, "bluetooth", "BT005"), "");
            // Every script is prefixed with the same login and the opening of 标签扫描, waiting for
            // 标签查询 to show, so each script begins on that screen.
            var (output, exit) = AppHost.Run(data, AppHost.LaunchQuery(Server.Port),
                AppHost.Login("admin", "admin123").Concat(new[] { "tap 标签扫描", "wait 标签查询" }).Concat(commands).ToArray());
            Assert.Equal(0, exit);
            Assert.DoesNotContain("crash:", output);
            // Output lines starting with "! " count as a failure of the run just as "crash:" does.
            Assert.DoesNotContain("\n! ", output);
            return output;
        }

        /// <summary>What the screen printed from the command <paramref name="from"/> up to the command "screen <paramref name="marker"/>" (the messages shown for a moment).</summary>
        public static string Between(string output, string from, string marker)
        {
            // The end is the first "> screen marker" line. The start is the last echoed "from"
            // command before it, so for a command that repeats, such as "tap 加载更多", the slice
            // begins at the occurrence nearest the marker. Math.Max keeps a missing marker (-1)
            // from being passed to LastIndexOf as its start, and the assertion below reports it
            // instead.
            int end = output.IndexOf("> screen " + marker + "\n", StringComparison.Ordinal), at = output.LastIndexOf("> " + from + "\n", Math.Max(end, 0), StringComparison.Ordinal);
            // Both commands must be found, with the start before the end; otherwise the whole
            // output is shown in the failure message.
            Assert.True(at >= 0 && end > at, "no " + from + " .. screen " + marker + " in:\n" + output);
            // The slice begins at the from command and stops just before the screen command, so it
            // holds what was shown while the step ran, including toasts and alerts that are gone
            // by the time of the screen dump.
            return output.Substring(at, end - at);
        }

        /// <summary>What the screen printed after the command "screen <paramref name="marker"/>".</summary>
        public static string At(string output, string marker)
        {
            // The trailing "\n" makes the marker exact: looking for "screen pack" does not stop at
            // "screen pack label" or "screen pack full".
            int at = output.IndexOf("> screen " + marker + "\n", StringComparison.Ordinal);
            Assert.True(at >= 0, "no screen " + marker + " in:\n" + output);
            // The slice ends where the next echoed command begins, or at the end of the output for
            // the last marker, so it holds only that one screen dump.
            int end = output.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// Every fact reads the outputs of the one LabelScanRuns fixture, so the app runs happen once
    /// for the whole class.
    /// </summary>
    public class LabelScanTests : IClassFixture<LabelScanRuns>
    {
        private readonly LabelScanRuns runs;

        public LabelScanTests(LabelScanRuns runs)
        {
            this.runs = runs;
        }

        static string At(string output, string marker) => LabelScanRuns.At(output, marker);

        // ---------------------------------------------------------------- labels and queries

        [Fact]
        public void A_label_is_looked_up_with_its_part_location_and_last_transfer()
        {
            var label = At(runs.LabelsRun, "label");
            Assert.Contains("entry txtLabelID", label);
            // Each text is quoted because the screen dump prints a control's text between quotes.
            // Quoting keeps "10" from matching inside TR2612010001 or another longer value.
            foreach (var text in new[] { "\"P005-01\"", "\"  轴承座\"", "\"L005-A1\"", "\"  成品区A1\"", "\"W005-01\"", "\"在库\"", "\"10\"", "\"TR2612010001\"", "\"（PAL）\"", "\"LOT-A\"" })
                Assert.Contains(text, label);
            Assert.Contains("tab \"操作历史\"", label);
        }

        [Fact]
        public void The_history_tab_lists_the_labels_transfers_and_opens_one()
        {
            // The history tab is read right after "tap 操作历史", and its first row must be the
            // transfer that put L005-0001 at L005-A1.
            Assert.Contains("row 1: 单据：TR2612010001 | PAL | 已提交 | 标签：L005-0001 | 10 | 从：L005-A2 | 至：L005-A1", At(runs.LabelsRun, "history"));
            var transaction = At(runs.LabelsRun, "transaction");
            Assert.Contains("(FrmTranLabel) ==", transaction);
            Assert.Contains("label \"  已提交  \"", transaction);
            Assert.Contains("label \"至：L005-A1\"", transaction);
        }

        [Fact]
        public void A_label_is_printed_by_a_server_printer_and_by_a_bluetooth_printer()
        {
            // Printer1 was chosen with "answer 服务:Printer1". The split in the transfers run also
            // prints to Printer1, and Contains allows for that.
            Assert.Contains("L005-0001\tTR2612010001\tPAL", runs.Printed("Printer1"));
            // The Bluetooth printer gets the function's format: the report of the label's row, as the server renders it.
            Assert.Contains("L005-0001\tTR2612010001\tPAL", runs.Bluetooth(0));
        }

        [Fact]
        public void A_label_out_of_stock_is_said_and_still_shown()
        {
            // The alert is read at "screen out of stock", before it is answered. The next marker
            // shows the label is still displayed with 已出库 afterwards.
            Assert.Contains("alert: 系统提醒 | 标签L005-0009不在库存中（已出库） | buttons: 知道了", At(runs.LabelsRun, "out of stock"));
            Assert.Contains("label \"已出库\"", At(runs.LabelsRun, "out shown"));
        }

        [Fact]
        public void An_unknown_label_is_said_not_shown_by_a_message_key()
        {
            // The message is only shown for a moment, so it is read from the slice between the
            // entry and the marker, not from the screen dump.
            var unknown = LabelScanRuns.Between(runs.LabelsRun, "enter txtLabelID XX-404", "unknown label");
            AppHost.Message("标签或物料XX-404不存在", unknown);
            // The raw text NotContent must not reach the screen.
            Assert.DoesNotContain("NotContent", unknown);
        }

        [Fact]
        public void The_labels_on_a_pallet_with_their_total_and_one_opened()
        {
            var pack = At(runs.LabelsRun, "pack");
            // 15 PCS is the pallet's total over its two rows; row 1 alone is 5 PCS.
            Assert.Contains("label \"15  PCS\"", pack);
            Assert.Contains("row 1: 标签：L005-0006 | 状态：在库 | 5PCS | 物料：P005-02 端盖", pack);
            Assert.Contains("row 2: 标签：L005-0007", pack);
            Assert.Contains("label \"木托盘\"", At(runs.LabelsRun, "pack label"));
        }

        [Fact]
        public void The_stock_labels_of_a_location_chosen_from_the_users_locations()
        {
            // The location is picked in the script from the user's locations (tap 4, then the
            // L005-B1 row), and the entry shows the one chosen.
            var location = At(runs.LabelsRun, "location");
            Assert.Contains("entry txtLocation = \"L005-B1\"", location);
            Assert.Contains("list listView (4 rows)", location);
            Assert.Contains("label \"95  PCS\"", location);
        }

        [Fact]
        public void The_stock_labels_of_a_warehouse_and_part_open_by_their_code()
        {
            var warehouse = At(runs.LabelsRun, "warehouse");
            Assert.Contains("list listView (1 rows)", warehouse);
            Assert.Contains("row 1: 标签：L005-0015", warehouse);
            // The warehouse total prints with two decimals (5.00), unlike the PCS totals of the
            // other screens.
            Assert.Contains("label \"5.00\"", warehouse);
            // The row opens its label (by code): the label of L005-0015 is shown.
            var label = At(runs.LabelsRun, "warehouse label");
            // Opening row 1 shows L005-0015's own label, read here by its lot and location.
            Assert.Contains("label \"LOT-C\"", label);
            Assert.Contains("label \"L005-B1\"", label);
        }

        [Fact]
        public void The_stock_labels_of_a_warehouse_are_paged_and_a_query_without_labels_totals_nothing()
        {
            var page = At(runs.LabelsRun, "warehouse page");
            // The first page holds 30 rows and offers 加载更多.
            Assert.Contains("list listView (30 rows)", page);
            Assert.Contains("button listViewMore \"加载更多\"", page);
            var more = At(runs.LabelsRun, "warehouse more");
            // After one more page there are 35 rows and no 加载更多: the last page was short, so the
            // button goes.
            Assert.Contains("list listView (35 rows)", more);
            Assert.DoesNotContain("加载更多", more);
            // A query without labels still shows its total, the entry numbered 9 after the 总计：
            // label reading 0.
            Assert.Contains("label \"总计：\"\n  9. label \"0\"", At(runs.LabelsRun, "warehouse none"));
        }

        [Fact]
        public void More_after_a_full_last_page_keeps_the_rows_and_the_total()
        {
            // P005-29, L005-29, W005-29 and P005-05 hold exactly 30 labels: the page after the last is empty and only hides 加载更多
            // (the pallet's label list, opened from 托盘绑定, has no total).
            foreach (var (output, marker, total) in new[] { (runs.LabelsRun, "pack full", "30  PCS"), (runs.LabelsRun, "location full", "30  PCS"),
                (runs.LabelsRun, "warehouse full", "30.00"), (runs.LabelsRun, "part full", "30  PCS"), (runs.TransfersRun, "pallet full", null) })
            {
                // Each case taps 加载更多 three times. The first two taps bring 20 and then 30 rows,
                // and the third finds nothing more.
                var full = At(output, marker);
                Assert.Contains("list listView (30 rows)", full);
                if (total != null)
                    Assert.Contains("label \"" + total + "\"", full);
                Assert.DoesNotContain("加载更多", full);
                // Between starts at the last "tap 加载更多" before the marker, the tap that found
                // nothing. That empty page must not show the empty-list message over rows already
                // shown.
                Assert.DoesNotContain("暂时没有数据", LabelScanRuns.Between(output, "tap 加载更多", marker));
            }
        }

        [Fact]
        public void The_stock_labels_of_the_part_of_a_scanned_label_and_a_code_that_is_neither()
        {
            var part = At(runs.LabelsRun, "part");
            // The scanned label L005-0017 brings up the stock labels of its part, P005-04: two
            // rows totalling 80 PCS, 50 of them on this label.
            Assert.Contains("list listView (2 rows)", part);
            Assert.Contains("row 1: 标签：L005-0017 | 50PCS | 物料：P005-04 垫片", part);
            Assert.Contains("label \"80  PCS\"", part);
            // XYZ is neither a label nor a part, and the entry's prompt is shown.
            Assert.Contains("请输入/扫描标准标签/物料", At(runs.LabelsRun, "part refused"));
        }

        [Fact]
        public void Inspections_are_passed_in_their_detail_or_from_the_list_and_then_listed_in_the_history()
        {
            Assert.Contains("row 1: 待检 | 标签：L005-0001 | 物料编码：P005-01 | QC005-001", At(runs.LabelsRun, "inspections"));
            Assert.Contains("label \"合格\"", At(runs.LabelsRun, "passed"));
            Assert.Contains("row 1: 合格 | 标签：L005-0001", At(runs.LabelsRun, "quick pass"));
            var history = At(runs.LabelsRun, "inspected");
            Assert.Contains("row 2: 合格 | 标签：L005-0002", history);
            // QC005-002 is closed in the database, and the trace of L005-0002 stores its pass as
            // the string "2".
            Assert.Equal("Close", runs.Scalar("select Status from QCS_InspectMaster where Number = 'QC005-002'"));
            // The value is compared as a string because that is how the scalar comes back for this
            // column.
            Assert.Equal("2", runs.Scalar("select IsPass from QCS_TraceMaster where LabelID = 'L005-0002'"));
        }

        [Fact]
        public void A_locked_inspection_stays_in_the_open_list_as_locked()
        {
            // QC005-002 was locked earlier in the script and still appears in the open list,
            // marked 锁定 rather than removed.
            Assert.Contains("row 2: 锁定 | 标签：L005-0002 | 物料编码：P005-01 | QC005-002", At(runs.LabelsRun, "locked"));
        }

        // ---------------------------------------------------------------- transfers

        [Fact]
        public void Labels_are_put_on_a_pallet_at_a_location_and_the_transfer_submitted()
        {
            var output = runs.TransfersRun;
            Assert.Contains("alert: 托盘已绑定过外箱，是否继续绑定？", At(output, "bound"));
            // The toasts of the three scans are read from the slice after the bound-pallet alert
            // is answered, because they vanish before the next screen dump.
            var scanned = LabelScanRuns.Between(output, "answer 是", "scanned");
            Assert.Contains("toast: L005-A2 (木质) [蓝色]", scanned);
            Assert.Contains("toast: 品号:P005-01\n品名:轴承座\n数量:10 PCS\n储位:L005-A2\n批号:LOT-A", scanned);
            Assert.Contains("toast: 标签[L005-0009]不在库存中", scanned);
            var contents = At(output, "contents");
            Assert.Contains("(FrmShowLabel) ==", contents);
            Assert.Contains("L005-0008", contents);
            Assert.Contains("toast: 提交成功完成，可继续操作！", LabelScanRuns.Between(output, "tap tbSubmit", "submitted"));
            // Only two labels end up on P005-03 at L005-A1. L005-0009 was refused as not in stock.
            // The count is converted because the database may return another integer type.
            Assert.Equal(2L, Convert.ToInt64(runs.Scalar("select count(1) from VB_Label v join Packlabel pk on pk.ID = v.Packlabel_ID "
                + "where pk.Code = 'P005-03' and v.Loc_Code = 'L005-A1' and v.Code in ('L005-0012', 'L005-0013')")));
            // The refused label was not bound to any pallet.
            Assert.Null(runs.Scalar("select Packlabel_ID from Label where Code = 'L005-0009'"));
        }

        [Fact]
        public void A_pallet_transfer_is_cancelled_and_its_label_stays()
        {
            Assert.Contains("toast: 单据已经取消，可继续操作！", LabelScanRuns.Between(runs.TransfersRun, "answer 确定", "cancelled"));
            // The transfer header of P005-01 is marked cancelled.
            Assert.Equal(1L, Convert.ToInt64(runs.Scalar("select IsCancel from TransHeader th join Packlabel pk on pk.ID = th.Packlabel_ID where pk.Code = 'P005-01'")));
            // L005-0014, scanned into the cancelled transfer, is on no pallet and keeps its old
            // location, L005-A2.
            Assert.Equal("L005-A2", runs.Scalar("select Loc_Code from VB_Label where Code = 'L005-0014' and Packlabel_ID is null"));
        }

        [Fact]
        public void A_label_is_split_in_two_and_the_new_labels_printed()
        {
            Assert.Contains("label \"30\"", At(runs.TransfersRun, "split scanned"));
            var rows = At(runs.TransfersRun, "split rows");
            // Entering 10 on a label of 30 gives two rows: 10, then the remaining 20.
            Assert.Contains("row 1: 标签：1 |    数量： | 10 | -", rows);
            Assert.Contains("row 2: 标签：2 |    数量： | 20 | -", rows);
            Assert.Contains("提交成功完成", At(runs.TransfersRun, "split done"));
            // The split of L005-0003 is taken as the lowest-numbered SPL transaction. Its new
            // labels are coded from that number.
            var number = (string)runs.Scalar("select Number from TransHeader th join MoveType mt on mt.ID = th.MoveType_ID where mt.Code = 'SPL' order by Number limit 1");
            // The new labels number-1 and number-2 hold 10 and 20, in code order, together the 30
            // of L005-0003.
            Assert.Equal("10.0,20.0", runs.Scalar($"select group_concat(Qty, ',') from (select Qty from Label where Code like '{number}-%' order by Code)"));
            Assert.Equal("005-3", runs.Scalar("select LabelStatus_Code from VB_Label where Code = 'L005-0003'"));
            // Printer1 was answered for this split, so the second new label is among Printer1's
            // files.
            Assert.Contains(number + "-2", runs.Printed("Printer1"));
        }

        [Fact]
        public void A_reopened_split_shows_the_quantity_and_lot_of_its_label()
        {
            var reopened = LabelScanRuns.Between(runs.TransfersRun, "tap 标签拆分", "split reopened");
            // Reopening 标签拆分 shows the label from the first visit, L005-0003 with 30 PCS and lot
            // LOT-A.
            Assert.Contains("数量:30 PCS", reopened);
            Assert.Contains("批号:LOT-A", reopened);
        }

        [Fact]
        public void A_reopened_split_takes_a_quantity()
        {
            // The quantity entry is empty when the split is reopened, ready for the 10 entered
            // next.
            Assert.Contains("entry TxtInputNum = \"\"\n", At(runs.TransfersRun, "split reopened"));
        }

        [Fact]
        public void Splits_are_listed_in_the_history_and_printed_again()
        {
            var history = At(runs.TransfersRun, "split history");
            Assert.Contains("(FrmSplitMergeHist) ==", history);
            Assert.Contains("label \"今日：2\"", history);
            // The history row goes from the split label to the SPL move.
            Assert.Contains("| 从：L005-0003 | 至：SPL", history);
            // The reprint from the history went to Printer2, as answered in the script.
            Assert.Contains("L005-0003 拆分", runs.Printed("Printer2"));
        }

        [Fact]
        public void A_label_is_split_by_a_box_count_the_last_box_taking_the_rest()
        {
            var boxes = At(runs.TransfersRun, "boxes");
            Assert.Contains("(4 rows)", boxes);
            // L005-0019 holds 10 split into 4 boxes: each of the first three takes 2, and the last
            // takes the rest, 10 − 3 × 2 = 4.
            Assert.Contains("row 3: 标签：3 |    数量： | 2 | -", boxes);
            Assert.Contains("row 4: 标签：4 |    数量： | 4 | -", boxes);
            // All four new labels carry L005-0019's split note.
            Assert.Equal(4L, Convert.ToInt64(runs.Scalar("select count(1) from Label where LabelCSInfo = 'L005-0019 拆分'")));
        }

        [Fact]
        public void Labels_of_one_part_are_merged_into_one_and_a_label_of_another_part_refused()
        {
            // L005-0001 is of another part than L005-0004, so it is refused and leaves the scanned
            // quantity at 5.
            Assert.Contains("标签[L005-0001]与已扫描标签物料不同", At(runs.TransfersRun, "merge refused"));
            Assert.Contains("label \"10\"", At(runs.TransfersRun, "merge scanned"));
            Assert.Contains("提交成功完成", At(runs.TransfersRun, "merge done"));
            // L005-0004 (5) and L005-0005 (5) make one new label of 10 that carries both codes in
            // its note.
            Assert.Equal(10.0, runs.Scalar("select Qty from Label where LabelCSInfo = 'L005-0004,L005-0005 合并'"));
            // The merged source L005-0005 is left with quantity 0.
            Assert.Equal(0.0, runs.Scalar("select Qty from Label where Code = 'L005-0005'"));
            Assert.Contains("L005-0004,L005-0005 合并", runs.Printed("Printer2"));
        }

        // ---------------------------------------------------------------- checks

        [Fact]
        public void A_labels_availability_is_registered_and_an_unknown_label_said()
        {
            Assert.Contains("标签[WL005-001]提交成功完成，可继续操作！", At(runs.ChecksRun, "availability"));
            // The entry numbered 5 received 3 and the entry numbered 8 received 备用, so the detail
            // row stores 3 days and that remark, under a master whose number starts with LA.
            Assert.Equal(3L, Convert.ToInt64(runs.Scalar("select d.Day from WMS_LabelAvailabilityDetail d join WMS_LabelAvailabilityMaster m on m.ID = d.MID "
                + "where d.LabelID = 'WL005-001' and d.Remark = '备用' and m.Number like 'LA%'")));
            Assert.Contains("标签[WL005-999]不存在", At(runs.ChecksRun, "availability unknown"));
        }

        [Fact]
        public void A_cleared_label_is_not_submitted_again()
        {
            // After × clears the label, a second 提交 must not report a submit of an empty label.
            Assert.DoesNotContain("标签[]提交成功", LabelScanRuns.Between(runs.ChecksRun, "tap ×", "availability cleared"));
            // No detail row with an empty label was stored.
            Assert.Equal(0L, Convert.ToInt64(runs.Scalar("select count(1) from WMS_LabelAvailabilityDetail where LabelID = ''")));
        }

        [Fact]
        public void A_source_document_is_counted_once_and_a_second_scan_refused_with_a_reason()
        {
            Assert.Contains("label \"单据DN005-001扫描完成\"", At(runs.ChecksRun, "order"));
            // The second scan of DN005-001, by camera, is refused and asks for a reason before
            // anything is recorded.
            Assert.Contains("action sheet: 选择拒收原因 | buttons: 破损 / 数量不符 / 其它", At(runs.ChecksRun, "order refused"));
            var reason = At(runs.ChecksRun, "order reason");
            Assert.Contains("label \"操作完成\"", reason);
            Assert.Contains("label \"2\"", reason);
            // The refused scan is kept as an unsuccessful history row with the chosen reason.
            Assert.Equal("数量不符", runs.Scalar("select Reason from OrderHeaderHis where Number = 'DN005-001' and IsSuccess = 0"));
        }

        [Fact]
        public void A_customer_label_matches_an_internal_label_a_mismatch_sounds_the_alarm_and_stays_in_an_alert()
        {
            // The slice starts at the customer label, so the sound played for a passed check is
            // caught as well as the label.
            var valid = LabelScanRuns.Between(runs.ChecksRun, "enter txtPLabel CL005-001", "valid");
            Assert.Contains("label \"CL005-001 ：验证通过\"", valid);
            Assert.Contains("sound: played", valid);
            var mismatch = At(runs.ChecksRun, "mismatch");
            Assert.Contains("== FrmShowLabelAlert [popup] ==", mismatch);
            Assert.Contains("row 1: CL005-002 | CL005-002 ：客户标签与内部标签物料不一致", mismatch);
            Assert.Contains("L005-0009 | 内部标签无效或不在本地点库存", At(runs.ChecksRun, "invalid"));
            // The mismatch is stored with its scanned text and the key PartNotMatch.
            Assert.Equal("PartNotMatch", runs.Scalar("select Msg from LabelValid where ScanText = 'CL005-002'"));
        }

        [Fact]
        public void With_extra_codes_a_scanned_customer_label_is_checked_first_and_a_cancel_asks_for_every_code_again()
        {
            // The camera scan of an unregistered label is refused before any code is asked for.
            Assert.Contains("label \"客户标签CL005-404未登记\"", At(runs.CodesRun, "codes unregistered"));
            // The field is titled by the first code asked for, the customer part, and is so again after the cancel.
            Assert.Contains("label \"客户物料\"", At(runs.CodesRun, "codes label"));
            Assert.Contains("label \"客户物料\"", At(runs.CodesRun, "codes asked again"));
            // After the cancel, CP-NEW is the customer part again and TR-1 the trace code: the check goes only after both.
            Assert.Contains("label \"CL005-003 ：验证通过\"", At(runs.CodesRun, "codes valid"));
        }

        [Fact]
        public void Pieces_are_packed_into_boxes_a_full_box_printed_and_a_box_made_smaller_printed()
        {
            // PID005-01 goes into the first box.
            Assert.Contains("row 1: 检验标签编码：PID005-01", At(runs.ChecksRun, "packed"));
            Assert.Contains("label \"整箱完成，箱标签已打印\"", At(runs.ChecksRun, "box done"));
            Assert.Contains("label \"检验标签已装箱\"", At(runs.ChecksRun, "packed again"));
            // Run 2 is the checks run, whose device received the box labels. Carriage returns are
            // dropped so the expected line breaks match.
            var printed = runs.Bluetooth(2).Replace("\r", "");
            // The box label of the first box, completed by PID005-02, names the box and then its
            // part.
            Assert.Contains("BOX BXWO005-001-01\nP005-03", printed);
            Assert.Contains("BOX BXWO005-001-02\nP005-03", printed);
            // The second box, holding PID005-03, was changed to 1 piece ("enter 6 1") and printed,
            // so it is closed with SNP 1.
            Assert.Equal(1L, Convert.ToInt64(runs.Scalar("select SNP from WMS_PrintMaster where Number = 'BXWO005-001-02' and Status = 'Close'")));
        }
    }
}
