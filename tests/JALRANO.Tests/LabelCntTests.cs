// Part 003 LabelCnt: the jobs of 标签盘点 → 盘点 (FrmCntSet), each from the program's start, against one server stand-in:
// one app run carries the jobs (each fact reads its slice), a second run the screen's settings turned off.
extern alias server;
using System;
using System.IO;
using System.Linq;
using server::JALRANO.Server;
using Xunit;

namespace JALRANO.Tests
{
    /// <summary>
    /// Holds one server and two app runs for the LabelCnt facts. Each run starts only when a fact
    /// first asks for it, and then serves every fact from the same output.
    /// </summary>
    public sealed class LabelCntRuns : IDisposable
    {
        /// <summary>
        /// The server runs on a free port in its own folder, apart from CoreJobTests' server.
        /// </summary>
        public readonly ServerHost Server = ServerHost.Start(0, AppHost.NewFolder("jalrano-server-"));
        private readonly Lazy<string> jobs, settingsOff;

        public LabelCntRuns()
        {
            // The camera comes last: its scan line animates on after the scan, and each later command then waits its longest.
            jobs = new Lazy<string>(() => Run(
                "wait 暂时没有数据", "screen start", "tap 创建快速盘点?", "wait 创建盘点的库位不能为空！", "wait 盘点 (FrmCntSet)",
                "enter txtSearch L003-A2", "wait 暂时没有数据", "tap 创建快速盘点?", "wait 快速盘点已创建", "wait 盘点 (FrmCntSet)", "screen created",
                "enter txtSearch L003-Z9", "wait 暂时没有数据", "tap 创建快速盘点?", "wait 不存在", "wait 盘点 (FrmCntSet)",
                "enter txtSearch L003-A1", "wait PD003-001", "screen typed",
                "tap 完成盘点", "wait 完成盘点：admin", "wait 盘点 (FrmCntSet)", "screen forward",
                "tap 重新盘点", "wait 重新盘点：admin", "wait 盘点 (FrmCntSet)", "screen back",
                "enter txtSearch L003-B1", "wait 加载更多", "screen first page", "tap 加载更多", "wait (12 rows)", "screen more",
                "pull qualityList", "wait (10 rows)", "screen pulled",
                "tap image scanlable.png", "wait FrmScan", "camera L003-A1", "wait (2 rows)", "screen scanned"));
            // This run changes server settings, so it must follow the jobs run.
            settingsOff = new Lazy<string>(() =>
            {
                // Whichever fact comes first, the jobs run finishes before the settings below
                // change.
                _ = jobs.Value;
                // Sets LabelCnt_Set's Setting row to '1' and its IsEdit row to '0'; the
                // settings-off facts then expect no quick count and no row buttons.
                Server.Database.Execute("update SYS_FuncD set Value = '1' where FuncID = 'LabelCnt_Set' and FuncType = 'Setting'; " +
                    "update SYS_FuncD set Value = '0' where FuncID = 'LabelCnt_Set' and FuncType = 'IsEdit'");
                return Run("wait 暂时没有数据", "screen start", "enter txtSearch L003-A1", "wait PD003-001", "screen typed");
            });
        }

        /// <summary>
        /// The first read runs the app; later reads get the same output.
        /// </summary>
        public string Jobs => jobs.Value;
        public string SettingsOff => settingsOff.Value;

        /// <summary>
        /// Each run logs in from a fresh folder, opens 标签盘点 and then 盘点, and runs the given
        /// commands.
        /// </summary>
        private string Run(params string[] commands)
        {
            var (output, exit) = AppHost.Run(AppHost.NewFolder(), AppHost.LaunchQuery(Server.Port),
                AppHost.Login("admin", "admin123").Concat(new[] { "tap 标签盘点", "wait 盘点", "tap 盘点" }).Concat(commands).ToArray());
            // The run must exit with 0 and print no crash and no line starting "! ".
            Assert.Equal(0, exit);
            Assert.DoesNotContain("crash:", output);
            Assert.DoesNotContain("\n! ", output);
            return output;
        }

