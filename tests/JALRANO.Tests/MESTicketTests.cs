// 006 MES, work tickets and reporting: each job from the program's start (生产执行 → a ticket screen) on the seed of
// stubs/Server/sql/006_MES_Tickets.sql. One server stand-in; two app runs side by side, whose steps touch different tickets: the
// launch and dispatch screens (WO006-101, 104, 105, EO006-102), and reporting with its history, the trace and the wages (WO006-102,
// 103, PID006-101, E006-101). Each fact reads its slice of a run (from "screen <marker>" to the next marker) and the database.
extern alias server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using server::JALRANO.Server;
using Xunit;

namespace JALRANO.Tests
{
    public sealed class MESTicketFixture : IDisposable
    {
        public ServerHost Server { get; } = ServerHost.Start(0, AppHost.NewFolder("jalrano-server-"));
        /// <summary>
        /// The two runs' outputs: index 0 holds the LaunchSteps run and index 1 the ReportSteps
        /// run. Lazy makes both runs happen once, on whichever fact asks first.
        /// </summary>
        private readonly Lazy<string[]> outputs;

        public MESTicketFixture()
        {
            // Both runs start together and Result blocks until both end. Task.WhenAll keeps the
            // order the tasks are given in, so each index matches its script, not which run
            // finished first. If a run throws, Result throws an AggregateException, which Lazy
            // then caches and rethrows to every later fact. The runs can share the one database
            // only because their steps touch different tickets.
            outputs = new Lazy<string[]>(() => Task.WhenAll(
                Task.Run(() => Run(MESTicketTests.LaunchSteps)),
                Task.Run(() => Run(MESTicketTests.ReportSteps))).Result);
        }

        /// <summary>
        /// Only 0 and 1 are valid. Any other index throws IndexOutOfRangeException.
        /// </summary>
        public string Output(int run) => outputs.Value[run];

        /// <summary>
        /// Each run gets its own new app folder, but both talk to the same server and database.
        /// </summary>
        private string Run(string[] steps)
        {
            // Every script first logs in as admin, taps 生产执行 and waits for 设备点检. So each script
            // starts from that menu, and it backs out to 设备点检 before it opens the next screen.
            var (output, exit) = AppHost.Run(AppHost.NewFolder(), AppHost.LaunchQuery(Server.Port),
                AppHost.Login("admin", "admin123").Concat(new[] { "tap 生产执行", "wait 设备点检" }).Concat(steps).ToArray());
            // A bad exit code or a crash line fails the Lazy's value, so every fact then fails,
            // not only the one whose screen broke.
            Assert.Equal(0, exit);
            Assert.DoesNotContain("crash:", output);
            return output;
        }

        /// <summary>
        /// Runs once, after the last fact of the class, and disposes the server the two runs
        /// shared.
        /// </summary>
        public void Dispose() => Server.Dispose();
    }

    /// <summary>
    /// Facts may run in any order. Each one reads only the finished output and the database after
    /// both runs, so no fact depends on another.
    /// </summary>
    public class MESTicketTests : IClassFixture<MESTicketFixture>
    {
        private readonly MESTicketFixture fixture;

