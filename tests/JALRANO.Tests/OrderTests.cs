// Part 008 Order: the jobs of 单据 → 报料调整 (FrmOrderHeaderBLTZList and its edit pages), 报损申请 (FrmOrderHeaderBSSQList) and
// 单据储位绑定 (FrmOrderLoc), each from the program's start, against one server stand-in: one app run carries them all (each fact
// reads its slice).
extern alias server;
using System;
using System.Linq;
using server::JALRANO.Server;
using Xunit;

namespace JALRANO.Tests
{
    /// <summary>
    /// Fixture that xUnit builds once for all facts of OrderTests. It owns one server and one
    /// lazily started app run, so every fact reads slices of the same output. A fact that queries
    /// the database sees the state after the whole script, not after its own slice.
    /// </summary>
    public sealed class OrderRuns : IDisposable
    {
        /// <summary>
        /// Started in the field initializer, so the server is up before the constructor builds the
        /// lazy run. Run reads its Port, and the facts query its Database.
        /// </summary>
        public readonly ServerHost Server = ServerHost.Start(0, AppHost.NewFolder("jalrano-server-"));
        /// <summary>
        /// Lazy, so the app runs only when a fact first reads Jobs. The default Lazy&lt;T&gt; mode
        /// runs the factory at most once and caches a thrown exception. A failed run therefore
        /// fails every fact with the same assertion.
        /// </summary>
        private readonly Lazy<string> jobs;

