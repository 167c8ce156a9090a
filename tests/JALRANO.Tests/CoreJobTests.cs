// The Core's jobs a..h, each from the program's start: the host process (AppHost) against the server
// stand-in in this process, on input the test makes; the result is read off the text screen and the database.
extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading.Tasks;
using JALRANO.API.JALRANOService;
using server::JALRANO.Server;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JALRANO.Tests
{
    /// <summary>
    /// Each fact drives the host process from a fresh data folder against the one server the
    /// fixture shares. Facts that change that server's state restore it in a finally block: D
    /// resets the user's password, and both E facts delete version.txt. Without that, later facts
    /// would see the changed state in whatever order xUnit runs them.
    /// </summary>
    public class CoreJobTests : IClassFixture<ServerStandInFixture>
    {
        /// <summary>
        /// The fixture's server, shared by every fact in this class; Scalar and Count query its
        /// database.
        /// </summary>
        private readonly ServerHost server;

        public CoreJobTests(ServerStandInFixture fixture)
        {
            server = fixture.Server;
        }

        /// <summary>
        /// Appends commands after an array, so Then(AppHost.Login(...), "screen") runs the login
        /// commands and then "screen". A params list cannot follow an array argument directly.
        /// </summary>
        static string[] Then(string[] first, params string[] more) => first.Concat(more).ToArray();

        /// <summary>What the screen printed after the first <paramref name="command"/> (that comes after <paramref name="after"/>) and the waits that follow it, up to the next command.</summary>
        static string At(string output, string command, string after = null)
        {
            // When after is given but not printed, from is -1. Math.Max then searches from 0, and
            // the assert below fails with the whole output.
            int from = after == null ? 0 : output.IndexOf("> " + after + "\n", StringComparison.Ordinal);
            // This takes the first echo of the command at or after the anchor. For example,
            // At(output, "screen", "tap 关于") is the first screen after the about page opened.
            int at = output.IndexOf("> " + command + "\n", Math.Max(from, 0), StringComparison.Ordinal);
            Assert.True(from >= 0 && at >= 0, "no command " + command + " in:\n" + output);
            // The slice runs to the next echoed command, but echoes starting with "wait" are
            // stepped over. For "> a\nX\n> wait 1\nY\n> b\n", At(output, "a") returns "> a\nX\n>
            // wait 1\nY".
            int end = output.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
            while (end >= 0 && output.Substring(end + 3).StartsWith("wait", StringComparison.Ordinal)) end = output.IndexOf("\n> ", end + 1, StringComparison.Ordinal);
            // With no later command, the slice runs to the end of the output.
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }

        /// <summary>The session id the app saved with its user (userconfig.cfg).</summary>
        internal static int SavedSession(string data) =>
            JObject.Parse(File.ReadAllText(Path.Combine(data, "Documents", "JALRANO", "userconfig.cfg"))).Value<int>("SessionID");

        /// <summary>
        /// Convert.ToInt64 lets the assertions compare with 1L whatever numeric type the database
        /// returns for count(*).
        /// </summary>
        long Count(string sql, params object[] nameValues) => Convert.ToInt64(Scalar(sql, nameValues));

        /// <summary>
        /// Takes alternating name/value pairs and runs the SQL on the shared server's database.
        /// </summary>
        object Scalar(string sql, params object[] nameValues)
        {
            var parameters = new Dictionary<string, object>();
            // ("@sid", 42) becomes {"@sid": 42}; a repeated name keeps its last value.
            for (int i = 0; i < nameValues.Length; i += 2) parameters[(string)nameValues[i]] = nameValues[i + 1];
            return server.Database.Scalar(sql, parameters);
        }

        // ---------------------------------------------------------------- the jobs

        [Fact]
        public void A_Login_EmptyAccountAndWrongPasswordAreSaid_ThenTheMainMenuHasTheProfilesTitle()
        {
            // A new folder has no saved session or config, so the app starts at its login.
            var data = AppHost.NewFolder();
            // The first tap comes before any account is entered, then the wrong password, then the
            // right one. The "answer" commands reply to the app's prompts along the way.
            var (output, _) = AppHost.Run(data, AppHost.LaunchQuery(server.Port), "wait 1000", "answer 变更", "wait 1000", "tap btnLogin",
                "enter txtUserID admin", "enter txtPwd wrong", "wait 500", "answer JALRANO 集团", "wait 1500", "screen",
                "enter txtPwd admin123", "wait 3000", "screen");
            // The slice of the first tap holds the empty-account message.
            Assert.Contains("label lblMsg \"用户不能为空\"", At(output, "tap btnLogin"));
            // The first screen comes after the wrong password, while the popup is still up.
            var refused = At(output, "screen");
            Assert.Contains("== FrmLogin [popup] ==", refused);
            // The expected text comes from LoginInfo("FPWD"), which CoreRulesTests pins
            // separately.
            Assert.Contains("label lblMsg \"" + JALRANO.Core.Common.LoginInfo("FPWD") + "\"", refused);

            // This is the later screen, after the right password; it must begin with the main menu
            // title.
            var menu = AppHost.After(output, "screen");
            Assert.StartsWith("> screen\n== JALRANO 测试环境 (FrmMainDetail) ==", menu);
            Assert.Contains("tap \"系统\"", menu);
            // The id saved in userconfig.cfg must be a server session belonging to admin, which
            // ties the client's saved state to the server row.
            var sid = SavedSession(data);
            Assert.Equal("admin", Scalar("select u.Code from SYS_Session s join SYS_Users u on u.ID = s.User_ID where s.SessionID = @sid", "@sid", sid));
            // No crash line anywhere in the run.
            Assert.DoesNotContain("crash:", output);
        }

        [Fact]
        public void B_NextStartLogsInSilently_AndAfterAServerRestartTheLoginShowsAgain()
        {
            // This fact uses its own server in its own folder, so stopping and restarting it
            // leaves the shared fixture untouched.
            var folder = ServerTests.NewFolder();
            var own = ServerHost.Start(0, folder);
            // The port is kept so the restart listens where the saved launch query still points.
            var port = own.Port;
            var data = AppHost.NewFolder();
            try
            {
                // The first run logs in and saves the session that the second run reuses.
                AppHost.Run(data, AppHost.LaunchQuery(port), AppHost.Login("admin", "admin123"));
                var sid = SavedSession(data);
                // No login commands: the app must get past the login with what it saved.
                var (again, _) = AppHost.Run(data, AppHost.LaunchQuery(port), "wait 3000", "screen");
                Assert.DoesNotContain("FrmLogin", again);
                Assert.Contains("== JALRANO 测试环境 (FrmMainDetail) ==", AppHost.After(again, "screen"));
                Assert.Equal(sid, SavedSession(data));                    // the same session, kept alive by the server
                // Exactly one server row carries that session id.
                Assert.Equal(1L, Convert.ToInt64(own.Database.Scalar("select count(*) from SYS_Session where SessionID = @sid", new Dictionary<string, object> { ["@sid"] = sid })));
            }
            finally
            {
                // The server is disposed before the restart so the port is free again.
                own.Dispose();
            }
            using var restarted = ServerHost.Start(port, folder);       // a fresh session table
            // The restarted server does not know the saved session, so the app falls back to its
            // login popup.
            var (after, _) = AppHost.Run(data, AppHost.LaunchQuery(port), "wait 3000", "screen");
            var screen = AppHost.After(after, "screen");
            Assert.Contains("== FrmLogin [popup] ==", screen);
            // The user id comes back pre-filled from what the app saved.
            Assert.Contains("entry txtUserID = \"admin\"", screen);
        }

        [Fact]
        public void C_MainMenu_TilesWithIcons_BannersOpenTheImagePopup_SubMenuAndBack_QuickStartStrip()
        {
            var data = AppHost.NewFolder();
            // The script taps the second banner row, goes down to 公共 and then 看板, backs out twice
            // to the root, and takes a final screen.
            var (output, _) = AppHost.Run(data, AppHost.LaunchQuery(server.Port), Then(AppHost.Login("admin", "admin123"),
                "screen", "row banners 2", "tap 1", "tap 公共", "wait 1500", "tap 看板", "wait 1000", "back", "back", "screen"));
            var menu = At(output, "screen");
            // Each banner row is printed with its image name on its own indented line.
            Assert.Contains("carousel banners (2 rows)\n      row 1: image banner1.png\n      row 2: image banner2.png", menu);
            Assert.Contains("tap \"系统\" [image sys.png]", menu);
            Assert.Contains("tap \"公共\" [image utility.png]", menu);
            // The icons came from VW_Images, and their MD5s are cached.
            var cached = JObject.Parse(File.ReadAllText(Path.Combine(data, "Documents", "JALRANO", "imagelist.json")));
            // The cache is keyed by image code; the value for sys must equal the MD5 the view
            // holds.
            Assert.Equal(Scalar("select MD5 from VW_Images where Code = 'sys'"), cached.Value<string>("sys"));

            var popup = At(output, "row banners 2");
            Assert.Contains("== ImagePopup [popup] ==", popup);
            Assert.Contains("carousel carView (2 rows)", popup);
            // At "wait 1500" is the 公共 sub-menu: its toolbar first, then the 看板 tile.
            Assert.Contains("== 公共 (FrmMainDetail) ==\n  1. toolbar \"更多\"\n  2. tap \"看板\" [image dashboard.png]", At(output, "wait 1500"));
            Assert.Contains("== 看板 (frmdashboardview) ==", AppHost.After(output, "tap 看板"));
            // Back at the root, the screen just opened leads the quick-start strip, ahead of the tiles.
            var root = AppHost.After(output, "screen");
            // The pattern allows only the carousel line and its two row lines before item 3. This
            // puts 看板 right after the banners and 标签盘点 after it.
            Assert.Matches("carousel banners[^\n]*\n[^\n]*\n[^\n]*\n  3\\. tap \"看板\" \\[image dashboard.png\\]\n  4\\. tap \"标签盘点\"", root);
            // The strip is saved as the opened menu's id, one id and no separator for a single
            // item.
            Assert.Equal("e0000000-0000-0000-0001-000000001101", File.ReadAllText(Path.Combine(data, "Documents", "JALRANO", "QStartItems.tmp")));
            // Opening 看板 once writes exactly one OpenForm log in this session.
            Assert.Equal(1L, Count("select count(*) from SYS_Log where SessionID = @sid and LogSource = 'OpenForm' and LogMsg = '看板'", "@sid", SavedSession(data)));
        }

        [Fact]
        public void D_UserPage_About_Debug_ChangePassword_LogOff()
        {
            var data = AppHost.NewFolder();
            // The app's bluetooth printer BTP-1 is a file in the data folder; the print is read
            // back from it below.
            Directory.CreateDirectory(Path.Combine(data, "bluetooth"));
            File.WriteAllText(Path.Combine(data, "bluetooth", "BTP-1"), "");
            Directory.CreateDirectory(Path.Combine(data, "Download"));
            File.WriteAllText(Path.Combine(data, "Download", "label.txt"), "^XA^FD本地文件^FS^XZ");   // what the file picker answers
            Directory.CreateDirectory(Path.Combine(data, "Pictures"));
            File.WriteAllBytes(Path.Combine(data, "Pictures", "photo.gif"), new byte[] { 71, 73, 70 });  // what the album answers
            // A loopback listener on a free port receives what the app's network print sends.
            var printer = new TcpListener(IPAddress.Loopback, 0);
            printer.Start();
            // The task reads until the app closes the connection, so its result is the whole
            // print.
            var printed = Task.Run(async () =>
            {
                using var client = await printer.AcceptTcpClientAsync();
                using var reader = new StreamReader(client.GetStream());
                return await reader.ReadToEndAsync();
            });
            try
            {
                // The user account opens about, the debug page's printing and scanning, three
                // password changes, and a log-off followed by two logins.
                var (output, _) = AppHost.Run(data, AppHost.LaunchQuery(server.Port), Then(AppHost.Login("user", "user123"),
                    "tap 更多", "tap 关于", "wait 1000", "screen", "back",
                    "tap 调试", "tap btnDebug", "wait 1000", "type txtIPp 127.0.0.1:" + ((IPEndPoint)printer.LocalEndpoint).Port, "tap btnWebPrint", "wait 1500",
                    "tap btnLocalPrint", "tap btnLocalPrint", "wait 1000", "tap btnScan", "wait 相册", "tap 相册", "wait 1000", "back",
                    "tap 修改密码", "type txtOldPwd nope", "type txtNewPwd user456", "type txtNewPwd1 user456", "tap 变 更", "watch 3000",
                    "type txtOldPwd user123", "type txtNewPwd1 user789", "tap 变 更", "watch 3000",
                    "type txtNewPwd1 user456", "tap 变 更", "watch 3000",
                    "tap 注销", "wait 1000", "enter txtPwd user123", "answer JALRANO 集团", "wait 1500", "screen", "enter txtPwd user456", "wait 3000", "screen"));
                // 更多 opens the user page, titled with the user code.
                Assert.Contains("== JALRANO 测试环境 user (FrmUsersPage) ==", At(output, "tap 更多"));
                // This is the first screen after the about page opened.
                var about = At(output, "screen", "tap 关于");
                Assert.Contains("== AboutPage ==", about);
                Assert.Contains("label \"APP版本 1.0.0 1\"", about);             // AppInfo.VersionString, BuildString
                Assert.Contains("label \"公共 1.0.0.0\"", about);               // the loaded plug-ins with their versions

                // The bluetooth print wrote the test label into the BTP-1 file.
                Assert.Contains("^FD123456789ABCDEFG中国^FS", File.ReadAllText(Path.Combine(data, "bluetooth", "BTP-1")));
                // The wait allows up to 10 s for the network print to arrive and close.
                Assert.True(printed.Wait(10000), "nothing reached the network printer");
                Assert.Contains("^FD123456789ABCDEFG中国^FS", printed.Result);
                // 本地文件服务: the first tap picks the file, the next prints it through the device's print service.
                Assert.Equal("^XA^FD本地文件^FS^XZ", File.ReadAllText(Path.Combine(data, "print", "LocalHost_test.prn")));
                // The scanner's album: the picked photo answers an empty scan, and the scanner closes.
                var album = At(output, "tap 相册");
                Assert.Contains("== FrmDebug ==", album);
                Assert.Contains("editor txtContent = \"\"", album);

                // The first 变更 uses the wrong old password.
                Assert.Contains("lblContent \"未能修改密码，原密码错误！\"", At(output, "tap 变 更"));
                // The second 变更 comes after the confirmation was retyped as user789, so the two
                // new passwords differ.
                Assert.Contains("lblContent \"【变更密码】必须和【确认密码】保持一致！\"", At(output, "tap 变 更", "type txtNewPwd1 user789"));
                // The last 变更, with matching passwords, succeeds.
                Assert.Contains("lblContent \"密码修改成功！\"", AppHost.After(output, "tap 变 更"));
                // The stored password is user456 encrypted with the server key.
                Assert.Equal(JALRANO.Core.Cryptography.Encrypt("user456", ServerTests.ServerPWD), Scalar("select Password from SYS_Users where Code = 'user'"));

                Assert.Contains("== FrmLogin [popup] ==", At(output, "tap 注销"));
                // The first screen after 注销 refuses user123, which is no longer the password.
                Assert.Contains("label lblMsg \"密码错误[FPWD]\"", At(output, "screen", "tap 注销"));  // the old password is refused
                // The final screen, after user456, is the main menu.
                Assert.Contains("== JALRANO 测试环境 (FrmMainDetail) ==", AppHost.After(output, "screen"));
            }
            finally
            {
                // Stopping the listener frees its port and ends an accept still waiting.
                printer.Stop();
                // The user's password goes back to user123, because other facts log in as user
                // with it.
                server.Database.Execute("update SYS_Users set Password = @pwd where Code = 'user'", new Dictionary<string, object> { ["@pwd"] = JALRANO.Core.Cryptography.Encrypt("user123", ServerTests.ServerPWD) });
            }
        }

        [Fact]
        public void E_Update_ANewerBuildBesideTheApkIsOffered_DownloadedAndInstalled()
        {
            // The apk folder lies in the shared server's data folder, so files left here would
            // reach other facts.
            var apk = Path.Combine(server.DataFolder, "apk");
            Directory.CreateDirectory(apk);
            // The package bytes follow (byte)(i * 7): i = 37 gives 259, which wraps to 3. The
            // download is compared byte for byte.
            var bytes = Enumerable.Range(0, 50000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(Path.Combine(apk, "com.jalrano.client.apk"), bytes);
            var data = AppHost.NewFolder();
            try
            {
                // The app's build is 1 (the manifest's versionCode): the same build, or another package's, is not an update.
                File.WriteAllText(Path.Combine(apk, "version.txt"), "com.other.apk=9\ncom.jalrano.client.apk=1\n");
                // The first run logs in and must not show the update popup.
                var (first, _) = AppHost.Run(data, AppHost.LaunchQuery(server.Port), Then(AppHost.Login("admin", "admin123"), "wait 1000", "screen"));
                Assert.DoesNotContain("FrmUpdate", first);

                // Build 5 is above the app's 1, so the next start offers an update.
                File.WriteAllText(Path.Combine(apk, "version.txt"), "com.jalrano.client.apk=5\n");
                // No login here; the saved session carries the start.
                var (output, _) = AppHost.Run(data, AppHost.LaunchQuery(server.Port), "wait 3000", "screen", "tap DownloadButton", "wait 2000", "screen");
                Assert.Contains("== FrmUpdate [popup] ==\n  1. button DownloadButton \"立即下载更新\"", At(output, "screen"));
                var download = Path.Combine(data, "Download", "com.jalrano.client.apk");
                // The downloaded package is handed to the system installer as a VIEW intent.
                Assert.Contains("intent: android.intent.action.VIEW file://" + download + " application/vnd.android.package-archive", output);
                Assert.Equal(bytes, File.ReadAllBytes(download));
                Assert.Contains("== JALRANO 测试环境 (FrmMainDetail) ==", AppHost.After(output, "screen"));
            }
            finally
            {
                // Only version.txt is removed; the package file stays.
                File.Delete(Path.Combine(apk, "version.txt"));
            }
        }

        [Fact]
        public void E_Update_AFailedDownloadEnds_AndTheAppAnswersAtOnce()
        {
            var apk = Path.Combine(server.DataFolder, "apk");
            Directory.CreateDirectory(apk);
            // With no package to serve, the download fails; File.Delete raises nothing when the
            // file is already gone.
            File.Delete(Path.Combine(apk, "com.jalrano.client.apk"));
            var data = AppHost.NewFolder();
            // The login runs before version.txt exists, so this run is not offered the update.
            AppHost.Run(data, AppHost.LaunchQuery(server.Port), AppHost.Login("admin", "admin123"));
            File.WriteAllText(Path.Combine(apk, "version.txt"), "com.jalrano.client.apk=5\n");
            try
            {
                // Each command waits up to 4 s for the main thread to be idle: 15 screens take over a minute when it never is.
                var clock = System.Diagnostics.Stopwatch.StartNew();
                // The command list waits for the popup, taps download, then asks for 15 screens.
                var (output, _) = AppHost.Run(data, AppHost.LaunchQuery(server.Port),
                    Then(new[] { "wait FrmUpdate", "tap DownloadButton" }, Enumerable.Repeat("screen", 15).ToArray()));
                clock.Stop();
                Assert.Contains("download failed:", At(output, "tap DownloadButton"));
                // After the failure the button shows 0/100 and stays disabled.
                Assert.Contains("== FrmUpdate [popup] ==\n  1. button DownloadButton \"0/100\" [disabled]", AppHost.After(output, "screen"));
                // 15 screens at 4 s each would be 60 s, so a run under 45 s shows the main thread
                // went idle.
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(45), "the run took " + clock.Elapsed);
            }
            finally
            {
                File.Delete(Path.Combine(apk, "version.txt"));
            }
        }

        [Fact]
        public void F_Scanning_CameraScanConfiguresTheLogin_TheScannerSettingRegistersTheReceiver()
        {
            // With a null launch query the app has no server. The camera reply carries the Cmp,
            // Url and Port the login then uses.
            var (output, _) = AppHost.Run(AppHost.NewFolder(), null, "scan LBL0001", "tap image scanlable.png",
                "camera \"Cmp\":\"JALRANO\",\"Url\":\"127.0.0.1\",\"Port\":\"" + server.Port + "\"", "wait 1000",
                "enter txtUserID admin", "enter txtPwd admin123", "wait 500", "answer JALRANO 集团", "wait 3000", "scan LBL0002");
            // A scan before any receiver is registered is only reported.
            Assert.Contains("(no scanner receiver is registered)", At(output, "scan LBL0001"));
            Assert.Contains("== FrmScan [popup] ==", At(output, "tap image scanlable.png"));
            // The check covers everything from the camera command on.
            var configured = output.Substring(output.IndexOf("> camera", StringComparison.Ordinal));
            Assert.Contains("== FrmLogin [popup] ==", configured);
            Assert.Contains("label lblMsg \"配置完成，请输入账号密码登录！\"", configured);
            Assert.Contains("label lblServiceName \"JALRANO 测试环境\"", configured);
            // After login the root menu registered the receiver of Default.ComActionScanner: the scan reaches SendPageInput.
            var scanned = AppHost.After(output, "scan LBL0002");
            // The later scan lands on the main menu with no missing-receiver note.
            Assert.Contains("== JALRANO 测试环境 (FrmMainDetail) ==", scanned);
            Assert.DoesNotContain("no scanner receiver", scanned);
            Assert.DoesNotContain("crash:", output);
        }

        [Fact]
        public void G_LaunchWithCpara_OpensThatMenusScreenAfterTheSilentLogin()
        {
            var data = AppHost.NewFolder();
            // The first run logs in, so the second passes the login silently.
            AppHost.Run(data, AppHost.LaunchQuery(server.Port), AppHost.Login("admin", "admin123"));
            // The second argument names a menu code to open at start.
            var (output, _) = AppHost.Run(data, AppHost.LaunchQuery(server.Port, "Utility.Dashboard"), "wait 3000", "screen");
            Assert.Contains("== 看板 (frmdashboardview) ==", AppHost.After(output, "screen"));
            // The OpenForm log carries the same id that C's strip saved for 看板.
            Assert.Equal(1L, Count("select count(*) from SYS_Log where SessionID = @sid and LogSource = 'OpenForm' and LogText = 'e0000000-0000-0000-0001-000000001101'", "@sid", SavedSession(data)));

            // A code that no menu of the user has opens nothing (OpenFrmByCode answers no message): the main menu stays.
            var (unknown, _) = AppHost.Run(data, AppHost.LaunchQuery(server.Port, "NoSuchMenu"), "wait 3000", "screen");
            // The unknown code leaves the main menu on top, with no popup.
            Assert.Contains("== JALRANO 测试环境 (FrmMainDetail) ==", AppHost.After(unknown, "screen"));
            Assert.DoesNotContain("AlterPopup", unknown);
        }

        [Fact]
        public void H_Messages_GetMsgTextsAndShowMsgPopup()
        {
            // A server with an empty plug-in folder lists no DLL for 盘点's part (003).
            using var bare = ServerHost.Start(0, ServerTests.NewFolder(), AppHost.NewFolder("jalrano-plugins-"));
            var (output, _) = AppHost.Run(AppHost.NewFolder(), AppHost.LaunchQuery(bare.Port), Then(AppHost.Login("admin", "admin123"),
                "tap 标签盘点", "tap 盘点", "watch 4000", "screen"));
            Assert.Contains("1. toolbar \"更多\"", At(output, "tap 标签盘点"));     // GetMsg("more")
            // The check covers everything from tapping 盘点 on.
            var shown = output.Substring(output.IndexOf("> tap 盘点", StringComparison.Ordinal));
            Assert.Contains("== AlterPopup [popup] ==\n  1. label lblMsg \"错误\"\n  2. label lblContent \"插件未加载\"", shown); // GetMsg("Error"), GetMsg("NotPlugIn")
            // After the watch, the sub-menu is back on top.
            Assert.Contains("== 标签盘点 (FrmMainDetail) ==", AppHost.After(output, "screen"));   // the popup hides itself
            // The server logged the failed open of FrmCntSet with the NotPlugIn code; the newest
            // row is read.
            Assert.Equal("NotPlugIn", bare.Database.Scalar("select LogText from SYS_Log where LogSource = 'OpenFormError' and LogMsg = 'FrmCntSet' order by ID desc limit 1"));
        }

        [Fact]
        public void I_LogOff_ClearsTheQuickStart_TheNextUserSeesOnlyTheirOwnMenus()
        {
            var data = AppHost.NewFolder();
            // admin opens 注册用户 to put it on the strip, then logs off. user logs in, and logs off
            // too.
            var (output, _) = AppHost.Run(data, AppHost.LaunchQuery(server.Port), Then(AppHost.Login("admin", "admin123"),
                "tap 系统", "wait 注册用户", "tap 注册用户", "wait 详细信息", "back", "back", "wait 1000", "screen",
                "tap 更多", "tap 注销", "wait txtUserID", "enter txtUserID user", "enter txtPwd user123", "wait JALRANO 集团", "answer JALRANO 集团",
                "wait JALRANO 测试环境 (FrmMainDetail)", "wait 1000", "screen", "tap 更多", "tap 注销", "wait txtUserID"));
            // The first screen is admin's root, with 注册用户 on its strip.
            Assert.Contains("3. tap \"注册用户\"", At(output, "screen"));      // admin's strip
            // The last screen is user's root: no 注册用户 anywhere, and 标签盘点 in third place.
            var next = AppHost.After(output, "screen");
            Assert.Contains("3. tap \"标签盘点\"", next);
            Assert.DoesNotContain("注册用户", next);
            // After the last 注销 the strip file is left empty.
            Assert.Equal("", File.ReadAllText(Path.Combine(data, "Documents", "JALRANO", "QStartItems.tmp")));

            // The next start after 注销 shows one login: once it is done, the menu is on top.
            var (again, _) = AppHost.Run(data, AppHost.LaunchQuery(server.Port), "wait txtUserID", "enter txtUserID admin", "enter txtPwd admin123",
                "wait JALRANO 集团", "answer JALRANO 集团", "wait JALRANO 测试环境 (FrmMainDetail)", "wait 1500", "screen");
            Assert.StartsWith("> screen\n== JALRANO 测试环境 (FrmMainDetail) ==", AppHost.After(again, "screen"));
        }

        // ---------------------------------------------------------------- the rules they rest on

        [Theory]
        [InlineData("more", "zh_Hans", "更多")]
        [InlineData("more", "en", "More")]
        [InlineData("NotPlugIn", "zh_Hans", "插件未加载")]
        [InlineData("NoSuchCode", "zh_Hans", "")]      // no text: the client shows the code
        public void Rule_GetMsgAnswersTheTextInTheLanguage(string code, string lang, string text)
        {
            // A plain HTTP binding with no security; the large size limits let big replies
            // through.
            var binding = new BasicHttpBinding(BasicHttpSecurityMode.None) { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue };
            var client = new JALRANOServiceClient(binding, new EndpointAddress(server.ServiceUrl));
            // The SOAP login answers JSON; its tbMessage array's first row holds the session id.
            var login = JObject.Parse(client.UserLogin("admin", "admin123", "1.0", ServerTests.ServerPWD, "JALRANO", 2, false, 0, "Android", "JALRANO").ToString());
            // An unknown code answers the empty string, as the NoSuchCode row expects.
            Assert.Equal(text, client.GetMsg(login["tbMessage"].First.Value<int>("SessionID"), code, lang));
        }

        [Fact]
        public void Rule_QuickStartKeepsOnlyMenusTheUserStillHas()
        {
            var data = AppHost.NewFolder();
            // The strip file is written before the app's first run, into the folder the app reads
            // it from.
            var cmp = Path.Combine(data, "Documents", "JALRANO");
            Directory.CreateDirectory(cmp);
            // A SYS screen (not granted to user), then the dashboard.
            File.WriteAllText(Path.Combine(cmp, "QStartItems.tmp"), "e0000000-0000-0000-0001-000000001001,e0000000-0000-0000-0001-000000001101");
            // user logs in, so the screen in the strip that user lacks must drop out.
            var (output, _) = AppHost.Run(data, AppHost.LaunchQuery(server.Port), Then(AppHost.Login("user", "user123"), "screen"));
            var root = AppHost.After(output, "screen");
            Assert.Contains("3. tap \"看板\"\n", root);     // its icon comes with its sub-menu's tiles
            Assert.DoesNotContain("注册用户", root);
            // Neither the 系统 tile nor its 注册用户 screen shows for user.
            Assert.DoesNotContain("tap \"系统\"", root);
        }
    }
}
