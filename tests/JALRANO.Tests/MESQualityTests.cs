// 006 MES, quality, scrap, shop floor and labels: each job from the program's start (生产执行 → a screen) on the seed of
// stubs/Server/sql/006_MES_Quality.sql. One server stand-in; three app runs side by side, whose steps touch different rows: the quality
// and scrap orders; the work station (shift, registration, suspension), the work order's labels and the PID registrations; the production
// line PL006-01 of the account line006 (stubs/Server/sql/006_MES_Line.sql). Each fact
// reads its slice of a run (from "screen <job>" to the next such marker), the database and the Bluetooth printer's file.
extern alias server;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using server::JALRANO.Server;
using Xunit;

namespace JALRANO.Tests
{
    public sealed class MESQualityFixture : IDisposable
    {
        public ServerHost Server { get; } = ServerHost.Start(0, AppHost.NewFolder("jalrano-server-"));
        private readonly Lazy<(string output, string data)[]> runs;

        public MESQualityFixture()
        {
            Server.Database.Execute("update SYS_FuncD set Value = 'C' where FuncID = 'MES_Suspend' and FuncType = 'Setting'");
            runs = new Lazy<(string, string)[]>(() => Task.WhenAll(Task.Run(() => Run(MESQualityTests.QualitySteps())),
                Task.Run(() => Run(MESQualityTests.ShopFloorSteps())), Task.Run(() => Run(MESQualityTests.LineSteps(), "line006", "user123"))).Result);
        }

        public (string output, string data) this[int run] => runs.Value[run];

        /// <summary>An admin run (or the account's) on a device whose one Bluetooth printer is BT006 (the printer of 工单标签打印's print option).</summary>
        private (string, string) Run(IEnumerable<string> steps, string user = "admin", string password = "admin123")
        {
            var data = AppHost.NewFolder();
            Directory.CreateDirectory(Path.Combine(data, "bluetooth"));
            File.WriteAllText(Path.Combine(data, "bluetooth", "BT006"), "");
            var (output, exit) = AppHost.Run(data, AppHost.LaunchQuery(Server.Port),
                AppHost.Login(user, password).Concat(new[] { "tap 生产执行", "wait 设备点检" }).Concat(steps).ToArray());
            Assert.Equal(0, exit);
            Assert.DoesNotContain("crash:", output);
            return (output, data);
        }

        public void Dispose() => Server.Dispose();
    }

    public class MESQualityTests : IClassFixture<MESQualityFixture>
    {
        private readonly MESQualityFixture fixture;

        public MESQualityTests(MESQualityFixture fixture)
        {
            this.fixture = fixture;
        }

        private static string[] Steps(params string[] steps) => steps;

        /// <summary>A pick list's row, tapped twice (the first tap selects it), then the page again.</summary>
        private static string[] Pick(string row, string page) => Steps("wait " + row, "row listView " + row, "row listView " + row, "wait " + page);

        /// <summary>A list searched for one ticket (or quality order): the search bar, then ✓.</summary>
        private static string[] Search(string number) => Steps("type 2 " + number, "tap 3", "wait (1 rows)");

