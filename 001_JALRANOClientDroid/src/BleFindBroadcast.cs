/*
 * Passes each device reported by Bluetooth discovery (ActionFound) to one callback and ignores
 * every other action.
 */
using System;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Java.Lang;
using Java.Util;

namespace JALRANO.Client.Droid
{
    public class BleFindBroadcast : BroadcastReceiver
    {
        Action<BluetoothDevice> deviceFind;
        public BleFindBroadcast(Action<BluetoothDevice> _deviceFind)
        {
            deviceFind = _deviceFind;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action.Equals(BluetoothDevice.ActionFound))
            {
                BluetoothDevice bluetoothDevice = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                // The whole BluetoothDevice is handed over, not just its name, so the callback can
                // read its address or connect to it.
                deviceFind?.Invoke(bluetoothDevice);
            }

        }
    }
}