        public MESTicketTests(MESTicketFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>工单开工 (start, pause, repair, drawings, void), then 生产派工 (dispatch, a new ticket).</summary>
        public static readonly string[] LaunchSteps =
        {
            "screen launch", "tap 工单开工", "wait WO006-108",
            "screen start", "row scatterList WO006-101", "wait 工序工票：WO006-101", "tap 开工", "wait 已开工", "wait 状态：开工",
            "tap 暂停", "wait 已暂停", "wait 状态：暂停", "tap 暂停", "wait 不可暂停", "wait 状态：暂停",
            "screen repair", "tap 报修", "wait 提交", "wait 报修人员：E007-01", "wait 设备名称：压装机", "tap 11", "wait listView", "row listView 1", "row listView 1", "tap 13", "wait listView",
            "row listView 1", "row listView 1", "tap 提交", "wait 操作成功", "wait 工序工票：WO006-101",
            "screen drawings", "tap 图纸", "wait EO006-101-OP110.png", "back", "wait 工序工票：WO006-101", "back", "wait WO006-104",
            "screen void", "row scatterList WO006-104", "wait 工序工票：WO006-104", "tap 作废", "wait 确定作废", "answer 确定作废", "wait 已作废",
            "wait 状态：", "back", "wait WO006-108", "screen voided", "back", "wait 设备点检",
            "screen dispatch", "tap 生产派工", "wait scatterList", "type 2 WO006-105", "tap 3", "wait 下达", "tap 生产派工", "wait 派工数量",
            "type 5 15", "tap 扫描设备", "wait 请扫描", "camera SB006-02", "wait 设备：SB006-02", "tap 14", "wait 工序工票：WO006-105", "back", "wait scatterList",
            "screen new", "type 2 EO006-102", "tap 3", "wait 新建", "tap 新建", "wait 派工数量", "type 5 20", "tap 10", "wait TL006-101",
            "row listView TL006-101", "row listView TL006-101", "wait 工装夹具：TL006-101", "tap 班组：", "wait G006-02", "row listView G006-02",
            "row listView G006-02", "wait 班组：乙班", "tap 供应商：", "wait V006-201", "row listView V006-201", "row listView V006-201",
            "wait 供应商：华东铸造", "tap 扫描工装", "wait 请扫描", "camera SB006-01",
            "wait 不可用于此工序", "wait 确认创建", "tap 确认创建", "wait 工序工票：SO", "screen created",
        };

        /// <summary>完工报工 (a report, a report that splits its ticket, their history and a revoke), 追溯查询, 计件工资.</summary>
        public static readonly string[] ReportSteps =
        {
            "screen report list", "tap 完工报工", "wait WO006-102",
            "screen report", "row scatterList WO006-103", "wait 工序工票：WO006-103", "tap 完工报工", "wait 合格数", "type 8 20", "type 9 2",
            "tap 报工人：", "wait E006-101", "row listView E006-101", "row listView E006-101", "wait 报工人：李师傅", "tap 工作中心：", "wait WC006-02",
            "row listView WC006-02", "row listView WC006-02", "wait 工作中心：包装中心", "tap 完工报工",
            "wait 您确定完工报工吗", "answer 确定报工", "wait 是否生成新工票分批流转", "answer 返回", "wait 合格：20",
            "screen report history", "tap 报工历史", "wait BG", "back", "wait 工序工票：WO006-103", "back", "wait WO006-102",
            "screen split", "row scatterList WO006-102", "wait 工序工票：WO006-102", "tap 完工报工", "wait 合格数", "type 8 10", "type 9 0",
            "tap 完工报工", "wait 您确定完工报工吗", "answer 确定报工", "wait 是否生成新工票分批流转", "answer 确定", "wait 状态：完工", "back", "wait WO006-107",
            "screen history", "tap btnHist", "wait BG006-101", "tap 9", "wait 确定要撤销单据吗", "answer 确定撤销", "wait 已撤销", "wait 开始时间", "back", "wait WO006-107",
            "back", "wait 设备点检",
            "screen trace", "tap 追溯查询", "wait scatterList", "type 2 PID006-101", "tap 3", "wait WO006-107", "back", "wait 设备点检",
            "screen salary", "tap 计件工资", "wait 员工", "type 2 E006-101", "tap 3", "wait 李师傅",
            "screen salary none", "type 2 E006-201", "tap 3", "wait 张三", "wait scatterList (0 rows)",
            "screen salary unknown", "type 2 E-404", "tap 3", "wait 员工：E-404 \"", "screen end",
        };

        /// <summary>What run <paramref name="run"/> printed from "screen &lt;marker&gt;" to the next marker.</summary>
        private string Slice(int run, string marker)
        {
            // The first call from any fact starts both runs.
            var output = fixture.Output(run);
            // The trailing newline keeps one marker from matching a longer one. For example,
            // "salary" followed by "\n" skips "> screen salary none" and "> screen salary
            // unknown".
            int at = output.IndexOf("> screen " + marker + "\n", StringComparison.Ordinal);
            Assert.True(at >= 0, "no marker " + marker + " in:\n" + output);
            // Searching from at + 1 skips the marker just found. The next "> screen " of any name
            // ends the slice, which is why ReportSteps ends with "screen end": it closes the
            // "salary unknown" slice. When no marker follows, as after "created", the slice runs
            // to the end of the output.
            int end = output.IndexOf("> screen ", at + 1, StringComparison.Ordinal);
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }

        private object Scalar(string sql, string value) =>
            fixture.Server.Database.Scalar(sql, new Dictionary<string, object> { ["@n"] = value });

        /// <summary>
        /// Renders one ticket row as a single line: status, quantity, good/bad counts, device,
        /// tooling, station code and IsDelete. Each null becomes "-". For example, "Register 15.0
        /// 0.0/0.0 SB006-02 - WS006-01 0" means no tooling and not deleted.
        /// </summary>
        private const string Ticket = "select ScatterOrderStatus || ' ' || Qty || ' ' || OKQty || '/' || NGQty || ' ' || ifnull(DeviceCode, '-') || ' ' || ifnull(ToolingFixtureCode, '-') "
            + "|| ' ' || ifnull((select WorkStationCode from MDC_WorkStation w where w.ID = WorkStationID), '-') || ' ' || IsDelete from MES_ScatterOrder where Number = @n";

        [Fact]
        public void Launch_lists_the_stations_tickets_and_starts_and_pauses_one()
        {
            var list = AppHost.After(Slice(0, "launch"), "wait WO006-108");
            // The launchable tickets of admin's station WS006-01: not the released one, nor another station's, nor a complete one.
            Assert.Contains("工序工票单号：WO006-101 | 工票状态：  派工", list);
            Assert.DoesNotContain("WO006-105", list);
            Assert.DoesNotContain("WO006-003", list);
            Assert.DoesNotContain("WO006-106", list);
            var start = Slice(0, "start");
            AppHost.Message("工票WO006-101已开工", start);
            AppHost.Message("工票WO006-101已暂停", start);
            // A paused ticket is not paused again.
            AppHost.Message("工票WO006-101状态为暂停，不可暂停", start);
            // Only the start of the line is checked. After 开工 and 暂停 the status is Pause, the
            // quantity is 20 and both counts are still zero.
            Assert.StartsWith("Pause 20.0 0.0/0.0 SB006-01", (string)Scalar(Ticket, "WO006-101"));
            // The start left a StartDate on the ticket, and the pause did not clear it.
            Assert.NotNull(Scalar("select StartDate from MES_ScatterOrder where Number = @n", "WO006-101"));
        }

        [Fact]
        public void A_tickets_device_is_reported_for_repair()
        {
            var repair = Slice(0, "repair");
            Assert.Contains("== 新建 (FrmRepairOrderEdit) ==", repair);
            Assert.Contains("label \"设备编码：SB006-01\"", repair);
            Assert.Contains("label \"报修人员：E007-01  王工\"", repair);
            // Status 10 and the reporter E007-01 are what the submitted repair order for the
            // ticket's device SB006-01 holds.
            Assert.Equal("10 E007-01", Scalar("select Status || ' ' || StaffCode from MRO_RepairOrder where DeviceCode = @n", "SB006-01"));
        }

        [Fact]
        public void A_tickets_drawings_open_in_the_image_popup()
        {
            // Checked just after the tap, before the wait for the drawing's name.
            Assert.Contains("== ImagePopup [popup] ==", AppHost.After(Slice(0, "drawings"), "tap 图纸"));
        }

        [Fact]
        public void A_steps_drawing_is_shown()
        {
            // EO006-101's step 10 has a drawing, downloaded from the server's files/.
            Assert.Contains("carousel carView (1 rows)\n      row 1: image EO006-101-OP110.png", AppHost.After(Slice(0, "drawings"), "wait EO006-101-OP110.png"));
        }

        [Fact]
        public void The_work_centre_shift_group_and_supplier_are_picked_from_the_sites_rows()
        {
            Assert.Contains("row 2: WC006-02 | 包装中心", Slice(1, "report"));
            // The report stores the chosen work centre's ID, which is compared as text here.
            Assert.Equal("00000000-0000-0000-0006-000000002302", Scalar("select WorkCenterID from MES_Submitted where ScatterOrderNumber = @n", "WO006-103"));
            // This reads the ticket made in run 0's "new" screen, named "SO", then today's yyMMdd,
            // then "001". It holds the group and supplier picked there.
            Assert.Equal("G006-02 V006-201", Scalar("select ShiftGroup || ' ' || SupplierCode from MES_ScatterOrder where Number = @n", "SO" + DateTime.Now.ToString("yyMMdd") + "001"));
        }

        [Fact]
        public void A_ticket_is_voided_and_leaves_the_list()
        {
            var voided = Slice(0, "void");
            Assert.Contains("alert: 系统提示 | 确定作废当前工票吗？", voided);
            AppHost.Message("工票WO006-104已作废", voided);
            Assert.DoesNotContain("WO006-104", Slice(0, "voided"));
            // IsDelete is the last field of the Ticket line. A voided ticket stays in the table
            // with IsDelete 1.
            Assert.EndsWith(" 1", (string)Scalar(Ticket, "WO006-104"));
        }

        [Fact]
        public void A_released_ticket_is_dispatched_to_the_users_station_with_a_scanned_device()
        {
            var dispatch = Slice(0, "dispatch");
            Assert.Contains("label \"状态：派工\"", AppHost.After(dispatch, "wait 工序工票：WO006-105"));
            // Dispatch turns the released ticket into Register with the typed 15, the scanned
            // SB006-02 and the user's station WS006-01.
            Assert.Equal("Register 15.0 0.0/0.0 SB006-02 - WS006-01 0", Scalar(Ticket, "WO006-105"));
        }

        [Fact]
        public void A_new_ticket_is_made_of_an_executive_orders_open_quantity()
        {
            var created = Slice(0, "new");
            // EO006-102 has 30 of its 80 in a ticket: 50 to make; a device is no tooling.
            Assert.Contains("label \"数量：50\"", created);
            // Scanning a device at the tooling prompt is refused, so the tooling picked from the
            // list stays.
            AppHost.Message("工装SB006-01不可用于此工序", created);
            // The number expects this to be the day's first SO ticket in this database.
            var number = "SO" + DateTime.Now.ToString("yyMMdd") + "001";
            Assert.Contains("label \"工序工票：" + number + "\"", Slice(0, "created"));
            // The tooling is TL006-101, taken from the list, and the quantity is the 20 typed
            // instead of the open 50.
            Assert.Equal("Register 20.0 0.0/0.0  TL006-101 WS006-01 0", Scalar(Ticket, number));
            // The new ticket is mapped to a seeded link ID.
            Assert.Equal("00000000-0000-0000-0006-000000001012", Scalar("select m.LinkID from MES_ScatterOrderMap m join MES_ScatterOrder so on so.ID = m.ScatterOrderID where so.Number = @n", number));
        }

        [Fact]
        public void An_executive_orders_search_lists_its_tickets_beside_the_new_row()
        {
            Assert.Contains("工序工票单号：WO006-108", AppHost.After(Slice(0, "new"), "wait 新建"));
        }

        [Fact]
        public void A_started_ticket_reports_its_pieces()
        {
            var list = AppHost.After(Slice(1, "report list"), "wait WO006-102");
            // Tickets to report: started, reported by hand, not checked per product.
            Assert.Contains("工序工票单号：WO006-107", list);
            // WO006-001 and WO006-002 are seeded tickets that must not be offered for reporting.
            Assert.DoesNotContain("WO006-001", list);
            Assert.DoesNotContain("WO006-002", list);
            var report = Slice(1, "report");
            // The good-count entry starts at the ticket's quantity of 30, before 20 is typed over
            // it.
            Assert.Contains("entry = \"30\" (placeholder \"合格数\")", report);
            Assert.Contains("label \"不合格：2\"", report);
            // The ticket of 30 now holds 20 good and 2 bad. Answering 返回 to the split question
            // left it in Start with no new ticket.
            Assert.Equal("Start 30.0 20.0/2.0 SB006-02 - WS006-01 0", Scalar(Ticket, "WO006-103"));
            // The report's processing quantity is the sum of its counts: 20 good + 2 bad = 22.
            Assert.Equal("Normal E006-101 22.0 20.0 2.0", Scalar("select s.ProcessStatus || ' ' || s.StaffCode || ' ' || d.ProcessingQty || ' ' || d.IsProductQty || ' ' || d.NoProduct "
                + "from MES_Submitted s join MES_SubmittedDetail d on d.MID = s.ID where s.ScatterOrderNumber = @n", "WO006-103"));
            // The report number is BG followed by nine digits, and its state is 正常.
            Assert.Matches("row 1: 报工单号：BG\\d{9} \\| 报工状态：  正常 ", AppHost.After(Slice(1, "report history"), "tap 报工历史"));
        }

        [Fact]
        public void A_report_short_of_the_ticket_splits_off_a_new_ticket_for_the_rest()
        {
            // WO006-102 was reported with 10 good out of its quantity. Answering 确定 to this prompt
            // makes the split.
            Assert.Contains("alert: 系统提示 | 是否生成新工票分批流转？", Slice(1, "split"));
            // The split-off ticket takes the reported ticket's number with "-1" added, and starts
            // as Register with no counts.
            Assert.Equal("Register 30.0 0.0/0.0 SB006-01 - WS006-01 0", Scalar(Ticket, "WO006-102-1"));
        }

        [Fact]
        public void The_report_history_lists_the_users_reports_and_revokes_one()
        {
            var history = Slice(1, "history");
            // Four reports of the user are listed: the two made above and seeded ones such as
            // BG006-101.
            Assert.Contains("list  (4 rows)", history);
            Assert.Contains("报工单号：BG006-101 | 报工状态：  正常", history);
            Assert.Contains("已撤销", history);
            // The split's report is revoked: the ticket is open again, its counts back to nothing.
            Assert.Equal("Remove", Scalar("select ProcessStatus from MES_Submitted where ScatterOrderNumber = @n", "WO006-102"));
            // Revoking leaves WO006-102 in Pause with zero counts, while its quantity stays at 10.
            Assert.Equal("Pause 10.0 0.0/0.0 SB006-01 - WS006-01 0", Scalar(Ticket, "WO006-102"));
        }

        [Fact]
        public void A_piece_is_traced_through_its_tickets()
        {
            // Only the screen after the search tap is read.
            var trace = AppHost.After(Slice(1, "trace"), "tap 3");
            Assert.Contains("label \"追溯标签编码：PID006-101\"", trace);
            Assert.Contains("label \"生产工单单号：EO006-101\"", trace);
            // The traced piece is in two tickets of EO006-101: one complete and one started.
            Assert.Contains("list scatterList (2 rows)", trace);
            Assert.Contains("row 1: 工序工票单号：WO006-106 | 工票状态：  完工", trace);
            Assert.Contains("row 2: 工序工票单号：WO006-107 | 工票状态：  开工", trace);
        }

        [Fact]
        public void Piece_work_lists_the_good_pieces_of_the_staffs_reports_and_their_piece_price()
        {
            var salary = AppHost.After(Slice(1, "salary"), "tap 3");
            Assert.Contains("label \"员工：E006-101 李师傅\"", salary);
            // The staff member has two tickets with reports, each listed with its piece price and
            // good count.
            Assert.Contains("list scatterList (2 rows)", salary);
            // The report made above (20 good pieces) and the seeded ones of WO006-106 (48), both of a step priced 0.5 a piece.
            Assert.Contains("工序工票单号：WO006-103 | 工票状态：  开工   | 工位信息：WS006-01  装配一工位 | 加工类型：Assembly | 工序名称：压装 | 物料名称：齿轮箱体 | 工序单价：0.5 | 计件方式：计件 | 计件数量：20", salary);
            // The seeded WO006-106 counts 48 good pieces at the same price of 0.5.
            Assert.Contains("工序单价：0.5 | 计件方式：计件 | 计件数量：48", salary);
        }

        [Fact]
        public void A_staff_member_without_reports_shows_with_no_tickets()
        {
            // The read is cut at the empty list, so the earlier search's tickets are not in it.
            var none = AppHost.After(Slice(1, "salary none"), "wait scatterList (0 rows)");
            Assert.Contains("label \"员工：E006-201 张三\"", none);
            // No ticket row of any kind appears for this staff member.
            Assert.DoesNotContain("WO006-", none);
        }

        [Fact]
        public void An_unknown_staff_code_shows_no_staff_member()
        {
            var unknown = AppHost.After(Slice(1, "salary unknown"), "tap 3");
            // An unknown code still shows the typed code, with an empty name after it.
            Assert.Contains("label \"员工：E-404 \"", unknown);
            // The organisation label is empty too, so no staff row was found.
            Assert.Contains("label \"组织编码：  \"", unknown);
        }
    }
}
