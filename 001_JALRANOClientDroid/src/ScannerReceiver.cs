/*
 * Forwards the "data" string extra of every broadcast it receives to AppData.SendPageInput,
 * without checking the action.
 */
using Android.App;
using Android.Content;
using Android.Media;
using JALRANO.Core;

namespace JALRANO.Client.Droid
{
    public class ScannerReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {

            AppData.SendPageInput(intent.GetStringExtra("data"));

        }
    }
}