        public OrderRuns()
        {
            // The script is one ordered sequence. Each wait follows the action whose result it
            // needs, and each "screen …" command is a marker that facts use as a slice bound.
            // Renaming or reordering a command breaks the facts that slice on it. Later jobs rely
            // on earlier ones: the damage report saved under 报损申请 is offered again in the 单据储位绑定
            // orders list.
            jobs = new Lazy<string>(() => Run(
                // 报料调整: the list, its next page, a camera scan, a typed number.
                "tap 报料调整", "wait 加载更多", "screen list", "tap 加载更多", "wait BLTZ008-001", "screen more",
                "tap image scanlable.png", "wait FrmScan", "camera BLTZ008-004", "wait (1 rows)", "screen scanned",
                "type 3 BLTZ008-001", "tap image ic_successstatus.png", "wait 首批报料",
                // An adjustment opened: line 2 deleted, line 1 edited, a material of the work order added, closed and saved.
                "row qualityList 1", "wait 来料不良", "screen open", "tap 26", "wait 确定删除吗", "answer 确定删除", "wait 操作成功",
                "wait FrmOrderHeaderBLTZEdit", "tap 编辑", "wait FrmOrderHeaderBLTZDetailEdit", "type 5 8", "tap 确认", "wait FrmOrderHeaderBLTZEdit",
                "tap 新建明细", "wait FrmOrderHeaderBLTZDetailEdit", "tap 3", "wait 螺丝", "row listView 螺丝", "row listView 螺丝",
                "wait FrmOrderHeaderBLTZDetailEdit", "tap 确认", "wait 原因代码不能为空", "wait FrmOrderHeaderBLTZDetailEdit",
                "tap 9", "wait 超领退回", "row listView 超领退回", "row listView 超领退回", "wait FrmOrderHeaderBLTZDetailEdit",
                "tap 确认", "wait FrmOrderHeaderBLTZEdit", "screen lines", "tap 3", "wait 选择状态", "answer 关闭", "tap 保存", "wait 保存成功",
                "screen edited", "wait FrmOrderHeaderBLTZEdit", "back", "wait FrmOrderHeaderBLTZList",
                // A new adjustment: its source work order, location, reason and a line scanned from a label.
                "tap 新建", "wait 状态：  保存", "screen new", "tap 保存", "wait 来源单据[]无效", "wait FrmOrderHeaderBLTZEdit",
                "enter txtLinkOrder_Number WO008-404", "wait 来源单据无效", "wait FrmOrderHeaderBLTZEdit",
                "tap btnLinkOrder", "wait WO008-001", "screen work orders", "row listView 1", "row listView 1", "wait L008-X1",
                "tap 10", "wait 一线线边仓", "screen locations", "row listView 1", "row listView 1", "wait FrmOrderHeaderBLTZEdit",
                "tap 保存", "wait 原因代码不能为空", "wait FrmOrderHeaderBLTZEdit",
                "tap 19", "wait 生产退料", "row listView 生产退料", "row listView 生产退料", "wait FrmOrderHeaderBLTZEdit", "type 21 线边退回",
                "tap 新建明细", "wait FrmOrderHeaderBLTZDetailEdit", "enter 2 X008-9", "wait 请输入/扫描标准标签/物料", "wait FrmOrderHeaderBLTZDetailEdit",
                "enter 2 L008-0001", "wait P008-03", "screen label", "tap 确认", "wait 数量不允许为0", "wait FrmOrderHeaderBLTZDetailEdit",
                "type 5 12.5", "tap 8", "wait 超领退回", "row listView 超领退回", "row listView 超领退回", "wait FrmOrderHeaderBLTZDetailEdit",
                "tap 确认", "wait FrmOrderHeaderBLTZEdit", "tap 保存", "wait 保存成功", "screen saved",
                "wait FrmOrderHeaderBLTZEdit", "back", "wait FrmOrderHeaderBLTZList", "back",
                // 报损申请: the list, a number not found, a camera scan, one opened, a new one saved.
                "wait 报损申请", "tap 报损申请", "wait BSSQ008-001", "screen damage reports", "type 3 BSSQ008-404",
                "tap image ic_successstatus.png", "wait 暂时没有数据", "screen no report", "tap image scanlable.png", "wait FrmScan",
                "camera BSSQ008-001", "wait 包装破损", "tap 编辑", "wait FrmOrderHeaderBLTZEdit", "screen report", "back",
                "wait FrmOrderHeaderBSSQList", "tap 新建", "wait 状态：  保存", "tap 10", "wait 一线线边仓", "row listView 1", "row listView 1",
                "wait FrmOrderHeaderBLTZEdit", "type 18 退回报损", "tap 新建明细", "wait FrmOrderHeaderBLTZDetailEdit", "enter 2 L008-0001",
                "wait P008-03", "type 5 3", "tap 确认", "wait FrmOrderHeaderBLTZEdit", "tap 保存", "wait 保存成功", "screen report saved",
                "wait FrmOrderHeaderBLTZEdit", "tap 3", "wait 选择状态", "answer 已发布", "tap 保存", "wait 保存成功", "screen report saved again",
                "wait FrmOrderHeaderBLTZEdit", "back", "wait FrmOrderHeaderBSSQList", "back",
                // 单据储位绑定: orders scanned, locations bound and removed.
                "wait 单据储位绑定", "tap 单据储位绑定", "wait FrmOrderLoc", "wait toolbar \"scanlable\"", "wait !hud:", "enter 3 BSSQ008-404", "wait 不存在", "screen unknown order",
                "enter 3 BSSQ008-001", "wait 请扫描库位", "screen order", "enter 7 L008-Z9", "wait 库位L008-Z9不存在", "screen unknown location",
                "enter 7 L008-A1", "wait 已绑定单据", "screen bound already", "enter 7 L008-A2", "wait 已绑定库位", "screen bound",
                "tap 10", "wait (1 rows)", "screen removed", "tap 4", "wait BSSQ008-001", "screen orders", "row listView BSSQ008-001", "row listView BSSQ008-001",
                "wait 请扫描库位", "screen picked", "tap 5", "wait 1000", "tap scanlable", "wait FrmScan", "camera BSSQ008-001",
                "wait 请扫描库位", "screen scanned order"));
        }

        /// <summary>
        /// The first read runs the whole script; later reads return the cached output.
        /// </summary>
        public string Jobs => jobs.Value;

        /// <summary>
        /// Every script is prefixed with an admin login, a tap on 单据 and a wait for 报料调整, so the
        /// given commands start on that menu. The app runs in a new data folder against the shared
        /// server. A non-zero exit or any "crash:" text fails the run, and with it every fact that
        /// shares it.
        /// </summary>
        private string Run(params string[] commands)
        {
            var (output, exit) = AppHost.Run(AppHost.NewFolder(), AppHost.LaunchQuery(Server.Port),
                AppHost.Login("admin", "admin123").Concat(new[] { "tap 单据", "wait 报料调整" }).Concat(commands).ToArray());
            Assert.Equal(0, exit);
            Assert.DoesNotContain("crash:", output);
            return output;
        }

        /// <summary>
        /// xUnit disposes the fixture after the last fact of the class, which stops the server.
        /// </summary>
        public void Dispose()
        {
            Server.Dispose();
        }
    }

    /// <summary>
    /// The facts never run commands; they only read the shared output and database, so their order
    /// does not matter.
    /// </summary>
    public class OrderTests : IClassFixture<OrderRuns>
    {
        private readonly OrderRuns runs;

        public OrderTests(OrderRuns runs)
        {
            this.runs = runs;
        }

