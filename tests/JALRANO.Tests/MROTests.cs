// Part 007 MRO's jobs, each from the program's start: one server stand-in and one app run (admin, then user) carry them all in
// turn, 006's 报修, the task lists, the patrol and maintenance checks, the repair lists and the repair page, user's report; each
// test reads its part of the run's screen (between two `screen <marker>` commands) and the database.
extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using server::JALRANO.Server;
using Xunit;

namespace JALRANO.Tests
{
    public sealed class MROFixture : IDisposable
    {
        public ServerHost Server { get; } = ServerHost.Start(0, AppHost.NewFolder("jalrano-server-"));

        private readonly Lazy<string> output;

        public MROFixture()
        {
            output = new Lazy<string>(Run);
        }

        /// <summary>What the one app run printed.</summary>
        public string Output => output.Value;

        private static readonly string[] Script =
        {
            // 006's 工单开工 → 报修 opens the report before any 007 page has loaded the list boxes.
            "tap 生产执行", "wait 设备点检", "tap 工单开工", "wait WO006-108", "row scatterList WO006-101", "wait 工序工票：WO006-101",
            "tap 报修", "wait 单据状态：  新建", "screen repair from ticket", "back", "wait 工序工票：WO006-101", "back", "wait WO006-108",
            "back", "wait 设备点检", "back", "wait 设备维修",
            // The task lists: a page, the next page, a task's items, a pull back to the first page; the maintenance list, pulled.
            "tap 设备维修", "wait 巡检任务", "tap 巡检任务", "wait PT007-118", "screen patrol tasks",
            "tap 加载更多", "wait PT007-120", "screen patrol tasks more",
            "row patrolTaskList 1", "wait 检验项目历史", "screen patrol task items", "back",
            "wait PT007-120", "pull patrolTaskList", "wait 加载更多", "screen patrol tasks pulled", "back",
            "wait 保养任务", "tap 保养任务", "wait MT007-001", "screen maintenance tasks", "pull patrolTaskList", "wait MT007-001",
            "screen maintenance tasks pulled", "back",
            // The patrol check of 空压机: an unknown device, the camera scan, OK, a value out of limits, cancel and scan again,
            // the item's history, the last item, the record.
            "wait 巡检执行", "tap 巡检执行", "wait txtScanText", "type txtScanText M007-99", "tap 扫描", "wait txtScanText = \"\"", "screen patrol unknown device",
            "tap 扫描", "wait FrmScan", "camera M007-01", "wait 外观无破损", "screen patrol first item",
            "tap OK", "wait 合格", "tap 下一项【1/3】", "wait 气压", "enter txtInput 0.9", "wait 不合格", "screen patrol value",
            "tap 下一项【2/3】", "wait 铭牌编号", "tap 取消", "wait txtScanText", "screen patrol cancelled",
            "type txtScanText M007-01", "tap 扫描", "wait 下一项【3/3】", "tap 项目历史", "wait 检验项目历史", "screen patrol item history", "back",
            "wait 铭牌编号", "enter txtInput M007-01", "wait 合格", "tap 下一项【3/3】", "wait txtScanText",
            "tap 检验记录", "wait 检验项目历史", "screen patrol record", "back", "back",
            // The maintenance check opens the maintenance task of the same device.
            "wait 保养执行", "tap 保养执行", "wait txtScanText", "type txtScanText M007-01", "tap 扫描", "wait 润滑油已加注", "screen maintenance check", "back",
            // A fault reported with a picture from the album and a photo.
            "wait 设备报修", "tap 设备报修", "wait RO007-004", "screen repair report list",
            "tap new", "wait 报修人员", "tap 8", "wait 冲床", "row listView 1", "row listView 1", "wait 空压机",
            "tap 11", "wait 电气故障", "row listView 2", "row listView 2", "wait 故障类型：机械故障",
            "tap 13", "wait 紧急", "row listView 2", "row listView 2", "wait 故障等级：紧急",
            "type 15 电机过热", "tap 相册", "tap 拍照", "screen repair new", "tap 提交", "wait 设备报修 (FrmRepairOrderList)", "back",
            // Each stage's list and its button: RO007-001 is accepted, arrived at, repaired and checked.
            "wait 维修接单", "tap 维修接单", "wait RO007-002", "screen repair accept list", "tap 确认接单", "wait 确认接单 (FrmRepairOrderEdit)",
            "type 12 马上到", "tap 确认接单", "wait 维修接单 (FrmRepairOrderList)", "screen repair accepted", "back",
            "wait 维修到场", "tap 维修到场", "wait 到场确认", "tap 到场确认", "wait 到场确认 (FrmRepairOrderEdit)", "tap 到场确认",
            "wait 维修到场 (FrmRepairOrderList)", "back",
            "wait 维修完工", "tap 维修完工", "wait 维修完成", "tap 维修完成", "wait 维修完成 (FrmRepairOrderEdit)", "tap 维修完成",
            "wait 维修完工 (FrmRepairOrderList)", "back",
            "wait 维修验收", "tap 维修验收", "wait 验收确认", "tap 验收确认", "wait 验收确认 (FrmRepairOrderEdit)", "tap 验收确认",
            "wait 维修验收 (FrmRepairOrderList)", "screen repair stages done", "back",
            // The new report again, with its uploaded photos, is cancelled.
            "wait 设备报修", "tap 设备报修", "wait RO007-004", "row repairOrderList 5", "wait [image RO", "screen repair reopened",
            "tap 取消", "wait 确认要取消报修单", "answer 确定", "wait 设备报修 (FrmRepairOrderList)", "screen repair cancelled",
            // The search box keeps the orders of the device typed.
            "type 3 M007-02", "tap 4", "wait 暂时没有数据", "screen repair searched", "back",
            // user reports a fault under its own site and department.
            "wait 更多", "tap 更多", "wait 注销", "tap 注销", "wait txtPwd", "enter txtUserID user", "enter txtPwd user123", "wait JALRANO 集团",
            "answer JALRANO 集团", "wait JALRANO 测试环境 (FrmMainDetail)", "wait !hud:", "wait 1000", "tap 设备维修", "wait 设备报修", "tap 设备报修", "wait RO007-004",
            "tap new", "wait 报修人员：E007", "screen user new", "back", "wait 设备报修 (FrmRepairOrderList)", "screen done",
        };