        public static IEnumerable<string> QualitySteps() =>
            // 待质检工票: WO006-201 (48 good, 2 bad) gets its quality order, once good and waste add up.
            Steps("screen quality new", "tap 待质检工票", "wait WO006-201").Concat(Search("WO006-201")).Concat(Steps("tap 新建", "wait 确认创建",
                "tap 确认创建", "wait 不等于工票可质检数量", "wait 质检良品数量：", "enter 12 1", "tap 15")).Concat(Pick("加工不良", "工废原因："))
            .Concat(Steps("tap 19")).Concat(Pick("张三", "所有者：")).Concat(Steps("enter 21 1", "tap 24")).Concat(Pick("来料不良", "料废原因："))
            .Concat(Steps("tap 28")).Concat(Pick("华东铸造", "料废供应商：")).Concat(Steps("tap 确认创建", "wait 工票质检完成", "wait 质检单号：QO",
                "back", "wait FrmNoQualityOrderList", "back", "wait FrmMainDetail"))
            // 工票质检: QO006-204 in detail, revoked; the fresh list. Then QO006-203's bad pieces (3) to rework: 9 is too many, 2.
            .Concat(Steps("screen quality revoke", "tap 工票质检", "wait QO006-203")).Concat(Search("WO006-204")).Concat(Steps("tap 详细信息",
                "wait 撤销", "tap 撤销", "wait 已撤销", "wait 工票质检明细 (FrmQualityOrderList)", "wait WO006-203"))
            .Concat(Steps("screen quality rework")).Concat(Search("WO006-203")).Concat(Steps("tap 返工", "wait 确认创建", "enter 7 9", "tap 确认创建",
                "wait 返工数量不能大于", "wait 返工数量：", "enter 7 2", "tap 确认创建", "wait 返工 (FrmQualityOrderList)", "wait 已返工",
                "back", "wait FrmQualityOrderList", "back", "wait FrmQualityOrderList", "back", "wait FrmMainDetail"))
            // 不良报废: a new scrap order of QO006-203's bad pieces (3): 9 is too many, 2; then SC006-201 modified.
            .Concat(Steps("screen scrap new", "tap 不良报废", "wait SC006-201", "tap 新增", "wait 确认创建", "tap 3")).Concat(Pick("QO006-203", "质检不良数量：3"))
            .Concat(Steps("tap 11")).Concat(Pick("华东铸造", "确认创建")).Concat(Steps("enter 17 9", "type 19 L261214", "tap 22"))
            .Concat(Pick("表面划伤", "确认创建")).Concat(Steps("tap 25")).Concat(Pick("无法返修", "确认创建")).Concat(Steps("tap 确认创建",
                "wait 不能大于质检不良数量", "wait 不良报废数量：", "enter 17 2", "tap 确认创建", "wait 不良报废单号：BF"))
            .Concat(Steps("screen scrap edit")).Concat(Search("QO006-205")).Concat(Steps("tap 详细信息", "wait 确认修改", "enter 18 1", "tap 确认修改",
                "wait 详细信息 (FrmScatterOrderScrapList)", "wait SC006-201"));

