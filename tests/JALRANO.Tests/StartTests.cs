// The Android head starts through SplashActivity and MainActivity to the login screen.
// Each test runs the host program (stubs/AndroidHost) in its own process with its own data folder,
// so that a start is a real start (the app's statics are per process) and FrmLogin's close button
// (Environment.Exit) ends that process, not the test run.
extern alias server; // the server stand-in's ServerHost.FreePort gives a port that nothing listens on
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace JALRANO.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootsThroughSplashAndMainToTheLoginScreen()
        {
            var (output, exit) = AppHost.Run(AppHost.NewFolder("jalrano-start-"), null);
            Assert.Equal(0, exit);
            Assert.Contains("== FrmLogin [popup] ==", output);
            Assert.Contains("entry txtUserID", output);
            Assert.Contains("entry txtPwd = \"\" [disabled]", output);
            Assert.Contains("entry txtDomain = \"\" [disabled]", output);
            Assert.Contains("label lblServiceName \"NoService\"", output);
            Assert.Contains("label lblVersion \"MOM Rel", output);
            Assert.DoesNotContain("crash:", output);
        }

        [Fact]
        public void ConfigurationTypedIntoTheAccountFieldIsThereAtTheNextStart()
        {
            var data = AppHost.NewFolder("jalrano-start-");
            var port = server::JALRANO.Server.ServerHost.FreePort();
            var (first, _) = AppHost.Run(data, null, "enter txtUserID \"Cmp\":\"JALRANO\",\"Url\":\"127.0.0.1\",\"Port\":\"" + port + "\"");
            Assert.Contains("button btnLogin \"登 录\"", first);
            Assert.Contains("\\u0022Port\\u0022:\\u0022" + port, File.ReadAllText(Path.Combine(data, "preferences.json")));

            var (second, exit) = AppHost.Run(data, null, "wait 500");
            Assert.Equal(0, exit);
            var start = second.Substring(0, second.IndexOf("> wait", StringComparison.Ordinal));
            Assert.Contains("== FrmLogin [popup] ==", start);
            Assert.DoesNotContain("配置服务器", start);           // the configured login, not "configure the server"
            Assert.Contains("entry txtPwd = \"\"\n", start.Replace("\r", ""));   // enabled: a server is configured
            Assert.DoesNotContain("crash:", second);
        }

        [Fact]
        public void StartWithLaunchParametersAtADeadPortShowsTheLoginNotACrash()
        {
            var data = AppHost.NewFolder("jalrano-start-");
            var port = server::JALRANO.Server.ServerHost.FreePort();
            var (output, exit) = AppHost.Run(data, "cmp=JALRANO&url=127.0.0.1&port=" + port + "&apkurl=http://127.0.0.1:" + port + "/com.jalrano.client.apk",
                "answer 变更", "wait 1000", "tap btnLogin");
            Assert.Equal(0, exit);
            Assert.Contains("alert: 环境更改", output);
            Assert.Contains("== FrmLogin [popup] ==", output.Substring(output.IndexOf("> answer", StringComparison.Ordinal)));
            Assert.Contains("用户不能为空", output);
            Assert.DoesNotContain("crash:", output);
            Assert.Contains("\\u0022Port\\u0022:\\u0022" + port, File.ReadAllText(Path.Combine(data, "preferences.json")));

            // With no network at all, the start toasts and retries every 3 seconds.
            var (offline, _) = AppHost.RunWith(new Dictionary<string, string> { ["JALRANO_NETWORK"] = "off" }, data, null, "wait 4000");
            Assert.True(offline.Split("toast: 无法连接服务器！").Length > 2, offline);
            Assert.DoesNotContain("crash:", offline);
        }

        [Fact]
        public void BackKeyClosesTheLoginPopup()
        {
            var (output, _) = AppHost.Run(AppHost.NewFolder("jalrano-start-"), null, "back");
            var after = output.Substring(output.IndexOf("> back", StringComparison.Ordinal));
            Assert.DoesNotContain("FrmLogin", after);
            Assert.Contains("== FrmMainDetail", after);
        }

        [Fact]
        public void CloseButtonEndsTheProcess()
        {
            var (output, exit) = AppHost.Run(AppHost.NewFolder("jalrano-start-"), null, "tap ×", "screen");
            Assert.Equal(0, exit);
            Assert.Contains("> tap ×", output);
            Assert.DoesNotContain("> screen", output);     // Environment.Exit(0) ended the app before the next command
        }
    }
}
