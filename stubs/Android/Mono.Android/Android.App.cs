// Stands in for Mono.Android's Android.App, Android.Content, Android.Content.PM and Android.Runtime:
// activities and their life cycle, contexts, intents, broadcasts, DownloadManager (a real download),
// ActivityManager's task list. Called members only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Headless;
using Android.OS;

namespace Android.Runtime
{
    public interface IJavaObject { IntPtr Handle { get; } }

    public static class ResourceIdManager
    {
        /// <summary>
        /// The body is empty, so no resource ids are updated here, whereas Xamarin.Android's
        /// ResourceIdManager refreshes the app's Resource id values.
        /// </summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string BluetoothAdvertise = "android.permission.BLUETOOTH_ADVERTISE";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { None = 0, Orientation = 0x80, ScreenSize = 0x400, UiMode = 0x200, ScreenLayout = 0x100, SmallestScreenSize = 0x800 }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// Always returns true, whereas Android's PackageManager returns false unless the app
        /// declares REQUEST_INSTALL_PACKAGES and the user has allowed installs from this source.
        /// </summary>
        public bool CanRequestPackageInstalls() => true;
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, GrantReadUriPermission = 1 }

    public class Context : Java.Lang.Object
    {
        public const string BluetoothService = "bluetooth";
        public const string DownloadService = "download";
        public const string InputMethodService = "input_method";
        public const string PrintService = "print";
        public const string ActivityService = "activity";

        static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();
        static readonly PackageManager packageManager = new PackageManager();

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            lock (services)
            {
                if (!services.TryGetValue(name, out var s))
                {
                    s = name switch
                    {
                        BluetoothService => new Android.Bluetooth.BluetoothManager(),
                        DownloadService => new Android.App.DownloadManager(),
                        InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                        PrintService => new Android.Print.PrintManager(),
                        ActivityService => new Android.App.ActivityManager(),
                        _ => null
                    };
                    services[name] = s;
                }
                return s;
            }
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            ActivityHost.Register(receiver, filter);
            return null;
        }

        public virtual void StartActivity(Intent intent) => ActivityHost.Start(intent);

