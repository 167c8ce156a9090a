// Stands in for Xamarin.AndroidX.AppCompat and Xamarin.AndroidX.Core: the members 001 calls.
using Android.App;
using Android.Headless;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity { }

    public static class AppCompatDelegate
    {
        public static bool CompatVectorFromResourcesEnabled { get; set; }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>The device grants every permission: the answer comes back to the activity.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var results = new Android.Content.PM.Permission[permissions.Length];
            MainLoop.Post(() => activity.DeliverPermissionsResult(requestCode, permissions, results));
        }
    }
}