        /// <summary>
        /// Reads the output from one script command to another. Both bounds must be commands that
        /// appear in the script in that order.
        /// </summary>
        private string Slice(string from, string to) => LabelCntRuns.Slice(runs.Jobs, from, to);
        /// <summary>
        /// Queries the database after the whole run. For example, BLTZ008-001 reads Close because
        /// of the status picked late in its edit.
        /// </summary>
        private object Scalar(string sql) => runs.Server.Database.Scalar(sql);

        [Fact]
        public void Stock_adjustments_of_the_site_page_by_page_scanned_or_searched()
        {
            // The slice ends at the tap on 加载更多, so it holds only the first page: ten rows, with
            // BLTZ008-011 first and the load-more button shown.
            var list = Slice("screen list", "tap 加载更多");
            Assert.Contains("list qualityList (10 rows)", list);
            Assert.Contains("row 1: 单号：BLTZ008-011 | 状态：  保存   | 地点：S01  一厂", list);
            Assert.Contains("button \"加载更多\"", list);
            var more = Slice("screen more", "tap image scanlable.png");
            Assert.Contains("row 1: 单号：BLTZ008-001 | 状态：  已发布   | 地点：S01  一厂 |", more);
            Assert.Contains("| 来源单据：WO008-001 | 备注：首批报料\n", more);
            // Checked against the whole output, so BLTZ008-099 appears on no page, scan or search.
            Assert.DoesNotContain("BLTZ008-099", runs.Jobs);
            // A camera scan fills the search field with the scanned number and filters the list to
            // that one row.
            var scanned = Slice("screen scanned", "type 3 BLTZ008-001");
            Assert.Contains("search = \"BLTZ008-004\"", scanned);
            Assert.Contains("list qualityList (1 rows)\n      row 1: 单号：BLTZ008-004", scanned);
            // A number typed into field 3 and confirmed with the status icon filters the list the
            // same way as a scan.
            Assert.Contains("list qualityList (1 rows)\n      row 1: 单号：BLTZ008-001", Slice("tap image ic_successstatus.png", "row qualityList 1"));
        }

        [Fact]
        public void An_adjustment_opens_with_its_source_location_reason_and_lines()
        {
            // Row 1 of the filtered list opens BLTZ008-001, the order the later edits act on.
            var open = Slice("screen open", "tap 26");
            Assert.Contains("== 报料调整明细 (FrmOrderHeaderBLTZEdit) ==", open);
            Assert.Contains("label \"单号：BLTZ008-001\"", open);
            // The source entry is followed directly by a disabled btnLinkOrder, so the source of
            // an existing adjustment is shown but cannot be picked again.
            Assert.Contains("entry txtLinkOrder_Number = \"WO008-001\"\n  7. button btnLinkOrder \" 》\" [disabled]", open);
            Assert.Contains("entry = \"L008-X1\"", open);
            Assert.Contains("entry = \"生产报料\"", open);
            Assert.Contains("row 1: 明细行：1 | 物料：P008-02  电路板 | 数量：5 | 原因类型：来料不良 | 编辑 | 删除", open);
            Assert.Contains("row 2: 明细行：2 | 物料：P008-03  螺丝 | 数量：10 | 原因类型：来料不良", open);
        }

        [Fact]
        public void An_adjustments_lines_are_deleted_edited_and_added_and_its_status_saved()
        {
            Assert.Contains("alert: 系统提示 | 确定删除吗？.", Slice("tap 26", "answer 确定删除"));
            Assert.Contains("lblContent \"操作成功\"", Slice("answer 确定删除", "tap 编辑"));
            var lines = Slice("screen lines", "tap 3");
            Assert.Contains("row 1: 明细行：1 | 物料：P008-02  电路板 | 数量：8 | 原因类型：来料不良", lines);
            Assert.Contains("row 2: 明细行：2 | 物料：P008-03  螺丝 | 数量：400 | 原因类型：超领退回", lines);
            // The status sheet offers exactly three states; picking 关闭 and saving stores Close.
            Assert.Contains("action sheet: 选择状态 | buttons: 保存 / 已发布 / 关闭", Slice("screen lines", "answer 关闭"));
            Assert.Contains("lblContent \"保存成功\"", Slice("tap 保存", "screen edited"));
            // The ID of BLTZ008-001 in the server's data, quoted for the SQL text.
            const string order = "'00000000-0008-0007-0000-000000000011'";
            Assert.Equal("Close", Scalar("select Status from OrderHeader where ID = " + order));
            var saved = runs.Server.Database.Rows("select od.Line, p.Code, od.Qty, od.Type from OrderDetail od join Part p on p.ID = od.Part_ID where od.OrderHeader_ID = " + order + " order by od.Line")
                .Select(r => r["Line"] + " " + r["Code"] + " " + r["Qty"] + " " + r["Type"]);
            // Reasons are stored as codes: 来料不良 as R008-01 and 超领退回 as R008-02. The line numbers
            // stay 1 and 2 after the delete and the add.
            Assert.Equal(new[] { "1 P008-02 8 R008-01", "2 P008-03 400 R008-02" }, saved);
        }

