// Stands in for what Android itself does for an app: the main thread's looper, the activity manager
// (launch, life cycle, back stack, the task's base intent), broadcasts, and the display's overlays
// (HUD, toasts, printed intents) that the text screen prints. Not an Android API: the host and the
// Xamarin.Forms platform stand-in drive it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Android.Headless
{
    /// <summary>The app's main (UI) thread: a queue of work run on one thread.</summary>
    public static class MainLoop
    {
        static readonly BlockingCollection<(Action action, bool tick)> queue = new BlockingCollection<(Action, bool)>();
        static Thread thread;
        static long lastWorkTicks = DateTime.UtcNow.Ticks;
        static int busy;

        public static bool IsMainThread => thread != null && Thread.CurrentThread == thread;

        /// <summary>Exceptions that escaped the app's code on the main thread (shown by the screen).</summary>
        public static event Action<Exception> UnhandledException;

        public static void Post(Action action) => queue.Add((action, false));
        public static void PostTick(Action action) => queue.Add((action, true));

        /// <summary>Runs the loop on the calling thread until <paramref name="token"/> is cancelled.</summary>
        public static void Run(CancellationToken token)
        {
            thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainLoopSynchronizationContext());
            try
            {
                foreach (var (action, tick) in queue.GetConsumingEnumerable(token))
                {
                    if (!tick) Interlocked.Exchange(ref busy, 1);
                    try { action(); }
                    catch (Exception e) { UnhandledException?.Invoke(e); }
                    finally
                    {
                        if (!tick) { Interlocked.Exchange(ref lastWorkTicks, DateTime.UtcNow.Ticks); Interlocked.Exchange(ref busy, 0); }
                    }
                }
            }
            catch (OperationCanceledException) { }
        }

        /// <summary>Runs <paramref name="func"/> on the main thread and waits for it.</summary>
        public static T Invoke<T>(Func<T> func)
        {
            if (IsMainThread) return func();
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => { try { tcs.SetResult(func()); } catch (Exception e) { tcs.SetException(e); } });
            return tcs.Task.GetAwaiter().GetResult();
        }

        public static void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        /// <summary>Waits until no work (other than animation ticks) has run for <paramref name="quietMs"/>, at most <paramref name="maxMs"/>.</summary>
        public static void WaitIdle(int quietMs = 250, int maxMs = 4000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(maxMs);
            while (DateTime.UtcNow < end)
            {
                var quiet = (DateTime.UtcNow.Ticks - Interlocked.Read(ref lastWorkTicks)) / TimeSpan.TicksPerMillisecond;
                if (Volatile.Read(ref busy) == 0 && !queue.Any(q => !q.tick) && quiet >= quietMs) return;
                Thread.Sleep(20);
            }
        }

        /// <summary>Marks that work happened now (the display calls it when an overlay changes off the main thread).</summary>
        public static void Touch() => Interlocked.Exchange(ref lastWorkTicks, DateTime.UtcNow.Ticks);

        sealed class MainLoopSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => MainLoop.Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>What the display shows over the app: the HUD, toasts, and intents that no activity of the app handles.</summary>
    public static class Display
    {
        static readonly object gate = new object();
        static readonly List<string> transient = new List<string>();
        static string hud;

        /// <summary>The HUD that is open (AndHUD.Show), or null.</summary>
        public static string Hud { get { lock (gate) return hud; } }

        public static void ShowHud(string text) { lock (gate) hud = text; MainLoop.Touch(); }
        public static void DismissHud() { lock (gate) hud = null; MainLoop.Touch(); }

        /// <summary>A message shown for a while (toast, success/error HUD, printed intent): printed once by the next screen.</summary>
        public static void Transient(string line) { lock (gate) transient.Add(line); MainLoop.Touch(); }

        /// <summary>The transient lines since the last TakeTransient, kept.</summary>
        public static List<string> PeekTransient() { lock (gate) return transient.ToList(); }

        /// <summary>Returns the transient lines since the last call and forgets them.</summary>
        public static List<string> TakeTransient() { lock (gate) { var l = transient.ToList(); transient.Clear(); return l; } }
    }

    /// <summary>The activity manager: launches activities, runs their life cycle and keeps the back stack of the one task.</summary>
    public static class ActivityHost
    {
        static readonly List<Activity> stack = new List<Activity>();
        internal static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();

        public static Activity Top => stack.LastOrDefault();

        /// <summary>The intent that started the task (the launcher intent with its data).</summary>
        public static Intent BaseIntent { get; private set; }

        /// <summary>Starts the task with the launcher intent (from the host).</summary>
        public static void Launch(Intent launcher)
        {
            BaseIntent = launcher;
            Start(launcher);
        }

        internal static void Start(Intent intent)
        {
            var type = intent.ComponentType;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                Display.Transient("intent: " + intent.Describe());
                return;
            }
            MainLoop.Post(() =>
            {
                var previous = Top;
                previous?.PerformPause();
                var activity = (Activity)Activator.CreateInstance(type);
                activity.Intent = intent;
                stack.Add(activity);
                activity.PerformCreate(null);
                activity.PerformStart();
                activity.PerformResume();
                if (previous != null)
                {
                    previous.PerformStop();
                    if (IsNoHistory(previous)) { stack.Remove(previous); previous.PerformDestroy(); }
                }
            });
        }

        static bool IsNoHistory(Activity a) => a.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;

        internal static void Finish(Activity activity)
        {
            MainLoop.Post(() =>
            {
                if (!stack.Contains(activity)) return;
                bool wasTop = Top == activity;
                if (wasTop) activity.PerformPause();
                stack.Remove(activity);
                if (wasTop && Top != null) { Top.PerformRestart(); Top.PerformStart(); Top.PerformResume(); }
                activity.PerformStop();
                activity.PerformDestroy();
                if (stack.Count == 0) Display.Transient("(the app's last activity finished)");
            });
        }

        internal static void Register(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers) receivers.Add((receiver, filter));
        }

        /// <summary>Delivers a broadcast to the registered receivers whose filter matches, on the main thread.</summary>
        public static int SendBroadcast(Context context, Intent intent, Func<string, bool> actionMatch = null)
        {
            List<BroadcastReceiver> targets;
            lock (receivers)
                targets = receivers.Where(r => actionMatch != null ? r.filter.Actions.Any(actionMatch) : r.filter.Actions.Contains(intent.Action))
                                   .Select(r => r.receiver).ToList();
            foreach (var r in targets) MainLoop.Post(() => r.OnReceive(context, intent));
            return targets.Count;
        }
    }

    /// <summary>The data folder of the app (JALRANO_DATA, default ./appdata) and the folders of the plain devices.</summary>
    public static class DeviceFolders
    {
        public static string Data => System.IO.Path.GetFullPath(Environment.GetEnvironmentVariable("JALRANO_DATA") is string s && s.Length > 0 ? s : "appdata");
        /// <summary>Bluetooth printers: one file per bonded device (JALRANO_BLUETOOTH, default DATA/bluetooth).</summary>
        public static string Bluetooth => Ensure(Environment.GetEnvironmentVariable("JALRANO_BLUETOOTH") is string s && s.Length > 0 ? s : System.IO.Path.Combine(Data, "bluetooth"));
        public static string Sub(string name) => Ensure(System.IO.Path.Combine(Data, name));
        static string Ensure(string p) { System.IO.Directory.CreateDirectory(p); return System.IO.Path.GetFullPath(p); }
    }

    /// <summary>The installed app's manifest (AndroidManifest.xml beside the program): its package and version.</summary>
    public static class Manifest
    {
        static readonly Lazy<System.Xml.Linq.XElement> root = new Lazy<System.Xml.Linq.XElement>(() =>
            System.Xml.Linq.XDocument.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root);
        static readonly System.Xml.Linq.XNamespace android = "http://schemas.android.com/apk/res/android";

        public static string Package => (string)root.Value.Attribute("package");
        public static string VersionName => (string)root.Value.Attribute(android + "versionName");
        public static string VersionCode => (string)root.Value.Attribute(android + "versionCode");
    }
}
