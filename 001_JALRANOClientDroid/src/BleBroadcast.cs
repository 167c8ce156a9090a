/*
 * Relays Bluetooth link connect and disconnect broadcasts (the ACL_CONNECTED and ACL_DISCONNECTED
 * actions) to two callbacks supplied by the caller, passing on only the remote device's name.
 * Intents with any other action are ignored.
 */
using System;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Java.Lang;
using Java.Util;

namespace JALRANO.Client.Droid
{
    public class BleBroadcast : BroadcastReceiver
    {
        /// <summary>
        /// Either callback may be null, and the null-conditional invocations below then skip that
        /// event.
        /// </summary>
        Action<string> deviceConnected;
        Action<string> deviceDisConnected;
        public BleBroadcast(Action<string> _deviceConnected,Action<string> _deviceDisConnected)
        {
            deviceConnected = _deviceConnected;
            deviceDisConnected = _deviceDisConnected;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            string action = intent.Action;
            // Connected
            if (action.Equals("android.bluetooth.device.action.ACL_CONNECTED"))
            {
                // Fetch the name of the device connected
                BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                // Only the name reaches the listener, so two devices that share a name look the
                // same to it.
                deviceConnected?.Invoke(device.Name);
            }
            // Disconnected
            else if (action.Equals("android.bluetooth.device.action.ACL_DISCONNECTED"))
            {
                // Fetch the name of the device disconnected
                BluetoothDevice device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                deviceDisConnected?.Invoke(device.Name);
            }
        }
    }
}