        public static IEnumerable<string> ShopFloorSteps() =>
            // 上下班 at WS006-01 (open, E006-202 on): the camera cancelled, then E006-201's card by the camera (on), by the wedge (off);
            // E006-202 off closes the shift, E006-201 opens the next.
            Steps("screen shift", "tap 上下班", "wait 已开班", "tap 1", "wait 请扫描条形码", "back", "wait 上下班确认", "tap 1", "wait 请扫描条形码",
                "camera E006-201", "wait 张三 上班", "wait 上下班确认", "enter 10 E006-201", "wait 张三 下班", "wait 上下班确认", "enter 10 E006-202",
                "wait 李四 下班", "wait 未开班", "enter 10 E006-201", "wait 开班，E006-201", "wait 已开班", "enter 10 E006-999",
                "wait 不存在", "wait 上下班确认", "back", "wait FrmMainDetail")
            // 工单登记: the ticket's camera cancelled, WO006-002 picked, E006-201 registered; an unknown card by the camera. The camera
            // waits until the page has loaded its station (a tap while it loads is dropped).
            .Concat(Steps("screen register", "tap 工单登记", "wait 工位名称：装配一工位", "wait 500", "tap 10", "wait 请扫描条形码", "back", "wait 工单登记确认", "tap 》"))
            .Concat(Pick("WO006-002", "工序步骤：20")).Concat(Steps("type 13 E006-201", "tap 工单登记确认", "wait 登记成功", "wait 登记结果：On",
                "tap 1", "wait 请扫描条形码", "camera E006-999", "wait E006-999不存在", "wait 工单登记确认", "back", "wait FrmMainDetail"))
            // 生产暂停 (card prefix C): no reason; the camera cancelled, then E006-202's card by the camera and a reason: WS006-01's ticket pauses; an unknown card.
            .Concat(Steps("screen suspend", "tap 生产暂停", "wait 生产暂停确认", "tap 生产暂停确认", "wait 暂停原因不能为空", "wait 员工刷卡：", "tap 1",
                "wait 请扫描条形码", "back", "wait 员工刷卡：", "tap 1", "wait 请扫描条形码", "camera CE006-202", "wait 生产暂停确认", "type 8 设备故障", "tap 生产暂停确认",
                "wait 创建日期：" + DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), "type 8 换模", "type 14 CE006-999",
                "tap 生产暂停确认", "wait 员工E006-999不存在", "wait 生产暂停确认", "back", "wait FrmMainDetail"))
            // 工单标签打印: EO006-201's four labels made and printed; searched again, the first reprinted.
            .Concat(Steps("screen labels", "tap 工单标签打印", "wait FrmExecutivePrintList", "type 2 EO006-201", "tap 3", "wait 生产工单单号：EO006-201",
                "tap 打印", "wait 打印完成", "wait 要求完工日期", "tap 3", "wait EO006-201-0004", "tap 重打印", "wait 打印完成", "wait 要求完工日期",
                "back", "wait FrmMainDetail"))
            // PID登记: PR006-202 and its pieces; a new one.
            .Concat(Steps("screen pid", "tap PID登记", "wait PR006-202", "row trlListView PR006-202", "wait PID明细", "tap PID明细", "wait PID006-202-2",
                "back", "wait PID明细", "back", "wait PR006-202", "screen pid new", "tap new", "wait PID明细", "back", "wait PR006-202"))
            // A new one: no PID, an unknown one, then PID006-301 by the camera and a remark, saved; opened, its remark and 关联 changed, saved.
            .Concat(Steps("screen pid save", "tap new", "wait PID明细", "tap 保存", "wait PID不能为空", "enter txtPID PID006-999", "wait PID006-999不存在",
                "tap 保存", "wait PID明细", "tap 5", "wait 请扫描条形码", "camera PID006-301", "wait 齿轮箱体", "type txtRemark 新件", "tap 保存", "wait PR2",
                "row trlListView PR2", "wait 新件", "type txtRemark 改过", "tap 14", "tap 保存", "wait PR006-202", "back", "wait FrmMainDetail"))
            // PR006-201 (seeded) with another PID and remark, saved.
            .Concat(Steps("screen pid seeded", "tap PID登记", "wait PR006-201", "row trlListView PR006-201", "wait PID明细", "enter txtPID PID006-202",
                "wait 电机端盖", "type txtRemark 换件", "tap 保存", "wait PR006-202", "back", "wait FrmMainDetail"));

        public static IEnumerable<string> LineSteps() =>
            // line006 on PL006-01: 工单开工 before the line's shift opens; 上下班 opens it with E006-201's card; 工单开工 lists the line's tickets,
            // WO006-301 starts and pauses; 工单登记 registers E006-202 on it.
            Steps("screen line launch", "tap 工单开工", "wait 未找到工位开班信息", "wait WO006-302", "back", "wait FrmMainDetail",
                "screen line shift", "tap 上下班", "wait 未开班", "enter 10 E006-201", "wait 开班，E006-201", "wait 已开班", "back", "wait FrmMainDetail",
                "screen line tickets", "tap 工单开工", "wait WO006-302", "row scatterList WO006-301", "wait 重新开工", "tap 开工", "wait 已开工", "wait 状态：开工",
                "tap 暂停", "wait 已暂停", "wait 状态：暂停", "back", "wait FrmLaunch", "back", "wait FrmMainDetail",
                "screen line register", "tap 工单登记", "wait 工单登记确认", "type 8 WO006-301", "type 13 E006-202", "tap 工单登记确认", "wait 登记成功",
                "wait 登记结果：On", "back", "wait FrmMainDetail");

        /// <summary>What run <paramref name="run"/> printed from "screen &lt;marker&gt;" to the next marker.</summary>
        private string Slice(int run, string marker)
        {
            var output = fixture[run].output;
            int at = output.IndexOf("> screen " + marker + "\n", StringComparison.Ordinal);
            Assert.True(at >= 0, "no marker " + marker + " in:\n" + output);
            int end = output.IndexOf("> screen ", at + 1, StringComparison.Ordinal);
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }

        private object Scalar(string sql, string number) =>
            fixture.Server.Database.Scalar(sql, new Dictionary<string, object> { ["@n"] = number });

