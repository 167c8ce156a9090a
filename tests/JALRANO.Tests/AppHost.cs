// How the job tests run the program: the app in a host process of its own (stubs/AndroidHost: a start is a
// real start, and Environment.Exit ends only that process), driven by the text screen's commands, against the
// server stand-in that the test starts in its own process.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace JALRANO.Tests
{
    public static class AppHost
    {
        public static string NewFolder(string prefix = "jalrano-app-")
        {
            var path = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The launch parameters that point the app at a server on this machine.</summary>
        public static string LaunchQuery(int port, string cpara = null)
        {
            return "cmp=JALRANO&url=127.0.0.1&port=" + port + "&apkurl=http://127.0.0.1:" + port + "/apk/com.jalrano.client.apk"
                + (cpara == null ? "" : "&cpara=" + cpara);
        }

        /// <summary>The first start with launch parameters: accept the new environment, then log in and pick the domain.</summary>
        public static string[] Login(string user, string password)
        {
            return new[] { "wait 变更", "answer 变更", "wait txtUserID", "enter txtUserID " + user, "enter txtPwd " + password, "wait JALRANO 集团",
                "answer JALRANO 集团", "wait JALRANO 测试环境 (FrmMainDetail)", "wait !hud:", "wait 1000" };
        }

        /// <summary>Runs the host with the launch query and the commands (and "watch &lt;ms&gt;"), then quit; answers what it printed and its exit code.</summary>
        public static (string output, int exit) Run(string data, string launchQuery, params string[] commands)
        {
            return RunWith(null, data, launchQuery, commands);
        }

        /// <summary>Run, with device settings in the host's environment (JALRANO_NETWORK=off: no network).</summary>
        public static (string output, int exit) RunWith(System.Collections.Generic.IDictionary<string, string> environment, string data, string launchQuery, params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                StandardOutputEncoding = Encoding.UTF8,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "AndroidHost.dll"));
            if (launchQuery != null) start.ArgumentList.Add(launchQuery);
            start.Environment["JALRANO_DATA"] = data;
            foreach (var setting in environment ?? new System.Collections.Generic.Dictionary<string, string>()) start.Environment[setting.Key] = setting.Value;
            using var host = Process.Start(start);
            var errors = host.StandardError.ReadToEndAsync();
            var input = new StreamWriter(host.StandardInput.BaseStream, new UTF8Encoding(false));
            foreach (var command in commands)
            {
                // "watch <ms>": half-second waits, each printing the screen, so that a message shown for a moment is caught.
                if (command.StartsWith("watch ", StringComparison.Ordinal))
                    for (int ms = int.Parse(command.Substring(6)); ms > 0; ms -= 500) input.WriteLine("wait 500");
                else input.WriteLine(command);
            }
            input.WriteLine("quit");
            try { input.Close(); } catch (IOException) { }
            var output = host.StandardOutput.ReadToEnd();
            Assert.True(host.WaitForExit(120000), "the host did not end");
            return ((output + errors.Result).Replace("\r", ""), host.ExitCode);
        }

        /// <summary>A message popup showed <paramref name="text"/>: printed while open (its lblContent), or, when it came and went
        /// between two prints (a slow machine), as the closed popup's texts, the last of which is lblContent.</summary>
        public static void Message(string text, string output) =>
            Assert.True(output.Contains("label lblContent \"" + text + "\"") || Regex.IsMatch(output, "\npopup \\w+: (.* \\| )?" + Regex.Escape(text) + "\n"),
                "no message " + text + " in:\n" + output);

        /// <summary>What the screen printed from the last time <paramref name="command"/> was given.</summary>
        public static string After(string output, string command)
        {
            int at = output.LastIndexOf("> " + command, StringComparison.Ordinal);
            Assert.True(at >= 0, "no command " + command + " in:\n" + output);
            return output.Substring(at);
        }
    }
}