        [Fact]
        public void A_new_adjustment_of_a_picked_work_order_is_saved_with_its_number()
        {
            var fresh = Slice("screen new", "tap 保存");
            Assert.Contains("tap \"状态：  保存  \"", fresh);
            Assert.Contains("label \"地点：S01\"", fresh);
            // Only work orders with a picking are offered; the line side location comes from the planning group of the order's bin.
            var workOrders = Slice("screen work orders", "row listView 1");
            Assert.Contains("list listView (1 rows)\n      row 1: WO008-001 | PL008-1 一线\n", workOrders);
            Assert.Contains("entry = \"L008-X1\"", Slice("row listView 1", "tap 10"));
            Assert.Contains("list listView (1 rows)\n      row 1: L008-X1 | 一线线边仓\n", Slice("screen locations", "row listView 1"));
            Assert.Contains("entry = \"P008-03\"", Slice("screen label", "tap 确认"));
            Assert.Contains("lblContent \"保存成功\"", Slice("tap 保存", "screen saved"));
            var number = (string)Scalar("select Number from OrderHeader where Remark = '线边退回'");
            // The saved number is BL, then six digits, then 0001. The page shows the same number
            // after the save.
            Assert.Matches(@"^BL\d{6}0001$", number);
            Assert.Contains("label \"单号：" + number + "\"", Slice("screen saved", "back"));
            var id = "(select ID from OrderHeader where Number = '" + number + "')";
            // Read through VW_OrderHeader, which exposes the order type code and location code.
            // UpdateUser is admin from the login.
            Assert.Equal("BLTZ|Save|WO008-001|L008-X1|admin", Scalar("select OrderType_Code || '|' || Status || '|' || LinkOrder_Number || '|' || Loc_Code || '|' || UpdateUser from VW_OrderHeader where Number = '" + number + "'"));
            // The save also writes an OTHeader row for the order, with type H008-02.
            Assert.Equal("H008-02", Scalar("select Type from OTHeader where OrderHeader_ID = " + id));
            // Exactly one line: part P008-03 from label L008-0001, quantity 12.5 and reason
            // R008-02.
            Assert.Equal("1 P008-03 12.5 R008-02", Scalar("select od.Line || ' ' || p.Code || ' ' || od.Qty || ' ' || od.Type from OrderDetail od join Part p on p.ID = od.Part_ID where od.OrderHeader_ID = " + id));
        }

        [Fact]
        public void An_adjustment_needs_a_source_a_reason_and_lines_a_part_a_quantity_and_a_reason()
        {
            // Saving with no source shows the message with empty brackets. An unknown typed source
            // shows it without brackets.
            Assert.Contains("lblContent \"来源单据[]无效\"", Slice("screen new", "enter txtLinkOrder_Number WO008-404"));
            Assert.Contains("lblContent \"来源单据无效\"", Slice("enter txtLinkOrder_Number WO008-404", "tap btnLinkOrder"));
            Assert.Contains("lblContent \"原因代码不能为空\"", Slice("screen locations", "tap 19"));
            Assert.Contains("lblContent \"请输入/扫描标准标签/物料\"", Slice("enter 2 X008-9", "enter 2 L008-0001"));
            Assert.Contains("lblContent \"数量不允许为0\"", Slice("screen label", "type 5 12.5"));
            // This slice spans the first edit. A new line saved without a reason gets the message
            // prefixed with its part code, P008-03.
            Assert.Contains("lblContent \"P008-03原因代码不能为空\"", Slice("screen open", "screen lines"));
            // None of the refused saves wrote an order, so after the whole run only the one new
            // adjustment has a number starting with BL2.
            Assert.Equal(1L, Convert.ToInt64(Scalar("select count(*) from OrderHeader where Number like 'BL2%'")));
        }

