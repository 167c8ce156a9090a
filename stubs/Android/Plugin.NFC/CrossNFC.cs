// Stands in for Plugin.NFC's CrossNFC Android hooks (Init, OnNewIntent, OnResume): the headless device has
// no NFC reader, so the hooks do nothing.
using Android.App;
using Android.Content;

namespace Plugin.NFC
{
    public static class CrossNFC
    {
        public static void Init(Activity activity) { }
        public static void OnNewIntent(Intent intent) { }
        public static void OnResume() { }
    }
}