        [Fact]
        public void A_completed_ticket_gets_its_quality_order_once_good_and_waste_add_up()
        {
            var slice = Slice(0, "quality new");
            Assert.Matches("row \\d+: 工序工票单号：WO006-201 \\| 工票状态：  完工 [^\n]*\\| 新建", slice);
            AppHost.Message("质检良品数量与不良品数量之和不等于工票可质检数量", slice);
            AppHost.Message("工票质检完成", slice);
            Assert.Equal("Inspected 48 1 1", Scalar("select ScatterOrderStatus || ' ' || cast(QualifiedQty as int) || ' ' || cast(IndustrialWasteQty as int) || ' ' || cast(WasteQty as int) from MES_ScatterOrder where Number = @n", "WO006-201"));
            Assert.Equal("Normal 48 IW01 E006-201 MW01 V006-201", Scalar("select qo.QualityOrderStatus || ' ' || cast(qo.QualifiedQty as int) || ' ' || i.IndustrialWasteReason || ' ' || i.OwnerCode"
                + " || ' ' || w.WasteReason || ' ' || w.WasteSupplierCode from MES_QualityOrder qo join MES_ScatterOrder so on so.ID = qo.ScatterOrderID"
                + " join MES_QualityOrderIndustrial i on i.MID = qo.ID join MES_QualityOrderWaste w on w.MID = qo.ID where so.Number = @n and qo.Number like 'QO2%'", "WO006-201"));
        }

        [Fact]
        public void A_quality_order_opens_in_detail_and_is_revoked()
        {
            var slice = Slice(0, "quality revoke");
            Assert.Contains("label \"质检单号：QO006-204\"", slice);
            AppHost.Message("质检单QO006-204已撤销", slice);
            // The fresh list: WO006-204 waits for a quality order again.
            var fresh = AppHost.After(slice, "wait WO006-203");
            Assert.Matches("工序工票单号：WO006-204 \\| 工票状态：  完工 \\| 质检单号： [^\n]*\\| 新建", fresh);
            Assert.DoesNotContain("QO006-204", fresh);
            Assert.Equal("Revoke 1", Scalar("select QualityOrderStatus || ' ' || IsDelete from MES_QualityOrder where Number = @n", "QO006-204"));
            Assert.Equal("Complete", Scalar("select ScatterOrderStatus from MES_ScatterOrder where Number = @n", "WO006-204"));
        }

        [Fact]
        public void A_quality_orders_bad_pieces_go_back_to_rework()
        {
            var slice = Slice(0, "quality rework");
            Assert.Contains("label \"质检不良数量：3\"", slice);
            AppHost.Message("返工数量不能大于之间不良数量", slice);
            Assert.Matches("质检单号：QO006-203 \\| 质检状态：已返工", AppHost.After(slice, "wait 已返工"));
            Assert.Equal("2.0", Convert.ToString(Scalar("select group_concat(r.ReworkQty) from MES_QualityOrderRework r join MES_QualityOrder qo on qo.ID = r.MID where qo.Number = @n", "QO006-203"), CultureInfo.InvariantCulture));
        }

        [Fact]
        public void A_scrap_order_is_made_from_a_quality_orders_bad_pieces()
        {
            var slice = Slice(0, "scrap new");
            Assert.Contains("row 1: 不良报废单号：SC006-201 | 质检单号：QO006-205", slice);
            // The quality order picked fills the site, part, step and bad pieces.
            Assert.Matches("label \"组织编码：S01  一厂\"[\\s\\S]*label \"质检不良数量：3\"[\\s\\S]*entry = \"机加\"[\\s\\S]*entry = \"P006-01\"", AppHost.After(slice, "row listView QO006-203"));
            AppHost.Message("不良报废数量不能大于质检不良数量", slice);
            Assert.Matches("不良报废单号：BF\\d{9} \\| 质检单号：QO006-203", AppHost.After(slice, "wait 不良报废单号：BF"));
            Assert.Equal("QO006-203 10 V006-201 2 L261214 NG02 SR01", Scalar("select QualityOrderNumber || ' ' || DutyProcessStep || ' ' || DutySupplierCode || ' ' || cast(d.ScarpQty as int)"
                + " || ' ' || d.ScarpLot || ' ' || d.NGReason || ' ' || d.ScarpReason from VW_MES_ScatterOrderScrap s join MES_ScatterOrderScrapDetail d on d.MID = s.ID where s.Number like @n", "BF%"));
        }

