// The plug-in parts' jobs (011 Utility, 009 PGM, 010 SYS), each from the program's start: log in, open the screen
// from the menu (the plug-in is downloaded from the server stand-in and loaded), work it, read the screen and the database.
extern alias server;
using System;
using System.IO;
using System.Linq;
using server::JALRANO.Server;
using Xunit;

namespace JALRANO.Tests
{
    /// <summary>Each test has a server of its own, since the jobs change its data.</summary>
    public sealed class PluginTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each fact and disposes it afterwards. Each
        /// fact therefore gets a new server and starts from its initial data.
        /// </summary>
        private readonly ServerHost server = ServerHost.Start(0, AppHost.NewFolder("jalrano-server-"));

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// Returns the data folder as well, so a fact can start the app again in it or read the
        /// files the app left there. The login commands always come before the given ones.
        /// </summary>
        private (string output, string data) Run(string user, string password, params string[] commands)
        {
            var data = AppHost.NewFolder();
            var (output, exit) = AppHost.Run(data, AppHost.LaunchQuery(server.Port), AppHost.Login(user, password).Concat(commands).ToArray());
            Assert.Equal(0, exit);
            Assert.DoesNotContain("crash:", output);
            return (output, data);
        }

        [Fact]
        public void A_screen_opens_from_its_plugin_and_the_next_start_keeps_the_saved_dll()
        {
            var (output, data) = Run("admin", "admin123", "tap 工程管理", "wait 500", "tap 配货单", "wait 2000", "screen");
            Assert.Contains("== 配货单 (FrmPHDMaster) ==", AppHost.After(output, "screen"));
            // The downloaded DLL lies in the app's data folder, with a .txt beside it that holds
            // its MD5 as hex. The comparison ignores case because Convert.ToHexString returns
            // upper case.
            var dll = Path.Combine(data, "Documents", "JALRANO", "Plugin", "JALRANO.PGM.dll");
            Assert.Equal(Convert.ToHexString(System.Security.Cryptography.MD5.HashData(File.ReadAllBytes(dll))),
                File.ReadAllText(Path.ChangeExtension(dll, ".txt")), ignoreCase: true);
            // The write time is kept to prove the second start does not rewrite the DLL.
            var written = File.GetLastWriteTimeUtc(dll);

            // The next start logs in with the saved session; the DLL whose MD5 the server knows is not sent again.
            var (again, exit) = AppHost.Run(data, AppHost.LaunchQuery(server.Port), "wait 3000", "tap 工程管理", "wait 500", "tap 配货单", "wait 2000", "screen",
                "back", "back", "tap 标签盘点", "wait 500", "tap 盘点", "watch 3000");
            Assert.Equal(0, exit);
            Assert.Contains("== 配货单 (FrmPHDMaster) ==", AppHost.After(again, "screen"));
            Assert.Equal(written, File.GetLastWriteTimeUtc(dll));
            // 003 comes from the server at the first start, with the library it uses (PluginLib).
            Assert.Contains("== 盘点 (FrmCntSet) ==", AppHost.After(again, "tap 盘点"));
        }

        [Fact]
        public void The_dashboard_opens_at_the_address_of_the_menus_function()
        {
            var (output, _) = Run("admin", "admin123", "tap 公共", "wait 看板", "tap 看板", "wait 1000");
            // The dashboard opens in JalranoBrowser in viewer mode, with the function's dashboard
            // ID and a numeric session ID in the query.
            Assert.Matches(@"web JalranoBrowser ""http://127\.0\.0\.1:8808/Home/Phone\?mode=viewer&dashboardId=Utility_Dashboard&SessionID=\d+""",
                AppHost.After(output, "tap 看板"));
        }

        [Fact]
        public void Picking_plans_current_history_and_a_plan_with_its_lines()
        {
            var (output, _) = Run("admin", "admin123", "tap 工程管理", "wait 500", "tap 配货单", "wait 2000", "screen",
                "tap tbList", "wait 1500", "tap tbList", "wait 1500", "row listView 1", "wait 1500", "back", "wait 1500");
            var current = AppHost.After(output, "screen");
            Assert.Contains("row 1: 配货单：PHD2612001 | 操作：admin | 待配货 | 工单：WO2612001", current);
            Assert.Contains("row 2: 配货单：PHD2612002", current);
            Assert.Contains("toolbar tbList \"全部\"", current);
            // Everything from the first tbList tap on. The first tap shows the history with one
            // plan, and the second returns to the current plans.
            var history = output.Substring(output.IndexOf("> tap tbList", StringComparison.Ordinal));
            Assert.Contains("== 配货单历史 (FrmPHDMaster) ==", history);
            Assert.Contains("(1 rows)", history);
            Assert.Contains("row 1: 配货单：PHD2611009 | 操作：admin | 已配货", history);
            var detail = AppHost.After(output, "row listView 1");
            Assert.Contains("== 配货单明细 (FrmPHDDetail) ==", detail);
            Assert.Contains("label lblNumber \"配货单：PHD2612001 工单：WO2612001\"", detail);
            Assert.Contains("row 2: 2 | C2002 | 齿轮 | 60", detail);
            // Going back from a plan's lines shows the current list again, with two rows.
            var back = AppHost.After(output, "back");
            Assert.Contains("== 配货单 (FrmPHDMaster) ==", back);
            Assert.Contains("(2 rows)", back);

            // A user with no plans is told so.
            var (none, _) = Run("user", "user123", "tap 工程管理", "wait 500", "tap 配货单", "watch 3000");
            Assert.Contains("暂时没有数据", AppHost.After(none, "tap 配货单"));
        }

