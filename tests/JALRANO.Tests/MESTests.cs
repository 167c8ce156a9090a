// 006 MES, the check-order family: each job from the program's start (生产执行 → a check screen → an order → its items) on
// the seed of stubs/Server/sql/006_MES.sql. One server stand-in; three app runs side by side, whose steps touch different orders:
// admin on the order families (PS, QCS, RK, Ship), admin on the ticket families (Special, Patrol, Process, Device), user (no work
// station). Each fact reads its slice of a run (from "screen <family> <step>" to the next such marker) and the database.
extern alias server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using server::JALRANO.Server;
using Xunit;

namespace JALRANO.Tests
{
    public sealed class MESFixture : IDisposable
    {
        public ServerHost Server { get; } = ServerHost.Start(0, AppHost.NewFolder("jalrano-server-"));
        private readonly Lazy<string[]> outputs;

        public MESFixture()
        {
            outputs = new Lazy<string[]>(() => Task.WhenAll(
                Task.Run(() => Run("admin", "admin123", MESTests.OrderFamilySteps())),
                Task.Run(() => Run("admin", "admin123", MESTests.TicketFamilySteps())),
                Task.Run(() => Run("user", "user123", MESTests.NoWorkStationSteps()))).Result);
        }

        public string Output(int run) => outputs.Value[run];

        private string Run(string user, string password, IEnumerable<string> steps)
        {
            var (output, exit) = AppHost.Run(AppHost.NewFolder(), AppHost.LaunchQuery(Server.Port),
                AppHost.Login(user, password).Concat(new[] { "tap 生产执行", "wait 设备点检" }).Concat(steps).ToArray());
            Assert.Equal(0, exit);
            Assert.DoesNotContain("crash:", output);
            return output;
        }

        public void Dispose() => Server.Dispose();
    }

    public class MESTests : IClassFixture<MESFixture>
    {
        private readonly MESFixture fixture;