        [Fact]
        public void A_scrap_order_is_modified()
        {
            Assert.Contains("button \"确认修改\"", Slice(0, "scrap edit"));
            Assert.Equal(1.0, Convert.ToDouble(Scalar("select d.ScarpQty from MES_ScatterOrderScrapDetail d join MES_ScatterOrderScrap s on s.ID = d.MID where s.Number = @n", "SC006-201")));
        }

        [Fact]
        public void A_staff_card_goes_on_and_off_the_work_stations_shift()
        {
            var slice = Slice(1, "shift");
            Assert.Contains("label \"工位编码：WS006-01\"", slice);
            Assert.Contains("label \"工作班次：D 白班\"", slice);
            AppHost.Message("E006-201 张三 上班", slice);
            AppHost.Message("E006-201 张三 下班", slice);
            Assert.Contains("label \"开班状态：未开班\"", AppHost.After(slice, "wait 李四 下班"));
            AppHost.Message("开班，E006-201 张三 上班", slice);
            AppHost.Message("员工卡号E006-999不存在", slice);
            // The seeded shift closed with its last card off; the next one holds E006-201.
            Assert.Equal("Close E006-201:off E006-202:off; Open E006-201:on", Scalar("select group_concat(State, '; ') from (select po.ProcessOrderType || ' ' || group_concat(s.StaffCode"
                + " || ':' || case when s.OffTime is null then 'on' else 'off' end, ' ') as State from MES_ProcessOrder po join (select * from MES_ProcessOrderStaff order by StaffCode) s"
                + " on s.MID = po.ID where po.WorkStationCode = @n group by po.ID order by po.ProcessOrderType)", "WS006-01"));
        }

        [Fact]
        public void A_staff_member_is_registered_on_a_ticket()
        {
            var slice = Slice(1, "register");
            AppHost.Message("张三（E006-201）登记成功", slice);
            Assert.Contains("row 1: E006-201 | 张三 | 上岗日期：", slice);
            AppHost.Message("E006-999不存在", slice);
            Assert.Equal("WO006-002 Staff On", Scalar("select ScatterOrderNumber || ' ' || RegisterType || ' ' || RegisterStatus from VW_MES_RegisterOrder where RegisterCode = @n", "E006-201"));
        }

        [Fact]
        public void A_work_stations_started_ticket_is_suspended_by_a_staff_card()
        {
            var slice = Slice(1, "suspend");
            AppHost.Message("暂停原因不能为空。", slice);
            AppHost.Message("员工E006-999不存在", slice);
            Assert.Equal("Pause", Scalar("select ScatterOrderStatus from MES_ScatterOrder where Number = @n", "WO006-001"));
            Assert.Equal("WS006-01 WO006-001 Suspend", Scalar("select s.WorkStationCode || ' ' || so.Number || ' ' || s.SuspendOrderStatus from MES_SuspendOrder s"
                + " join MES_ScatterOrder so on so.ID = s.ScatterOrderID where s.StaffCode = @n and so.Number = 'WO006-001'", "E006-202"));
        }

        [Fact]
        public void A_staff_card_with_the_card_prefix_suspends_whatever_the_reason()
        {
            Assert.DoesNotContain("员工卡号规则", Slice(1, "suspend"));
            Assert.Equal("Pause E006-202", Scalar("select so.ScatterOrderStatus || ' ' || s.StaffCode from MES_SuspendOrder s join MES_ScatterOrder so on so.ID = s.ScatterOrderID"
                + " where so.Number = @n", "WO006-001"));
        }

        [Fact]
        public void An_executive_orders_labels_are_made_and_printed_on_the_bluetooth_printer()
        {
            var slice = Slice(1, "labels");
            AppHost.Message("打印完成，已发送至打印机", slice);
            Assert.Contains("row 4: 追溯ID：EO006-201-0004 | 重打印", slice);
            // Four labels, then the first again.
            var printed = File.ReadAllText(Path.Combine(fixture[1].data, "bluetooth", "BT006"));
            Assert.Equal(new[] { "0001", "0002", "0003", "0004", "0001" }, printed.Split('\n').Where(l => l.StartsWith("追溯码:")).Select(l => l.Trim().Substring(14)));
            Assert.Contains("工单:EO006-201", printed);
            Assert.Equal(4.0, Convert.ToDouble(Scalar("select PrintQty from MES_ExecutiveOrder where Number = @n", "EO006-201")));
        }