        public virtual string PackageName => Android.Headless.Manifest.Package;
        public virtual PackageManager PackageManager => packageManager;
        /// <summary>
        /// The permission argument is ignored, and Granted comes back every time, whereas Android
        /// returns Denied for any permission the app has not been granted.
        /// </summary>
        public virtual Permission CheckSelfPermission(string permission) => Permission.Granted;
        public virtual Java.IO.File GetExternalFilesDir(string type) => new Java.IO.File(DeviceFolders.Sub(type ?? "files"));
    }

    public class ContextWrapper : Context
    {
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class IntentFilter : Java.Lang.Object
    {
        internal readonly List<string> Actions = new List<string>();
        public IntentFilter(string action) { Actions.Add(action); }
        public void AddAction(string action) => Actions.Add(action);
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ExtraNotUnknownSource = "android.intent.extra.NOT_UNKNOWN_SOURCE";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent(Context packageContext, Type type) { ComponentType = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        /// <summary>The activity class this intent names (explicit intent), or null.</summary>
        public Type ComponentType { get; set; }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent PutExtra(string name, bool value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, long value) { extras[name] = value; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public IParcelable GetParcelableExtra(string name) => extras.TryGetValue(name, out var v) ? v as IParcelable : null;
        public long GetLongExtra(string name, long defaultValue) => extras.TryGetValue(name, out var v) && v is long l ? l : defaultValue;
        public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v as string : null;

        internal string Describe() => string.Join(" ", new[] { Action, DataString, Type }.Where(s => !string.IsNullOrEmpty(s)));
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool Exported { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool ResizeableActivity { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : ContextWrapper
    {
        /// <summary>The app's context; the host sets it before it launches the first activity.</summary>
        public static Context Context { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context) { DecorView = new Android.Widget.FrameLayout(context); }
        public Android.Views.View DecorView { get; }
    }

    public class Activity : Android.Views.ContextThemeWrapper
    {
        Window window;
        public Window Window => window ??= new Window(this);
        public Intent Intent { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void Finish() => ActivityHost.Finish(this);

        public void SetContentView(Android.Views.View view)
        {
            var decor = (Android.Views.ViewGroup)Window.DecorView;
            decor.RemoveAllViews();
            decor.AddView(view);
        }

        internal void PerformCreate(Bundle b) => OnCreate(b);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() { OnResume(); Window.DecorView.DispatchAttached(true); }
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() { Window.DecorView.DispatchAttached(false); OnDestroy(); }
        /// <summary>Android's delivery of a permission answer.</summary>
        public void DeliverPermissionsResult(int requestCode, string[] permissions, Permission[] results) => OnRequestPermissionsResult(requestCode, permissions, results);
    }

    public class ActivityManager : Java.Lang.Object
    {
        public IList<AppTask> AppTasks => ActivityHost.BaseIntent == null ? new List<AppTask>() : new List<AppTask> { new AppTask() };

        public class AppTask : Java.Lang.Object
        {
            public RecentTaskInfo TaskInfo => new RecentTaskInfo();
        }

        public class RecentTaskInfo : Java.Lang.Object
        {
            public Intent BaseIntent => ActivityHost.BaseIntent;
        }
    }

    public enum DownloadVisibility { Visible = 0 }
    public enum DownloadStatus { Pending = 1, Running = 2, Paused = 4, Successful = 8, Failed = 16 }

    /// <summary>Really downloads (HTTP) into DATA/Download and broadcasts ACTION_DOWNLOAD_COMPLETE.</summary>
    public class DownloadManager : Java.Lang.Object
    {
        public const string ActionDownloadComplete = "android.intent.action.DOWNLOAD_COMPLETE";
        public const string ActionNotificationClicked = "android.intent.action.DOWNLOAD_NOTIFICATION_CLICKED";
        public const string ActionViewDownloads = "android.intent.action.VIEW_DOWNLOADS";
        public const string ColumnBytesDownloadedSoFar = "bytes_so_far";
        public const string ColumnStatus = "status";
        public const string ColumnTotalSizeBytes = "total_size";
        public const string ExtraDownloadId = "extra_download_id";

        class Job { public string Path; public long SoFar; public long Total = -1; public DownloadStatus Status = DownloadStatus.Pending; }
        static readonly Dictionary<long, Job> jobs = new Dictionary<long, Job>();
        static long nextId;

        public long Enqueue(Request request)
        {
            var job = new Job { Path = Path.Combine(DeviceFolders.Sub(request.DirType ?? "Download"), request.SubPath ?? "download.bin") };
            long id;
            lock (jobs) { id = ++nextId; jobs[id] = job; }
            Task.Run(async () =>
            {
                try
                {
                    using var http = new HttpClient();
                    using var resp = await http.GetAsync(request.Uri.ToString(), HttpCompletionOption.ResponseHeadersRead);
                    resp.EnsureSuccessStatusCode();
                    job.Total = resp.Content.Headers.ContentLength ?? -1;
                    job.Status = DownloadStatus.Running;
                    using (var src = await resp.Content.ReadAsStreamAsync())
                    using (var dst = File.Create(job.Path))
                    {
                        var buf = new byte[8192]; int n;
                        while ((n = await src.ReadAsync(buf, 0, buf.Length)) > 0) { await dst.WriteAsync(buf, 0, n); job.SoFar += n; }
                    }
                    if (job.Total < 0) job.Total = job.SoFar;
                    job.Status = DownloadStatus.Successful;
                }
                catch (Exception e)
                {
                    job.Status = DownloadStatus.Failed;
                    Display.Transient("download failed: " + e.Message);
                }
                var done = new Intent(ActionDownloadComplete).PutExtra(ExtraDownloadId, id);
                ActivityHost.SendBroadcast(Application.Context, done);
            });
            return id;
        }

        public Android.Database.ICursor InvokeQuery(Query query)
        {
            Job job;
            // Only the first filtered id is looked up, whereas Android's DownloadManager returns
            // one row per matching download. With no filter, Ids is empty, so FirstOrDefault gives
            // 0, which matches no job. The cursor then has no row, whereas Android would list
            // every download.
            lock (jobs) jobs.TryGetValue(query.Ids.FirstOrDefault(), out job);
            return new Android.Database.RowCursor(job == null ? null : new Dictionary<string, long>
            {
                [ColumnStatus] = (long)job.Status,
                [ColumnBytesDownloadedSoFar] = job.SoFar,
                [ColumnTotalSizeBytes] = job.Total,
            });
        }

        public Android.Net.Uri GetUriForDownloadedFile(long id)
        {
            lock (jobs) return jobs.TryGetValue(id, out var j) ? Android.Net.Uri.Parse("file://" + j.Path) : null;
        }

        public class Query : Java.Lang.Object
        {
            internal long[] Ids = new long[0];
            public Query SetFilterById(params long[] ids) { Ids = ids; return this; }
        }

        public class Request : Java.Lang.Object
        {
            internal Android.Net.Uri Uri; internal string DirType, SubPath;
            public Request(Android.Net.Uri uri) { Uri = uri; }
            /// <summary>
            /// SetDescription, SetTitle, SetMimeType and SetNotificationVisibility ignore their
            /// arguments and only return the request. Android's DownloadManager.Request stores
            /// these values for the notification and the downloaded file's type.
            /// </summary>
            public Request SetDescription(string description) => this;
            public Request SetTitle(string title) => this;
            public Request SetDestinationInExternalPublicDir(string dirType, string subPath) { DirType = dirType; SubPath = subPath; return this; }
            public Request SetMimeType(string mimeType) => this;
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;
        }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToFirst();
        int GetColumnIndex(string columnName);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        void Close();
    }

    /// <summary>A cursor over one row (the DownloadManager's query answer).</summary>
    internal sealed class RowCursor : Java.Lang.Object, ICursor
    {
        readonly List<KeyValuePair<string, long>> row;
        public RowCursor(Dictionary<string, long> values) { row = values?.ToList(); }
        public bool MoveToFirst() => row != null;
        public int GetColumnIndex(string columnName) => row?.FindIndex(kv => kv.Key == columnName) ?? -1;
        public int GetInt(int columnIndex) => (int)row[columnIndex].Value;
        public long GetLong(int columnIndex) => row[columnIndex].Value;
        public void Close() { }
    }
}