        private string Run()
        {
            var data = AppHost.NewFolder();
            // A picture in the device's picture folder, which the album offers.
            Directory.CreateDirectory(Path.Combine(data, "Pictures"));
            File.WriteAllBytes(Path.Combine(data, "Pictures", "album.png"), new byte[] { 1, 2, 3 });
            var (text, exit) = AppHost.Run(data, AppHost.LaunchQuery(Server.Port), AppHost.Login("admin", "admin123").Concat(Script).ToArray());
            Assert.Equal(0, exit);
            Assert.DoesNotContain("crash:", text);
            return text;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    public class MROTests : IClassFixture<MROFixture>
    {
        private readonly MROFixture fixture;

        public MROTests(MROFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>What the screen printed from `screen <paramref name="from"/>` up to the next marker `screen <paramref name="to"/>`.</summary>
        private string Between(string from, string to)
        {
            var output = fixture.Output;
            int start = output.IndexOf("> screen " + from + "\n", StringComparison.Ordinal);
            int end = output.IndexOf("> screen " + to + "\n", Math.Max(start, 0), StringComparison.Ordinal);
            Assert.True(start >= 0 && end > start, "no screen " + from + " .. " + to + " in:\n" + output);
            return output.Substring(start, end - start);
        }

        /// <summary>A value of the database after the run (a fact may read it before any screen).</summary>
        private object Scalar(string sql)
        {
            _ = fixture.Output;
            return fixture.Server.Database.Scalar(sql);
        }

        [Fact]
        public void Task_lists_are_pulled_back_to_their_first_page()
        {
            var patrol = Between("patrol tasks pulled", "maintenance tasks");
            Assert.Contains("list patrolTaskList (20 rows)", patrol);
            Assert.Contains("button \"加载更多\"", patrol);
            Assert.DoesNotContain("! no list to pull", Between("maintenance tasks", "maintenance tasks pulled"));
        }

        [Fact]
        public void The_repair_lists_search_keeps_the_orders_of_the_device()
        {
            var searched = Between("repair searched", "user new");
            Assert.Contains("search = \"M007-02\"", searched);
            Assert.Contains("list repairOrderList (0 rows)", searched);
        }

        [Fact]
        public void A_reports_photos_are_kept_under_names_of_their_own()
        {
            var number = (string)Scalar("select Number from MRO_RepairOrder where Number not like 'RO007-%'");
            var name = (string)Scalar($"select f.FileName from MDC_FileList f join MRO_RepairOrder r on r.ID = f.ColumnID where r.Number = '{number}' order by f.FileName limit 1");
            Assert.Matches("^" + number + "_[0-9a-f]{32}\\.png$", name);
            Assert.True(File.Exists(Path.Combine(fixture.Server.DataFolder, "files", "MRO", name)));
            Assert.Contains("[image " + name + "]", Between("repair reopened", "repair cancelled"));
        }

        [Fact]
        public void User_reports_a_fault_under_its_own_site_and_department()
        {
            var added = Between("user new", "done");
            Assert.Contains("label \"组织编码：S01  一厂\"", added);
            Assert.Contains("label \"部门信息：D007-01 设备部\"", added);
            Assert.Contains("label \"报修人员：E007-02  赵工\"", added);
        }

        [Fact]
        public void The_report_opened_from_a_work_ticket_shows_its_status()
        {
            var report = Between("repair from ticket", "patrol tasks");
            Assert.Contains("== 新建 (FrmRepairOrderEdit) ==", report);
            Assert.Contains("label \"单据状态：  新建  \"", report);
        }

        [Fact]
        public void A_stage_moves_only_an_order_at_the_stage_before_it()
        {
            // RO007-003 has arrived (30): it is not accepted (20), checked (50) or reported (10) again.
            foreach (var stage in new[] { "20", "50", "10" })
            {
                var sets = fixture.Server.Database.RunProcedure("SP_MRO_RepairOrderStage", new[] { "c0073000-0000-0000-0000-000000000003", stage, "", "admin" }
                    .Select(v => new KeyValuePair<string, object>(null, v)).ToList());
                Assert.Empty(sets.Last());
            }
            Assert.Equal("30", Scalar("select Status from MRO_RepairOrder where Number = 'RO007-003'"));
        }

        [Fact]
        public void Task_lists_show_the_open_tasks_a_page_at_a_time_and_open_a_tasks_items()
        {
            var first = Between("patrol tasks", "patrol tasks more");
            Assert.Contains("list patrolTaskList (20 rows)", first);
            Assert.Contains("row 1: 巡检任务单号：PT007-001 | 单据状态：  未检验   | 组织信息：S01  一厂 | 巡检计划单号：PP007-01 | 设备信息：M007-01  空压机", first);
            Assert.DoesNotContain("PT007-000", first);
            Assert.Contains("button \"加载更多\"", first);
            var more = Between("patrol tasks more", "patrol task items");
            Assert.Contains("list patrolTaskList (22 rows)", more);
            Assert.Contains("row 22: 巡检任务单号：PT007-120", more);
            Assert.DoesNotContain("加载更多", more.Substring(more.IndexOf("\n", StringComparison.Ordinal)));
            var items = Between("patrol task items", "maintenance tasks");
            Assert.Contains("== 巡检任务-检验项目历史 (FrmPatrolTaskItems) ==", items);
            Assert.Contains("list potrolCheckList (3 rows)", items);
            Assert.Contains("row 2: 设备信息：M007-01  空压机 | 检验项目内容：气压(MPa) | 检验项目方式：上下限", items);
            var maintenance = Between("maintenance tasks", "maintenance tasks pulled");
            Assert.Contains("list patrolTaskList (1 rows)", maintenance);
            Assert.Contains("row 1: 巡检任务单号：MT007-001", maintenance);
        }

        [Fact]
        public void A_scanned_device_is_checked_item_by_item_with_cancel_and_history()
        {
            // A device without an open task opens none.
            var unknown = Between("patrol unknown device", "patrol first item");
            Assert.Contains("label \"巡检任务单号：\"\n", unknown.Substring(0, unknown.IndexOf("> tap", StringComparison.Ordinal)));
            var first = Between("patrol first item", "patrol value");
            Assert.Contains("label \"巡检任务单号：PT007-001\"", first);
            Assert.Contains("label \"检验项目内容：外观无破损\"", first);
            Assert.Contains("button \"下一项【1/3】\"", first);
            Assert.Contains("label \"√ 合格\"", first);
            var value = Between("patrol value", "patrol cancelled");
            Assert.Contains("label \"× 不合格\"", value);
            var cancelled = Between("patrol cancelled", "patrol item history");
            Assert.Contains("entry txtScanText", cancelled);
            Assert.DoesNotContain("button \"OK\"", cancelled.Substring(0, cancelled.IndexOf("> type", StringComparison.Ordinal)));
            // Scanned again, the check goes on at the item left; its history is the value the earlier task recorded.
            Assert.Contains("label \"检验项目内容：铭牌编号\"", cancelled);
            var history = Between("patrol item history", "patrol record");
            Assert.Contains("list potrolCheckList (1 rows)", history);
            Assert.Contains("row 1: 设备信息：M007-01  空压机 | 检验项目内容：铭牌编号 | 检验项目方式：匹配字符 | 检验项目操作： | M007-01 | 检验项目结果： | √", history);
            // The last item done, the scan box is back.
            Assert.Contains("entry txtScanText", history.Substring(history.IndexOf("> tap 下一项【3/3】", StringComparison.Ordinal)));
            var record = Between("patrol record", "maintenance check");
            Assert.Contains("row 2: 设备信息：M007-01  空压机 | 检验项目内容：气压(MPa) | 检验项目方式：上下限 | 检验项目操作： | 0.9 | 检验项目结果： | ×", record);
            Assert.Equal("Checked", Scalar("select CheckStatus from MRO_TaskDevice where ID = 'c0071100-0000-0000-0000-000000000001'"));
            Assert.Equal("1:1;0.9:0;M007-01:1", Scalar("select group_concat(CheckValue || ':' || CheckResult, ';') from (select * from MRO_TaskItem where MID = 'c0071100-0000-0000-0000-000000000001' order by Sort)"));
            Assert.Equal("NotCheck", Scalar("select CheckStatus from MRO_TaskDevice where ID = 'c0071100-0000-0000-0000-000000000002'"));
            // The maintenance page takes the device's maintenance task.
            var maintenance = Between("maintenance check", "repair report list");
            Assert.Contains("label \"保养任务单号：MT007-001\"", maintenance);
            Assert.Equal("Checking", Scalar("select CheckStatus from MRO_TaskDevice where ID = 'c0072100-0000-0000-0000-000000000001'"));
        }

        [Fact]
        public void Repair_lists_show_the_orders_of_their_stage_with_its_button()
        {
            var report = Between("repair report list", "repair new");
            Assert.Contains("toolbar \"new\"", report);
            Assert.Contains("list repairOrderList (4 rows)", report);
            Assert.Contains("row 1: 设备报修单号：RO007-001 | 单据状态：  待接单   | 组织编码：S01  一厂 | 设备名称：空压机 | 故障类型：机械故障 | 故障等级：紧急 | 报修部门：设备部", report);
            var accept = Between("repair accept list", "repair accepted");
            Assert.Contains("list repairOrderList (3 rows)", accept);
            Assert.Contains("button \"确认接单\" (row 1)", accept);
            Assert.DoesNotContain("button \"确认接单\" (row 2)", accept);
            Assert.Contains("== 确认接单 (FrmRepairOrderEdit) ==", accept);
            Assert.Contains("row 1: 设备报修单号：RO007-001 | 单据状态：  已接单", Between("repair accepted", "repair stages done"));
        }

        [Fact]
        public void A_fault_is_reported_with_its_photos_and_orders_move_through_the_stages_or_are_cancelled()
        {
            var added = Between("repair new", "repair accept list");
            Assert.Contains("[image album.png]", added);
            Assert.Contains("[image IMG_", added);
            Assert.Contains("> wait 设备报修 (FrmRepairOrderList)\n== 设备报修 (FrmRepairOrderList) ==", added);
            var number = (string)Scalar("select Number from MRO_RepairOrder where Number not like 'RO007-%'");
            Assert.Matches(@"^RO\d{6}001$", number);
            Assert.Equal("M007-01|M|2|电机过热|S01|E007-01|admin|1",
                Scalar($"select DeviceCode || '|' || FaultType || '|' || FaultLevel || '|' || FaultContent || '|' || SiteCode || '|' || StaffCode || '|' || CreateUser || '|' || (ReportDate is not null) from MRO_RepairOrder where Number = '{number}'"));
            var files = Path.Combine(fixture.Server.DataFolder, "files", "MRO");
            Assert.Equal(2L, Convert.ToInt64(Scalar($"select count(*) from MDC_FileList f join MRO_RepairOrder r on r.ID = f.ColumnID where r.Number = '{number}' and f.BusinessType = 'MRO'")));
            Assert.Equal(2, Directory.GetFiles(files).Length);
            // RO007-001 went through the stages, each by admin in turn, the remark kept; RO007-002 waits where it was.
            Assert.Equal("50|admin|admin|admin|admin|马上到|1", Scalar("select Status || '|' || ResponseUser || '|' || ArrivalUser || '|' || RepaireUser || '|' || ConfirmUser || '|' || HisRemark"
                + " || '|' || (ResponseTime <= ArrivalTime and ArrivalTime <= RepaireTime and RepaireTime <= ConfirmTime) from MRO_RepairOrder where Number = 'RO007-001'"));
            Assert.Equal("20", Scalar("select Status from MRO_RepairOrder where Number = 'RO007-002'"));
            // Opened again, the report shows its uploaded photos; cancelled, it is 15.
            var reopened = Between("repair reopened", "repair cancelled");
            Assert.Contains("label \"设备报修单号：" + number + "\"", reopened);
            Assert.Equal("15", Scalar($"select Status from MRO_RepairOrder where Number = '{number}'"));
        }
    }
}