        [Fact]
        public void A_PID_registration_opens_with_its_flags_and_lists_its_pieces()
        {
            var slice = Slice(1, "pid");
            Assert.Contains("row 1: 单号：PR006-202 | 创建：admin(系统管理员)", slice);
            var edit = AppHost.After(slice, "row trlListView PR006-202");
            Assert.Contains("entry txtPID = \"PID006-202\"", edit);
            Assert.Matches("label \"抽检\"\n *\\d+\\. switch on\n *\\d+\\. label \"关联\"\n *\\d+\\. switch on\n *\\d+\\. label \"成品外定点\"\n *\\d+\\. switch off", edit);
            Assert.Contains("row 2: 零件：P006-02 电机端盖  | 追溯ID：PID006-202-2", AppHost.After(slice, "tap PID明细"));
            // A new registration: its check group, every flag on.
            var created = Slice(1, "pid new");
            Assert.Contains("label \"检验组：PID\"", created);
            Assert.DoesNotContain("switch off\n", AppHost.After(created, "wait PID明细").Split("> back")[0]);
        }

        [Fact]
        public void A_PID_registration_is_saved_new_then_edited_and_an_empty_or_unknown_PID_is_refused()
        {
            var slice = Slice(1, "pid save");
            Assert.Contains("label \"PID不能为空\"", slice);
            Assert.Contains("label \"PID006-999不存在\"", slice);
            Assert.Matches("row 1: 单号：PR\\d{9} \\| 创建：admin", AppHost.After(slice, "wait PR2"));
            Assert.Equal("PID006-301 P006-01 改过 1 0 PID006-301", Scalar("select r.PID || ' ' || r.PartCode || ' ' || r.Remark || ' ' || r.IsND || ' ' || r.IsGL"
                + " || ' ' || group_concat(d.PID) from MES_PIDRegister r join MES_PIDRegisterDetail d on d.MID = r.ID where r.Number like @n group by r.ID", "PR2%"));
        }

        [Fact]
        public void A_seeded_PID_registration_is_saved_and_its_piece_follows_its_PID()
        {
            Assert.DoesNotContain("不存在", Slice(1, "pid seeded"));
            Assert.Equal("PID006-202 P006-02 换件 PID006-202", Scalar("select r.PID || ' ' || r.PartCode || ' ' || r.Remark || ' ' || group_concat(d.PID)"
                + " from MES_PIDRegister r join MES_PIDRegisterDetail d on d.MID = r.ID where r.Number = @n group by r.ID", "PR006-201"));
        }

        [Fact]
        public void A_line_user_opens_the_lines_shift_and_starts_registers_the_lines_tickets()
        {
            AppHost.Message("未找到工位开班信息!", Slice(2, "line launch"));
            var shift = Slice(2, "line shift");
            Assert.Contains("label \"工组编码：PL006-01\"", shift);
            AppHost.Message("开班，E006-201 张三 上班", shift);
            var tickets = Slice(2, "line tickets");
            Assert.Contains("row 2: 工序工票单号：WO006-302 | 工票状态：  派工", tickets);
            AppHost.Message("工票WO006-301已暂停", tickets);
            AppHost.Message("李四（E006-202）登记成功", Slice(2, "line register"));
            Assert.Equal("Open E006-201", Scalar("select po.ProcessOrderType || ' ' || s.StaffCode from MES_ProcessOrder po join MES_ProcessOrderStaff s on s.MID = po.ID"
                + " where po.WorkStationCode = @n", "PL006-01"));
            Assert.Equal("Pause WO006-301", Scalar("select so.ScatterOrderStatus || ' ' || r.ScatterOrderNumber from VW_MES_RegisterOrder r join MES_ScatterOrder so"
                + " on so.ID = r.ScatterOrderID where r.RegisterCode = @n", "E006-202"));
        }
    }
}
