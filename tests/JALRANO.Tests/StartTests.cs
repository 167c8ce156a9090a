// Issue 3: the Android head starts through SplashActivity and MainActivity to the login screen.
// Each test runs the host program (stubs/AndroidHost) in its own process with its own data folder,
// so that a start is a real start (the app's statics are per process) and FrmLogin's close button
// (Environment.Exit) ends that process, not the test run.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace JALRANO.Tests
{
    public class StartTests
    {
        static string NewDataFolder()
        {
            var d = Path.Combine(Path.GetTempPath(), "jalrano-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        static int DeadPort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Runs the host with the launch query and the commands; returns what it printed and its exit code.</summary>
        static (string output, int exit) RunHost(string data, string launchQuery, params string[] commands)
        {
            var psi = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                StandardOutputEncoding = System.Text.Encoding.UTF8,
            };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll"));
            if (launchQuery != null) psi.ArgumentList.Add(launchQuery);
            psi.Environment["JALRANO_DATA"] = data;
            using var p = Process.Start(psi);
            var stderr = p.StandardError.ReadToEndAsync();
            var input = new StreamWriter(p.StandardInput.BaseStream, new System.Text.UTF8Encoding(false));
            foreach (var c in commands) input.WriteLine(c);
            input.WriteLine("quit");
            try { input.Close(); } catch (IOException) { }
            var output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000), "the host did not end");
            return (output + stderr.Result, p.ExitCode);
        }

        [Fact]
        public void BootsThroughSplashAndMainToTheLoginScreen()
        {
            var (output, exit) = RunHost(NewDataFolder(), null);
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
            var data = NewDataFolder();
            var port = DeadPort();
            var (first, _) = RunHost(data, null, "enter txtUserID \"Cmp\":\"JALRANO\",\"Url\":\"127.0.0.1\",\"Port\":\"" + port + "\"");
            Assert.Contains("button btnLogin \"登 录\"", first);
            Assert.Contains("\\u0022Port\\u0022:\\u0022" + port, File.ReadAllText(Path.Combine(data, "preferences.json")));

            var (second, exit) = RunHost(data, null, "wait 500");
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
            var data = NewDataFolder();
            var port = DeadPort();
            var (output, exit) = RunHost(data, "cmp=JALRANO&url=127.0.0.1&port=" + port + "&apkurl=http://127.0.0.1:" + port + "/com.jalrano.client.apk",
                "answer 变更", "wait 1000", "tap btnLogin");
            Assert.Equal(0, exit);
            Assert.Contains("alert: 环境更改", output);
            Assert.Contains("== FrmLogin [popup] ==", output.Substring(output.IndexOf("> answer", StringComparison.Ordinal)));
            Assert.Contains("用户不能为空", output);
            Assert.DoesNotContain("crash:", output);
            Assert.Contains("\\u0022Port\\u0022:\\u0022" + port, File.ReadAllText(Path.Combine(data, "preferences.json")));
        }

        [Fact]
        public void BackKeyClosesTheLoginPopup()
        {
            var (output, _) = RunHost(NewDataFolder(), null, "back");
            var after = output.Substring(output.IndexOf("> back", StringComparison.Ordinal));
            Assert.DoesNotContain("FrmLogin", after);
            Assert.Contains("== FrmMainDetail", after);
        }

        [Fact]
        public void CloseButtonEndsTheProcess()
        {
            var (output, exit) = RunHost(NewDataFolder(), null, "tap ×", "screen");
            Assert.Equal(0, exit);
            Assert.Contains("> tap ×", output);
            Assert.DoesNotContain("> screen", output);     // Environment.Exit(0) ended the app before the next command
        }
    }
}