        /// <summary>What the screen printed from the command <paramref name="from"/> up to the command <paramref name="to"/>.</summary>
        public static string Slice(string output, string from, string to)
        {
            // The slice runs from the first "from" echo to the next "to" echo after it, not
            // skipping waits as At does. A missing "from" gives at = -1, which the assert reports.
            int at = output.IndexOf("> " + from + "\n", StringComparison.Ordinal), end = output.IndexOf("> " + to + "\n", at + 1, StringComparison.Ordinal);
            Assert.True(at >= 0 && end > at, "no " + from + " .. " + to + " in:\n" + output);
            return output.Substring(at, end - at);
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    public class LabelCntTests : IClassFixture<LabelCntRuns>
    {
        private readonly LabelCntRuns runs;

        public LabelCntTests(LabelCntRuns runs)
        {
            this.runs = runs;
        }

        /// <summary>
        /// Single-statement queries with no parameters.
        /// </summary>
        private object Scalar(string sql) => runs.Server.Database.Scalar(sql);

        [Fact]
        public void The_count_sheets_of_a_location_typed_or_scanned_by_the_camera()
        {
            var typed = LabelCntRuns.Slice(runs.Jobs, "screen typed", "tap 完成盘点");
            // The first line is the full row format, fields joined by " | ".
            Assert.Contains("row 1: 单号：PD003-002 | 状态：  已审核   | 地点：S01  一厂 | 储位：L003-A1  货架A1 | 仓库：W003-01  原料仓 | 库存状态：Q003  合格 | 消息：审核：admin\n", typed);
            Assert.Contains("row 2: 单号：PD003-001 | 状态：  盘点中", typed);
            // The scanned slice runs to the end, after the camera answered L003-A1.
            var scanned = AppHost.After(runs.Jobs, "screen scanned");
            Assert.Contains("entry txtSearch = \"L003-A1\"", scanned);
            Assert.Contains("row 2: 单号：PD003-001 | 状态：  盘点中   | 地点：S01  一厂 | 储位：L003-A1", scanned);
        }

        [Fact]
        public void Creating_a_count_without_a_location_says_it_is_needed()
        {
            Assert.Contains("button \"创建快速盘点?\"", LabelCntRuns.Slice(runs.Jobs, "screen start", "tap 创建快速盘点?"));
            Assert.Contains("lblContent \"创建盘点的库位不能为空！\"", LabelCntRuns.Slice(runs.Jobs, "tap 创建快速盘点?", "enter txtSearch L003-A2"));
        }

        [Fact]
        public void A_quick_count_is_created_for_the_location()
        {
            // The created sheet is read from the view by its location.
            var number = (string)Scalar("select CntHeader_Number from VW_CntLoc where Loc_Code = 'L003-A2'");
            // The number is PD, eight digits, then 001.
            Assert.Matches(@"^PD\d{8}001$", number);
            Assert.Contains("lblContent \"快速盘点已创建：" + number + "\"", LabelCntRuns.Slice(runs.Jobs, "tap 创建快速盘点?", "screen created"));
            var created = LabelCntRuns.Slice(runs.Jobs, "screen created", "enter txtSearch L003-Z9");
            Assert.Contains("row 1: 单号：" + number + " | 状态：  新建   | 地点：S01  一厂 | 储位：L003-A2  货架A2", created);
            Assert.Contains("button \"开始盘点\" (row 1)", created);
            // A new sheet has status "0".
            Assert.Equal("0", Scalar("select Status from VW_CntLoc where Loc_Code = 'L003-A2'"));
            Assert.Equal("快速盘点", Scalar("select Remark from CntHeader where Number = '" + number + "'"));
        }

        [Fact]
        public void A_quick_count_of_a_location_the_site_does_not_have_is_refused()
        {
            Assert.Contains("lblContent \"库位L003-Z9不存在\"", LabelCntRuns.Slice(runs.Jobs, "enter txtSearch L003-Z9", "enter txtSearch L003-A1"));
            // A single number matches 'PD2%', so the refused location created no sheet.
            Assert.Equal(1L, Convert.ToInt64(Scalar("select count(*) from CntHeader where Number like 'PD2%'")));
        }

        [Fact]
        public void A_sheet_moves_one_step_on_and_one_step_back()
        {
            var forward = LabelCntRuns.Slice(runs.Jobs, "screen forward", "tap 重新盘点");
            // After 完成盘点 the sheet shows 已盘点, and the message lists the next steps.
            Assert.Contains("row 2: 单号：PD003-001 | 状态：  已盘点", forward);
            Assert.Contains("消息：完成盘点：admin | 重新盘点 | 审核\n", forward);
            var back = LabelCntRuns.Slice(runs.Jobs, "screen back", "enter txtSearch L003-B1");
            Assert.Contains("row 2: 单号：PD003-001 | 状态：  盘点中", back);
            Assert.Contains("button \"取消盘点\" (row 2)", back);
            // The step back leaves status "1" and the 重新盘点 message.
            Assert.Equal("1", Scalar("select Status from VW_CntLoc where CntHeader_Number = 'PD003-001'"));
            Assert.Equal("重新盘点：admin", Scalar("select Msg from VW_CntLoc where CntHeader_Number = 'PD003-001'"));
        }

        [Fact]
        public void More_adds_the_next_page_and_a_pull_starts_again_from_the_first()
        {
            var first = LabelCntRuns.Slice(runs.Jobs, "screen first page", "tap 加载更多");
            // The first page is 10 rows, starting at PD003-112, with a button to load more.
            Assert.Contains("list qualityList (10 rows)", first);
            Assert.Contains("row 1: 单号：PD003-112", first);
            Assert.Contains("button \"加载更多\"", first);
            var more = LabelCntRuns.Slice(runs.Jobs, "screen more", "pull qualityList");
            // 加载更多 brings the list to 12 rows, ending at PD003-101, and the button goes away.
            Assert.Contains("row 12: 单号：PD003-101", more);
            Assert.DoesNotContain("加载更多", more);
            var pulled = LabelCntRuns.Slice(runs.Jobs, "screen pulled", "tap image scanlable.png");
            // Pulling starts again from one 10-row page.
            Assert.Contains("list qualityList (10 rows)", pulled);
            Assert.Contains("button \"加载更多\"", pulled);
        }

        [Fact]
        public void Without_the_settings_no_quick_count_is_offered_and_the_sheets_take_no_step()
        {
            Assert.DoesNotContain("创建快速盘点?", LabelCntRuns.Slice(runs.SettingsOff, "screen start", "enter txtSearch L003-A1"));
            var typed = AppHost.After(runs.SettingsOff, "screen typed");
            Assert.Contains("row 2: 单号：PD003-001", typed);
            // With editing off, no row of the typed slice offers a button.
            Assert.DoesNotContain("button", typed);
        }
    }
}
