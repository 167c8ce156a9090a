/*
 * Implements the IPageHelper overlays (spinner, progress, success, error, toast, dismiss) with
 * AndHUD on the current Xamarin.Essentials activity. Each method reads the activity on the
 * caller's thread and then makes the AndHUD call inside Task.Run. The returned task therefore
 * completes once the call has been made, not when the overlay closes.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using JALRANO.Core;
using System;
using System.Timers;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace JALRANO.Client.Droid
{
    public class PageHelper: IPageHelper
    {
        public static readonly int PickImageId = 1000;
        public static TaskCompletionSource<string> PickImageTaskCompletionSource { set; get; }

        public Task Show(string msg)
        {
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
            return Task.Run(() =>
            {
                // A progress value of -1 selects AndHUD's spinner, which shows no percentage.
                AndHUD.Shared.Show(activity, msg, -1, MaskType.Clear);
            });
        }

        public Task ShowProgress(string msg, int value)
        {
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
            return Task.Run(() =>
            {
                ShowProgressAction((progress) =>
                {
                    AndHUD.Shared.Show(activity, null, progress, MaskType.Clear);
                });
            });
        }

        public Task ShowSuccess(string msg,int fromSeconds)
        {
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
            return Task.Run(() =>
            {
                // The mark closes itself after fromSeconds; for example, 2 shows it for two
                // seconds.
                AndHUD.Shared.ShowSuccessWithStatus(activity, msg, MaskType.Clear, TimeSpan.FromSeconds(fromSeconds));
            });

        }

        public Task ShowError(string msg,int fromSeconds)
        {
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
            return Task.Run(() =>
            {
                AndHUD.Shared.ShowErrorWithStatus(activity, msg, MaskType.Clear, TimeSpan.FromSeconds(fromSeconds));
            });
        }

        public Task ShowToast(string msg,int fromSeconds)
        {
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
            return Task.Run(() =>
            {
                AndHUD.Shared.ShowToast(activity, msg, MaskType.Clear, TimeSpan.FromSeconds(fromSeconds));
            });
        }

        public Task ShowImage(string msg, byte[] image)
        {
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
            return Task.Run(() =>
            {
                AndHUD.Shared.ShowErrorWithStatus(activity, msg, MaskType.Clear, TimeSpan.FromSeconds(3));
            });
        }

        public Task Dismiss()
        {
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
            return Task.Run(() =>
            {
                AndHUD.Shared.Dismiss(activity);
            });
        }

        /// <summary>
        /// Moves the overlay through 0, 10, …, 100, which is 11 updates 500 ms apart (about 5.5 s
        /// in total). It then dismisses the HUD.
        /// </summary>
        private void ShowProgressAction(Action<int> action)
        {
            Task.Factory.StartNew(() =>
            {
                for (int i = 0; i <= 100; i=i+10)
                {
                    action(i);
                    // The event is never signalled, so WaitOne works as a plain 500 ms sleep of
                    // this worker thread.
                    new System.Threading.ManualResetEvent(false).WaitOne(500);
                }
                // The activity is read again here, so if the user has moved to another page during
                // the ramp, the dismiss targets the new activity.
                var activity = Xamarin.Essentials.Platform.CurrentActivity;
                AndHUD.Shared.Dismiss(activity);
            });
        }
    }
}
