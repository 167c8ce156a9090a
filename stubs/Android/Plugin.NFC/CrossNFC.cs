// Stands in for Plugin.NFC's CrossNFC: the Android hooks (Init, OnNewIntent, OnResume) that 001 calls and the reader that 005's
// NFCHelper asks for. The headless device has no NFC reader: the hooks do nothing, and NFC is not supported.
using Android.App;
using Android.Content;

namespace Plugin.NFC
{
    public static class CrossNFC
    {
        public static void Init(Activity activity) { }
        public static void OnNewIntent(Intent intent) { }
        public static void OnResume() { }

        public static bool IsSupported => false;
        public static INFC Current { get; } = new NoReader();

        sealed class NoReader : INFC
        {
            public bool IsEnabled => false;
            public bool IsAvailable => false;
            public event NdefMessageReceivedEventHandler OnMessageReceived { add { } remove { } }
            public void StartListening() { }
            public void StopListening() { }
        }
    }

    public delegate void NdefMessageReceivedEventHandler(ITagInfo tagInfo);

    public interface INFC
    {
        bool IsEnabled { get; }
        bool IsAvailable { get; }
        event NdefMessageReceivedEventHandler OnMessageReceived;
        void StartListening();
        void StopListening();
    }

    public interface ITagInfo
    {
        string SerialNumber { get; }
    }
}
