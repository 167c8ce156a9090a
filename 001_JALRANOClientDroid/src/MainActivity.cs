using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using JALRANO.Core;
using JALRANO.Core.Popup.Contracts;
using JALRANO.Core.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace JALRANO.Client.Droid
{
    /// <summary>
    /// The start of the app (SplashActivity starts it): Platform.Init, the platform services that
    /// Core takes from DependencyService, the launch parameters, LoadApplication, and the Android
    /// hooks the other files expect (back key, permission answers, NFC).
    /// </summary>
    [Activity(Label = "@string/app_name", Theme = "@style/JALRANOTheme", MainLauncher = false,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Platform.primaryBaseActivity = this;
            Platform.Init(this, savedInstanceState);

            // Nothing else registers these: Core reads them through DependencyService.
            DependencyService.Register<IPageHelper, PageHelper>();
            DependencyService.Register<IFileHelper, FileHelper>();
            DependencyService.Register<IPopupPlatform, Impl.PopupPlatformDroid>();
            DependencyService.Register<IDataStore<UserMenu>, UserMenuDataStore>();
            Xamarin.Forms.Internals.Registrar.Registered.Register(typeof(ScanEntry), typeof(ScanEntryRenderer));
            Xamarin.Forms.Internals.Registrar.Registered.Register(typeof(PopupPage), typeof(Renderers.PopupPageRenderer));

            // ShowLinkFrom parses it without a null check, so "no parameters" is the empty text.
            AppData.LaunchParameters = LaunchQuery(Intent);

            LoadApplication(Platform.formsApp ??= new App());
        }

        /// <summary>
        /// The query of the launch data (cmp=..&amp;url=..&amp;port=..&amp;apkurl=..[&amp;cpara=..]).
        /// SplashActivity starts this activity without the data, so it is read from the intent
        /// that started the task when this activity's own intent has none.
        /// </summary>
        string LaunchQuery(Intent intent)
        {
            var data = intent?.Data
                ?? (GetSystemService(ActivityService) as ActivityManager)?.AppTasks?.FirstOrDefault()?.TaskInfo?.BaseIntent?.Data;
            return data?.EncodedQuery ?? string.Empty;
        }

        public override void OnBackPressed()
        {
            Popup.SendBackPressed(base.OnBackPressed);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            Plugin.NFC.CrossNFC.OnNewIntent(intent);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Plugin.NFC.CrossNFC.OnResume();
        }
    }
}
