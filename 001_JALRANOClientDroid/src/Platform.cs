/*
 * Runs the Android start-up for the Forms app and its plugins from one entry point that the
 * activity calls with its bundle. The order is popups, Forms, the ZXing camera preview, Essentials
 * and then NFC.
 */
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using JALRANO.Core;
using System;
using System.Threading.Tasks;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Platform.Android;

namespace JALRANO.Client.Droid
{
    public static class Platform
    {
        public static Intent intent = null;
        public static App formsApp = null;
        public static Context primaryBaseActivity;
        /// <summary>
        /// The method is async void, so the caller cannot await the closing delay or observe an
        /// exception it throws.
        /// </summary>
        public static async void Init(FormsAppCompatActivity activity, Bundle bundle)
        {
            AppCompatDelegate.CompatVectorFromResourcesEnabled = true;

            Popup.Init(activity, bundle);

            Xamarin.Forms.Forms.Init(activity, bundle);

            ZXing.Net.Droid.CameraPreviewSettingsForZXing.Init();

            // Base Init
            Xamarin.Essentials.Platform.Init(activity, bundle);

            Plugin.NFC.CrossNFC.Init(activity);
            await Task.Delay(10);
        }


    }
}