        [Fact]
        public void Damage_reports_are_listed_searched_opened_and_a_new_one_saved()
        {
            // Damage report rows show a 储位 column where adjustments show 来源单据.
            Assert.Contains("row 1: 单号：BSSQ008-001 | 状态：  保存   | 地点：S01  一厂 | 储位：L008-A1  货架A1 | 备注：包装破损",
                Slice("screen damage reports", "type 3 BSSQ008-404"));
            Assert.Contains("label \"暂时没有数据\"", Slice("screen no report", "tap image scanlable.png"));
            var report = Slice("screen report", "back");
            // The report opens on the same page type as an adjustment, but with the reason column
            // left out.
            Assert.Contains("== 报损申请明细 (FrmOrderHeaderBLTZEdit) ==", report);
            Assert.Contains("label \"单号：BSSQ008-001\"", report);
            Assert.DoesNotContain("原因类型", report);
            Assert.Contains("lblContent \"保存成功\"", Slice("type 18 退回报损", "screen report saved"));
            // The new report gets the BS prefix, type BSSQ and the location picked from the list,
            // L008-X1.
            Assert.Matches(@"^BS\d{6}0001\|BSSQ\|L008-X1$", (string)Scalar("select Number || '|' || OrderType_Code || '|' || Loc_Code from OrderHeader where Remark = '退回报损'"));
        }

        [Fact]
        public void A_second_save_of_a_new_damage_report_writes_its_status_and_its_line_once()
        {
            Assert.Contains("lblContent \"保存成功\"", Slice("answer 已发布", "screen report saved again"));
            // After 已发布 is picked and saved a second time, the status is Released and the order
            // still has exactly one line.
            Assert.Equal("Released 1", Scalar("select Status || ' ' || (select count(*) from OrderDetail where OrderHeader_ID = oh.ID) from OrderHeader oh where Remark = '退回报损'"));
        }

        [Fact]
        public void A_damage_report_saved_from_the_app_with_its_date_and_time_is_offered_to_bind()
        {
            var orders = Slice("screen orders", "row listView BSSQ008-001");
            // The report saved earlier in the run shows in the binding page's orders list with its
            // location, L008-X1.
            Assert.Contains(": " + Scalar("select Number from OrderHeader where Remark = '退回报损'") + " | L008-X1", orders);
        }

        [Fact]
        public void An_orders_storage_locations_are_bound_and_removed()
        {
            Assert.Contains("label \"单据BSSQ008-404不存在\"", Slice("screen unknown order", "enter 3 BSSQ008-001"));
            var order = Slice("screen order", "enter 7 L008-Z9");
            // Once an order is accepted, its number entry is disabled. The page then asks for a
            // location and lists the location already bound, L008-A1.
            Assert.Contains("entry = \"BSSQ008-001\" [disabled]", order);
            Assert.Contains("label \"单据BSSQ008-001：请扫描库位\"\n  9. list  (1 rows)\n      row 1: 库位：L008-A1 | ×", order);
            Assert.Contains("label \"库位L008-Z9不存在\"", Slice("screen unknown location", "enter 7 L008-A1"));
            // Entering a location that is already bound is refused with a message naming the
            // order.
            Assert.Contains("label \"库位L008-A1已绑定单据BSSQ008-001\"", Slice("screen bound already", "enter 7 L008-A2"));
            var bound = Slice("screen bound", "tap 10");
            Assert.Contains("label \"单据BSSQ008-001已绑定库位L008-A2\"", bound);
            Assert.Contains("row 2: 库位：L008-A2 | ×", bound);
            // Tapping 10 removes L008-A1 from the page, leaving only L008-A2.
            Assert.Contains("list  (1 rows)\n      row 1: 库位：L008-A2 | ×", Slice("screen removed", "tap 4"));
            // Removal keeps the OrderLoc row but sets IsEnable to 0. Rows are ordered by Loc_Code
            // before group_concat, so the text is stable: L008-A1 0, then L008-A2 1.
            Assert.Equal("L008-A1 0|L008-A2 1", Scalar("select group_concat(Loc_Code || ' ' || IsEnable, '|') from (select * from OrderLoc where OrderHeader_ID = '00000000-0008-0007-0000-000000000012' order by Loc_Code)"));
            // The order picked from the list of the function's orders, or scanned by the camera, shows its locations again.
            Assert.Contains(": BSSQ008-001 | L008-A1", Slice("screen orders", "row listView BSSQ008-001"));
            // Picking the order again lists only its enabled location.
            Assert.Contains("list  (1 rows)\n      row 1: 库位：L008-A2 | ×", Slice("screen picked", "tap 5"));
            // After a camera scan, the order entry is filled and disabled again.
            Assert.Contains("entry = \"BSSQ008-001\" [disabled]", AppHost.After(runs.Jobs, "screen scanned order"));
        }
    }
}
