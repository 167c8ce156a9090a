// Stands in for Mono.Android's Android.Bluetooth: the bonded devices are the files in the Bluetooth
// folder (JALRANO_BLUETOOTH, default DATA/bluetooth), each a printer; a socket write appends to the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Headless;

namespace Android.Bluetooth
{
    public enum MajorDeviceClass { Imaging = 1536 }

    public sealed class BluetoothManager : Java.Lang.Object
    {
        public BluetoothAdapter Adapter => BluetoothAdapter.DefaultAdapter;
    }

    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();
        /// <summary>
        /// Always true in this stub, unlike Android, where it reflects whether the adapter is
        /// currently on.
        /// </summary>
        public bool IsEnabled => true;
        public bool Enable() => true;
        public ICollection<BluetoothDevice> BondedDevices =>
            Directory.GetFiles(DeviceFolders.Bluetooth).OrderBy(f => f, StringComparer.Ordinal).Select(f => new BluetoothDevice(f)).ToList();
    }

    public sealed class BluetoothClass : Java.Lang.Object
    {
        /// <summary>
        /// Every device reports Imaging in this stub, whereas Android gives each remote device its
        /// own class.
        /// </summary>
        public MajorDeviceClass MajorDeviceClass => MajorDeviceClass.Imaging;
    }

    public class BluetoothDevice : Java.Lang.Object, Android.OS.IParcelable
    {
        public const string ActionFound = "android.bluetooth.device.action.FOUND";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
        internal readonly string FilePath;
        internal BluetoothDevice(string path) { FilePath = path; }
        public string Name => Path.GetFileName(FilePath);
        public BluetoothClass BluetoothClass { get; } = new BluetoothClass();
        /// <summary>
        /// The uuid is ignored in this stub, while Android uses it to look up the service record on
        /// the remote device.
        /// </summary>
        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);
    }

    public sealed class BluetoothSocket : Java.Lang.Object
    {
        readonly BluetoothDevice device;
        Stream output;
        internal BluetoothSocket(BluetoothDevice d) { device = d; }
        public bool IsConnected { get; private set; }
        public Task ConnectAsync() { IsConnected = File.Exists(device.FilePath); if (!IsConnected) throw new Java.IO.IOException("read failed, socket might closed"); return Task.CompletedTask; }
        public Stream OutputStream => IsConnected ? output ??= new FileStream(device.FilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite) : null;
        /// <summary>The printer sends nothing back.</summary>
        public Stream InputStream => new MemoryStream(new byte[0]);
        public void Close() { output?.Dispose(); output = null; IsConnected = false; }
    }
}
