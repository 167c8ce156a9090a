/*
 * Starts the app through a splash screen that forwards to MainActivity, and holds the Android-side
 * popup state. Popup.Init stores the Context and raises OnInitialized. SendBackPressed sends the
 * back button to the top page of the PopupNavigation stack before any fallback handler runs.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using JALRANO.Core.Popup.Services;

namespace JALRANO.Client.Droid
{

    [Activity(MainLauncher = true, Exported = true, Label = "@string/app_name", NoHistory = true, ResizeableActivity = false, Theme = "@style/JALRANOTheme.Splash")]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            SimulateStartup();
        }

        /// <summary>
        /// Builds the MainActivity Intent only once, stores it in Platform.intent, and reuses it on
        /// every later resume.
        /// </summary>
        private void SimulateStartup()
        {
            if (Platform.intent == null)
            {
                Platform.intent = new Intent(Android.App.Application.Context, typeof(MainActivity));
            }
            StartActivity(Platform.intent);
        }
    }

    public static class Popup
    {
        internal static event EventHandler OnInitialized;

        internal static bool IsInitialized { get; private set; }

        internal static Context Context { get; private set; }

        public static void Init(Context context, Bundle bundle)
        {
            LinkAssemblies();
            // Context is set before IsInitialized and the event, so OnInitialized handlers can
            // read it.
            Context = context;
            IsInitialized = true;
            OnInitialized?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true whenever a popup is open, even if the top page stays open. Only with an
        /// empty stack does it run backPressedHandler and return false.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var popupNavigationInstance = PopupNavigation.Instance;
            if (popupNavigationInstance.PopupStack.Count > 0)
            {
                var lastPage = popupNavigationInstance.PopupStack.Last();
                // A page that is already being dismissed, or whose own back handler returns true,
                // is left in place. Otherwise the page is popped with animation on the main
                // thread, and the pop is not awaited.
                var isPreventClose = lastPage.IsBeingDismissed || lastPage.SendBackButtonPressed();
                if (!isPreventClose)
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        await popupNavigationInstance.PopAsync(true);
                    });
                }
                return true;
            }

            backPressedHandler?.Invoke();
            return false;
        }

        private static void LinkAssemblies()
        {
            // The condition is always false, so neither constructor runs. The block only refers to
            // the two platform types.
            if (false.Equals(true))
            {
                new JALRANO.Client.Droid.Impl.PopupPlatformDroid();
                new JALRANO.Client.Droid.Renderers.PopupPageRenderer(null);
            }
        }
    }
}
