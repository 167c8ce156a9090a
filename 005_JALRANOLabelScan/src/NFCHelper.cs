/*
 * Passes the serial number of each NFC tag read to a callback the caller supplies. Load creates an
 * instance and hooks it to the plugin's message event when NFC is supported. It then forwards each
 * OnScaned value to the action. Start and Stop switch listening on or off only when NFC is
 * supported, enabled and available. Call Load before Start so tags reach the callback.
 */
using System;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// NFC帮助
    /// </summary>
    public class NFCHelper
    {
        public event OnEventHandler OnScaned;
        public delegate void OnEventHandler(string value);

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="action"></param>
        public static void Load(Action<string> action)
        {
            // The instance is not stored, but the plugin's event subscription keeps it reachable.
            // Each Load call adds another handler, so repeated calls deliver every tag to every
            // action registered.
            NFCHelper nFC = new NFCHelper();
            nFC.Init();
            nFC.OnScaned += v =>
            {
                action?.Invoke(v);
            };
        }

        public static void Start()
        {
            if (Plugin.NFC.CrossNFC.IsSupported
                && Plugin.NFC.CrossNFC.Current.IsEnabled
                && Plugin.NFC.CrossNFC.Current.IsAvailable)
            {
                Plugin.NFC.CrossNFC.Current.StartListening();
            }
        }
        public static void Stop()
        {
            if (Plugin.NFC.CrossNFC.IsSupported
                && Plugin.NFC.CrossNFC.Current.IsEnabled
                && Plugin.NFC.CrossNFC.Current.IsAvailable)
            {
                Plugin.NFC.CrossNFC.Current.StopListening();
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // 检查是否支持nfc
            if (Plugin.NFC.CrossNFC.IsSupported)
            {
                Plugin.NFC.CrossNFC.Current.OnMessageReceived += NFC_OnMessageReceived;
            }
        }

        /// <summary>
        /// 消息接收
        /// </summary>
        /// <param name="tagInfo">nfc标签</param>
        private void NFC_OnMessageReceived(Plugin.NFC.ITagInfo tagInfo)
        {
            // Only the tag's serial number is passed on, not the message records.
            OnScaned?.Invoke(tagInfo.SerialNumber);
        }


    }
}