        public MESTests(MESFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>A family: its menu entry, its order prefix, its part's name, a value within and one outside its second item's limits.</summary>
        private static readonly Dictionary<string, (string Menu, string Part, string Within, string Outside)> Families = new()
        {
            ["PS"] = ("成品检验", "齿轮箱体", "100.2", "101"),
            ["QC"] = ("来料检验", "电机端盖", "25", "35"),
            ["RK"] = ("入库检验", "齿轮箱体", "10", "11"),
            ["SH"] = ("出货检验", "电机端盖", "20", "22"),
            ["SP"] = ("专检", "齿轮箱体", "L26A", "X1"),
            ["PT"] = ("巡检", "齿轮箱体", null, null),
            ["PC"] = ("工序检验", "齿轮箱体", "11", "13"),
            ["DV"] = ("设备点检", "齿轮箱体", "0.6", "0.8"),
        };

        public static TheoryData<string> Lists => new() { "PS", "QC", "RK", "SH", "SP", "PT" };
        public static TheoryData<string> Samples => new() { "PS", "QC", "RK", "SH", "SP" };
        public static TheoryData<string> Typed => new() { "PS", "QC", "RK", "SH", "SP", "PC", "DV" };
        public static TheoryData<string> All => new() { "PS", "QC", "RK", "SH", "SP", "PT", "PC", "DV" };

        private static string[] Steps(params string[] steps) => steps;

        /// <summary>The list: its first page, then more.</summary>
        private static IEnumerable<string> Browse(string f) => Steps("screen " + f + " list", "tap " + Families[f].Menu, "wait " + f + "006-903",
            "tap 加载更多", "wait " + f + "006-101", "screen " + f + " more");

        /// <summary>The family's order 901 (row 3) opened.</summary>
        private static IEnumerable<string> Open(string f) => Steps("screen " + f + " open", "row potrolCheckList 3", "wait 物料：" + Families[f].Part);

        private static string Judged(bool pass) => "wait label \"" + (pass ? "合格" : "不合格") + "\"";

        /// <summary>A product's items judged: item 1 by OK or NG, item 2 by a typed value, each submitted with 下一项.</summary>
        private static IEnumerable<string> Judge(bool pass, string value, params string[] beforeNext) => Steps(
            "wait 下一项【1/2】", "tap " + (pass ? "OK" : "NG"), Judged(pass), "tap 下一项", "wait 下一项【2/2】", "enter txtInput " + value, Judged(pass))
            .Concat(beforeNext).Concat(Steps("tap 下一项", "wait 全部完成", "wait 本次检验项目"));

        /// <summary>Two products checked (the second through the camera, its values NG and outside the limits), a note on the first's second item;
        /// then the current product's items and the history.</summary>
        private static IEnumerable<string> CheckTwo(string f, string first, string second) =>
            Steps("screen " + f + " check", "enter txtScanText " + first)
            .Concat(Judge(true, Families[f].Within, "type txtNote 首件" + f, "tap txtInput"))
            .Concat(RunOf(f) == 0 ? Steps("tap 本次检验项目", "wait 检验项目历史", "wait " + first, "back", "wait 本次检验项目") : Steps())
            .Concat(Steps("tap 扫描", "wait 请扫描条形码", "camera " + second))
            .Concat(Judge(false, Families[f].Outside))
            .Concat(Items(f, second));

        private static IEnumerable<string> Items(string f, string second) => Steps("screen " + f + " current", "tap 本次检验项目", "wait 检验项目历史", "wait " + second, "back",
            "wait 本次检验项目", "screen " + f + " history", "tap 检验历史", "wait 检验项目历史", "wait " + second, "back", "wait 本次检验项目");

        private static IEnumerable<string> Operation(string f, string op, string done) => Steps("tap " + op, "wait 确定" + op, "answer 确定" + op, "wait " + done, "wait 加载更多");

        public static IEnumerable<string> OrderFamilySteps() => new[] { "PS", "QC", "RK", "SH" }.SelectMany(f => Browse(f)
            .Concat(Steps("screen " + f + " operations")).Concat(Operation(f, "重检", "已重检")).Concat(Operation(f, "让步接收", "已让步接收"))
            .Concat(Steps("pull potrolCheckList", "wait (20 rows)", "screen " + f + " refreshed")).Concat(Operation(f, "免检", "已免检"))
            .Concat(Open(f)).Concat(CheckTwo(f, f + "-A1", f + "-A2"))
            // A third product: the order's sample (two) is checked, it is closed.
            .Concat(Steps("screen " + f + " closed", "type txtScanText " + f + "-A3", "tap 扫描", "wait 已完成或已关闭", "wait 检验历史"))
            .Concat(Steps("back", "wait 加载更多", "back", "wait FrmMainDetail")));

        public static IEnumerable<string> TicketFamilySteps() =>
            // 专检: order 901 (ticket WO006-001); order 121 has no ticket: a scanned number that is no ticket, then one picked.
            Browse("SP").Concat(Open("SP")).Concat(CheckTwo("SP", "SP-A1", "SP-A2"))
            .Concat(Steps("back", "wait 加载更多", "screen SP noorder", "row potrolCheckList 4", "wait 工序工票单号", "enter txtScanText WO006-999",
                "wait 未找到", "wait 选择", "screen SP pick", "tap 选择", "wait WO006-003", "row listView WO006-001", "row listView WO006-001", "wait 工序工票：WO006-001",
                "back", "wait 加载更多", "back", "wait FrmMainDetail"))
            // 巡检: a new product's interval item is not yet due; cancelled; P006-0009, begun a day ago, goes on. Order 121 has no ticket.
            .Concat(Browse("PT")).Concat(Open("PT")).Concat(Steps("screen PT interval", "enter txtScanText PT-A1",
                "wait 未达到规定间隔时间", "wait 下一项【1/2】", "tap 取消", "screen PT check", "enter txtScanText P006-0009", Judged(true), "tap 下一项",
                "wait 下一项【2/2】", "tap OK", Judged(true), "type txtNote 首件PT", "tap txtInput", "tap 下一项", "wait 全部完成", "wait 本次检验项目"))
            .Concat(Items("PT", "P006-0009"))
            .Concat(Steps("back", "wait 加载更多", "screen PT noorder", "row potrolCheckList 4", "wait 工序工票单号", "enter txtScanText WO006-999",
                "wait 未找到", "wait 选择", "back", "wait 加载更多", "back", "wait FrmMainDetail"))
            // 工序检验: the ticket started at WS006-01 is loaded; a product checked twice is refused.
            .Concat(Steps("screen PC list", "tap 工序检验", "wait 工序工票：WO006-001")).Concat(CheckTwo("PC", "PC-A1", "PC-A2"))
            .Concat(Steps("screen PC again", "enter txtScanText PC-A1", "wait PC-A1已检验", "wait 选择", "back", "wait FrmMainDetail"))
            // 设备点检: a device the site does not have, then two devices.
            .Concat(Steps("screen DV list", "tap 设备点检", "wait 工序工票：WO006-001", "screen DV unknown", "enter txtScanText SB006-09", "wait 不存在",
                "wait 设备编码")).Concat(CheckTwo("DV", "SB006-01", "SB006-02")).Concat(Steps("back", "wait FrmMainDetail"));

        /// <summary>user has no work station: a product scanned on an order family's order is refused; 工序检验 and 设备点检 load no ticket.</summary>
        public static IEnumerable<string> NoWorkStationSteps() => new[] { "PS", "QC", "RK", "SH", "SP" }.SelectMany(f => Steps(
                "tap " + Families[f].Menu, "wait " + f + "006-903").Concat(Open(f)).Concat(Steps("screen " + f + " noworkstation",
                "enter txtScanText " + f + "-U1", "wait 未设置工位", "wait 扫描", "back", "wait 加载更多", "back", "wait FrmMainDetail")))
            .Concat(new[] { "PC", "DV" }.SelectMany(f => Steps("tap " + Families[f].Menu, "wait 工序工票单号", "screen " + f + " noorder",
                "enter txtScanText WO006-001", "wait 未找到", "wait 扫描", "back", "wait FrmMainDetail")));

        /// <summary>What run <paramref name="run"/> printed from "screen &lt;marker&gt;" to the next marker.</summary>
        private string Slice(int run, string marker)
        {
            var output = fixture.Output(run);
            int at = output.IndexOf("> screen " + marker + "\n", StringComparison.Ordinal);
            Assert.True(at >= 0, "no marker " + marker + " in:\n" + output);
            int end = output.IndexOf("> screen ", at + 1, StringComparison.Ordinal);
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }

        /// <summary>What <paramref name="command"/> printed (up to the next command).</summary>
        private static string Print(string slice, string command)
        {
            var after = AppHost.After(slice, command);
            int end = after.IndexOf("\n> ", StringComparison.Ordinal);
            return end < 0 ? after : after.Substring(0, end);
        }

        /// <summary>Where a family's check items are: the process and device checks' table, else the product checks'.</summary>
        private static string ItemTable(string f) => f == "PC" || f == "DV" ? "MES_CheckOrderDetail" : "MES_PatrolOrderDetailPIDCheck";

        private static int RunOf(string f) => new[] { "PS", "QC", "RK", "SH" }.Contains(f) ? 0 : 1;

        private object Scalar(string sql, string number) =>
            fixture.Server.Database.Scalar(sql, new Dictionary<string, object> { ["@n"] = number });

        // ---------------------------------------------------------------- browse and open

        [Theory]
        [MemberData(nameof(Lists))]
        public void A_list_shows_the_orders_of_the_screens_check_type_a_page_at_a_time_and_opens_one(string f)
        {
            var list = Slice(RunOf(f), f + " list");
            Assert.Contains("== " + Families[f].Menu + " (Frm", list);
            Assert.Matches("list potrolCheckList \\(20 rows\\)\n      row 1: [^\n]*检验单号：" + f + "006-903", list);
            Assert.Matches("row 3: [^\n]*检验单号：" + f + "006-901 \\| [^\n]*状态：  (未检验|检验中)", list);
            Assert.Contains("button listViewMore \"加载更多\"", list);
            var more = Slice(RunOf(f), f + " more");
            Assert.Contains("(24 rows)", more);
            Assert.Contains("检验单号：" + f + "006-101", more);
            // Only the screen's check type: no other family's orders.
            Assert.DoesNotMatch(@"检验单号：(?!" + f + ")", list + more);
            Assert.Contains("单号：" + f + "006-901", AppHost.After(Slice(RunOf(f), f + " open"), "row potrolCheckList 3"));
        }

        // ---------------------------------------------------------------- operations

        [Theory]
        [InlineData("PS", "CompletePS")]
        [InlineData("QC", "QCS")]
        [InlineData("RK", "RK")]
        [InlineData("SH", "Ship")]
        public void Repeat_check_concession_and_exemption_close_an_open_order(string f, string checkType)
        {
            var ops = Slice(0, f + " operations");
            Assert.Contains("alert: 系统提示 | 您确定重检吗？", ops);
            AppHost.Message("已重检，检验单重新待检", ops);
            AppHost.Message("已让步接收", ops);
            // Refreshed, the accepted order (row 1) offers no operation: 免检 is order 902's.
            var refreshed = Slice(0, f + " refreshed");
            Assert.Contains("row 1: 检验单号：" + f + "006-903 | 检验状态：  已检验   | 组织信息：S01  一厂\n", refreshed);
            AppHost.Message("已免检", refreshed);
            var closed = "select CheckStatus || ' ' || CheckMethod || ' ' || CheckResult || ' ' || CheckType from QCS_CheckOrder where Number = @n";
            Assert.Equal("Checked CompleteCheck 1 " + checkType, Scalar(closed, f + "006-903"));
            Assert.Equal("Checked ExemptCheck 1 " + checkType, Scalar(closed, f + "006-902"));
        }

        // ---------------------------------------------------------------- checking products

        [Theory]
        [MemberData(nameof(Samples))]
        public void Products_are_checked_item_by_item_until_the_orders_sample_is_done(string f)
        {
            var check = Slice(RunOf(f), f + " check");
            Assert.Contains("label \"检验项目：", check);
            Assert.Contains("button \"下一项【1/2】\"", check);
            AppHost.Message("检验项目已全部完成", check);
            Assert.Contains("检验数：2  合格：1  不合格：1", Slice(RunOf(f), f + " current"));
            // Each product's check, and the order once its two are done (failed: one product failed).
            var products = "select group_concat(c.PID || ':' || c.CheckStatus || c.CheckResult, ' ') from MES_PatrolOrderDetailPID c join QCS_CheckOrder o on o.ID = c.MID where o.Number = @n";
            Assert.Equal(f + "-A1:Checked1 " + f + "-A2:Checked0", Scalar(products, f + "006-901"));
            Assert.Equal("Checked 0", Scalar("select CheckStatus || ' ' || CheckResult from QCS_CheckOrder where Number = @n", f + "006-901"));
        }

        [Theory]
        [MemberData(nameof(Typed))]
        public void A_typed_value_is_judged_by_the_items_limits(string f)
        {
            var items = Slice(RunOf(f), f + " check");
            var within = items.IndexOf("> enter txtInput " + Families[f].Within + "\n", StringComparison.Ordinal);
            var outside = items.IndexOf("> enter txtInput " + Families[f].Outside + "\n", StringComparison.Ordinal);
            Assert.Contains("label \"合格\"", items.Substring(within, outside - within).Split("> tap 下一项")[0]);
            Assert.Contains("label \"不合格\"", items.Substring(outside).Split("> tap 下一项")[0]);
            Assert.Equal(Families[f].Within + ":1 " + Families[f].Outside + ":0", fixture.Server.Database.Scalar("select group_concat(CheckValue || ':' || CheckResult, ' ') from "
                + ItemTable(f) + " where Sort = 2 and CheckValue in ('" + Families[f].Within + "', '" + Families[f].Outside + "')"));
        }

        [Theory]
        [MemberData(nameof(All))]
        public void An_items_note_is_saved_when_the_note_loses_focus(string f)
        {
            Assert.Equal(1L, Convert.ToInt64(fixture.Server.Database.Scalar("select count(*) from " + ItemTable(f) + " where Note = '首件" + f + "'")));
        }

        [Theory]
        [MemberData(nameof(All))]
        public void The_current_products_items_and_the_history(string f)
        {
            var (first, second) = f == "PT" ? ("PT-A1", "P006-0009") : f == "DV" ? ("SB006-01", "SB006-02") : (f + "-A1", f + "-A2");
            var current = Print(Slice(RunOf(f), f + " current"), "wait " + second);
            var history = Print(Slice(RunOf(f), f + " history"), "wait " + second);
            // The items of the product just checked.
            Assert.Contains("(2 rows)\n      row 1: 检验产品标识：" + second, current);
            Assert.DoesNotContain(first, current);
            // The history: the order's (the ticket's) products; a device's own checks.
            Assert.Contains(second, history);
            if (f == "DV") Assert.DoesNotContain(first, history);
            else
            {
                Assert.Contains("(4 rows)", history);
                Assert.Contains(first, history);
            }
        }

        // ---------------------------------------------------------------- refusals

        [Theory]
        [MemberData(nameof(Samples))]
        public void A_product_is_not_checked_without_a_work_station(string f)
        {
            AppHost.Message("未设置工位，请先设置用户的工位", Slice(2, f + " noworkstation"));
            Assert.Null(Scalar("select PID from MES_PatrolOrderDetailPID where PID = @n", f + "-U1"));
        }

        [Theory]
        [InlineData(1, "SP")]
        [InlineData(1, "PT")]
        [InlineData(2, "PC")]
        [InlineData(2, "DV")]
        public void Without_a_ticket_a_scan_is_looked_up_as_a_ticket_number(int run, string f)
        {
            var noOrder = Slice(run, f + " noorder");
            Assert.Contains("placeholder \"工序工票单号\"", noOrder);
            AppHost.Message("工序工票单号未找到!", noOrder);
        }

        [Theory]
        [InlineData("PS")]
        [InlineData("QC")]
        [InlineData("RK")]
        [InlineData("SH")]
        public void An_orders_detail_page_offers_no_ticket_pick(string f)
        {
            Assert.DoesNotContain("button \"选择\"", Slice(0, f + " check"));
        }

        [Theory]
        [InlineData("PS")]
        [InlineData("QC")]
        [InlineData("RK")]
        [InlineData("SH")]
        public void A_products_items_show_their_own_results(string f)
        {
            // The first product's items, each judged OK: the first too, judged before the product's check was done.
            Assert.Matches("row 1: 检验产品标识：" + f + "-A1 \\| [^\n]*\\| 通过 \\| 检验项目结果： \\| √ \\|", Print(Slice(0, f + " check"), "wait " + f + "-A1"));
        }

        [Fact]
        public void A_picked_ticket_is_loaded()
        {
            var pick = Slice(1, "SP pick");
            Assert.Matches("row \\d+: WO006-003 \\| P006-02  电机端盖", pick);
            // The first tap on a row selects it, the second picks it.
            Assert.Contains("label \"工序工票：WO006-001\"", AppHost.After(pick, "wait 工序工票：WO006-001"));
        }

        [Fact]
        public void A_closed_order_and_a_product_checked_before_are_refused()
        {
            AppHost.Message("检验单已完成或已关闭", Slice(0, "PS closed"));
            Assert.Null(Scalar("select PID from MES_PatrolOrderDetailPID where PID = @n", "PS-A3"));
            AppHost.Message("PC-A1已检验", Slice(1, "PC again"));
            Assert.Equal(1L, Convert.ToInt64(Scalar("select count(*) from MES_CheckOrder where PID = @n", "PC-A1")));
        }

        [Fact]
        public void A_patrol_items_interval_is_checked_by_the_hours_since_the_products_check_began()
        {
            // A new product: 0 hours, the item is not due; the screen's item stays open.
            Assert.Matches("未达到规定间隔时间，当前间隔时间为 0(\\.0\\d)? ！", Slice(1, "PT interval"));
            Assert.Equal("", Scalar("select group_concat(i.CheckValue) from MES_PatrolOrderDetailPIDCheck i join MES_PatrolOrderDetailPID c on c.ID = i.MID where c.PID = @n", "PT-A1") ?? "");
            // P006-0009, begun a day ago: 24 hours pass the item (2 hours at least), and its check is done.
            Assert.Matches("entry txtInput = \"2[34](\\.\\d+)?\"", Slice(1, "PT check"));
            Assert.Equal("Checked 1", Scalar("select CheckStatus || ' ' || CheckResult from MES_PatrolOrderDetailPID where PID = @n", "P006-0009"));
        }

        [Fact]
        public void A_process_check_and_a_device_check_are_made_per_product_and_device_of_the_ticket()
        {
            var checks = "select group_concat(Number || ' ' || PID || ' ' || CheckGroupType || ' ' || CheckStatus || ' ' || OKQty || '/' || NGQty, '; ') from MES_CheckOrder where Number like @n";
            Assert.Equal("WO006-001-1 PC-A1 Process Checked 2/0; WO006-001-2 PC-A2 Process Checked 0/2; WO006-001-3 SB006-01 Device Checked 2/0; WO006-001-4 SB006-02 Device Checked 0/2",
                Scalar(checks, "WO006-001-%"));
            AppHost.Message("设备SB006-09不存在", Slice(1, "DV unknown"));
        }
    }
}