        [Fact]
        public void A_registration_gets_its_password_again_by_sms_once_its_account_is_made()
        {
            // Tapping 4 before the account exists is refused. Tapping 2 then sends the password
            // for the row that has an account.
            var (output, _) = Run("admin", "admin123", "tap 系统", "wait 500", "tap 注册用户", "wait 2000", "screen", "tap 4", "watch 3000", "tap 2", "watch 3000");
            var list = AppHost.After(output, "screen");
            Assert.Contains("row 1: 手机号：13800000002 | 用户姓名：李四", list);
            Assert.Contains("button \"发送短信\" (row 2)", list);
            Assert.Contains("请先创建账号!", AppHost.After(output, "tap 4"));
            Assert.Contains("密码已通过短信发送至手机【13800000002】", AppHost.After(output, "tap 2"));
            // The SMS stand-in has the message with the stored password, and the client logged it.
            Assert.Contains(Directory.GetFiles(Path.Combine(server.DataFolder, "sms"), "*_13800000002.txt"),
                f => File.ReadAllText(f).Contains("\"pwd\":\"654321\""));
            // The client also logged the send with IsSendFlag 1.
            Assert.NotEmpty(server.Database.Rows("select 1 from SYS_SMS_Log where MobilePhone = '13800000002' and IsSendFlag = 1"));
        }

        [Fact]
        public void A_registration_keeps_its_contact_data_and_gets_its_account_once_which_then_logs_in()
        {
            // The email is changed and saved, then 创建账号 is tapped twice to show that the second
            // tap is refused.
            var (output, _) = Run("admin", "admin123", "tap 系统", "wait 500", "tap 注册用户", "wait 2000", "tap 5", "wait 1000",
                "type 7 zs@jiangnan.example", "tap 保存", "watch 3000", "tap 创建账号", "watch 4000", "tap 创建账号", "watch 3000");
            Assert.Contains("保存成功！", AppHost.After(output, "tap 保存"));
            Assert.Equal("zs@jiangnan.example", server.Database.Scalar("select Email from MAP_RegisterInfo where MobilePhone = '13800000001'"));
            // Everything from the first 创建账号 on. The full output is passed as the failure message.
            var made = output.Substring(output.IndexOf("> tap 创建账号", StringComparison.Ordinal));
            Assert.True(made.Contains("账号13800000001已创建"), output);
            Assert.Contains("用户编码已存在！", AppHost.After(output, "tap 创建账号"));
            // Despite two taps, exactly one user and one SMS file exist for the new account.
            Assert.Single(server.Database.Rows("select 1 from SYS_Users where Code = '13800000001'"));
            var sms = Assert.Single(Directory.GetFiles(Path.Combine(server.DataFolder, "sms"), "*_13800000001.txt"));
            var password = System.Text.RegularExpressions.Regex.Match(File.ReadAllText(sms), "\"pwd\":\"(\\d+)\"").Groups[1].Value;
            var logged = Assert.Single(server.Database.Rows("select ValidCode from SYS_SMS_Log where MobilePhone = '13800000001'"));
            // The code logged in SYS_SMS_Log differs from the password sent in the SMS.
            Assert.NotEqual(password, Convert.ToString(logged["ValidCode"]));

            // The new account logs in, from the start, with the password of its SMS.
            var (login, data) = Run("13800000001", password, "screen");
            Assert.Contains("== JALRANO 测试环境 (FrmMainDetail) ==", AppHost.After(login, "screen"));
            Assert.Equal("13800000001", server.Database.Scalar("select u.Code from SYS_Session s join SYS_Users u on u.ID = s.User_ID where s.SessionID = @sid",
                new System.Collections.Generic.Dictionary<string, object> { ["@sid"] = CoreJobTests.SavedSession(data) }));
        }
    }
}
