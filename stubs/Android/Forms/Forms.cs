// Stands in for Xamarin.Forms.Forms (Xamarin.Forms.Platform.Android): Init installs a headless platform:
// Device.PlatformServices (main-thread dispatch on the host's loop, timers, a ticker), Device.Info, the
// system resources, the default renderers, and the alert/action-sheet subscription of the text screen.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Headless;
using Android.OS;
using Xamarin.Forms.Internals;
using XFP = Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static void Init(Context activity, Bundle bundle)
        {
            if (IsInitialized) return;
            Device.PlatformServices = new XFP.Headless.HeadlessPlatformServices();
            Device.Info = new XFP.Headless.HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, XFP.Headless.HeadlessResourcesProvider>();
            Registrar.Registered.Register(typeof(View), typeof(XFP.DefaultRenderer));
            Registrar.Registered.Register(typeof(Page), typeof(XFP.PageRenderer));
            Registrar.Registered.Register(typeof(NavigationPage), typeof(XFP.ContainerPageRenderer));
            Registrar.Registered.Register(typeof(TabbedPage), typeof(XFP.ContainerPageRenderer));
            Registrar.Registered.Register(typeof(Entry), typeof(XFP.EntryRenderer));
            XFP.Headless.Screen.Install();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android.Headless
{
    public sealed class HeadlessPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainLoop.IsMainThread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);
        public Ticker CreateTicker() => new HeadlessTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body => 16, NamedSize.Caption => 12, NamedSize.Header => 14, NamedSize.Subtitle => 16, NamedSize.Title => 24,
            _ => 14
        };

        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => Display.Transient("open uri: " + uri);

        /// <summary>A one-shot timer, re-armed while the callback returns true. The timer needs no list to stay alive: its
        /// callback holds it, and the runtime's timer queue (while armed) or the main loop (once fired) holds the callback.
        /// A timer faster than 50 ms moves an animation: its callbacks are ticks, which do not keep the screen from settling.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            Action<Action> post = interval < TimeSpan.FromMilliseconds(50) ? MainLoop.PostTick : MainLoop.Post;
            timer = new Timer(_ => post(() =>
            {
                bool again = false;
                try { again = callback(); }
                finally { if (again) timer.Change(interval, Timeout.InfiniteTimeSpan); else timer.Dispose(); }
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Display.Transient("(application quit)");
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
    }

    /// <summary>Animation frames every 16 ms on the main loop (ticks do not count as work for the screen's settling).</summary>
    public sealed class HeadlessTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer()
        {
            timer ??= new Timer(_ => MainLoop.PostTick(() => SendSignals()), null, 0, 16);
        }
        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    public sealed class HeadlessDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(720, 1280);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 2;
    }

    public sealed class HeadlessResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
