// Stands in for Plugin.NFC's CrossNFC Android hooks (Init, OnNewIntent, OnResume): the headless device has
// no NFC reader, so the hooks only keep the activity.
using Android.App;
using Android.Content;

namespace Plugin.NFC
{
    public static class CrossNFC
    {
        internal static Activity Activity { get; private set; }
        public static void Init(Activity activity) => Activity = activity;
        public static void OnNewIntent(Intent intent) { }
        public static void OnResume() { }
    }
}
