// Stands in for Xamarin.Essentials.Platform (the MonoAndroid-only part of Xamarin.Essentials): Init keeps
// the activity and the app's context; permission answers are accepted (the headless device grants all).
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }
        public static Context AppContext { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
            AppContext = Android.App.Application.Context ?? activity;
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
    }
}
