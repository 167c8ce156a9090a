// Stands in for the Android device's system side for the app: sets Application.Context, runs the main
// thread's loop, and launches the launcher activity (SplashActivity, found by its [Activity(MainLauncher)])
// with the launch intent's data; the app's files live in the data folder (JALRANO_DATA, default ./appdata).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Headless;
using Xamarin.Forms.Platform.Android.Headless;

namespace AndroidHost
{
    public static class Host
    {
        static bool booted;

        /// <summary>
        /// Starts the app in this process, as Android does from the launcher, and returns the text screen.
        /// <paramref name="launchQuery"/> is the launch intent's query (cmp=..&amp;url=..&amp;port=..&amp;apkurl=..[&amp;cpara=..]),
        /// empty for a plain start. Once per process (the app's statics live as long as the process).
        /// </summary>
        public static Screen Boot(string launchQuery)
        {
            if (booted) throw new InvalidOperationException("The app has been started in this process already.");
            booted = true;
            var data = DeviceFolders.Data;
            Directory.CreateDirectory(data);
            // The app's documents folder (SpecialFolder.MyDocuments: appconfig.txt, <Cmp>/userconfig.cfg, plug-ins).
            var docs = Path.Combine(data, "Documents");
            Directory.CreateDirectory(docs);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", docs);

            // As the device's runtime does: a plug-in's reference resolves to an assembly already loaded (plug-ins are loaded from bytes).
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == new AssemblyName(e.Name).Name);

            Application.Context = new Application();

            var started = new ManualResetEventSlim();
            var main = new Thread(() => { MainLoop.Post(started.Set); MainLoop.Run(CancellationToken.None); }) { IsBackground = true, Name = "main" };
            main.Start();
            started.Wait();

            var launcher = typeof(JALRANO.Client.Droid.SplashActivity).Assembly.GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = new Intent(Intent.ActionMain) { ComponentType = launcher };
            if (!string.IsNullOrWhiteSpace(launchQuery))
                intent.Data = Android.Net.Uri.Parse("jalrano://launch?" + launchQuery.Trim().TrimStart('?'));
            ActivityHost.Launch(intent);
            MainLoop.WaitIdle(500, 10000);
            return Screen.Current;
        }
    }

    public static class Program
    {
        /// <summary>AndroidHost ["cmp=..&amp;url=..&amp;port=..&amp;apkurl=.."]: then one screen command a line on standard input.</summary>
        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Console.InputEncoding = System.Text.Encoding.UTF8;
            var screen = Host.Boot(args.Length > 0 ? args[0] : "");
            Console.WriteLine(screen.Run("screen"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit") break;
                Console.WriteLine("> " + line);
                Console.WriteLine(screen.Run(line));
            }
            return 0;
        }
    }
}
