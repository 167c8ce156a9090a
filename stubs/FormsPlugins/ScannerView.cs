// Stand-in for the CameraPreview / ZXing.Net.Xamarin.Forms camera scanner view: the host has no camera,
// so the screen's `camera <text>` command delivers a scan through ScannerView.DeliverScan.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ZXing.Net.Xamarin.Forms;

namespace CameraPreview
{
    public interface IScanResult
    {
    }

    public delegate void ScanResultDelegate(IScanResult result);

    public class ScannerView : View
    {
        static readonly List<ScannerView> scanning = new List<ScannerView>();

        public event ScanResultDelegate OnScanResult;

        bool isScanning;

        public bool IsScanning
        {
            get => isScanning;
            set
            {
                isScanning = value;
                lock (scanning)
                {
                    scanning.Remove(this);
                    if (value)
                    {
                        scanning.Add(this);
                    }
                }
            }
        }

        public bool IsAnalyzing { get; set; }

        public bool IsTorchOn { get; set; }

        public ZXingOptions Options { get; set; }

        /// <summary>The camera sees a code: the newest view that scans and analyses gets it. False when no camera view is open.</summary>
        public static bool DeliverScan(string text)
        {
            ScannerView view;
            lock (scanning)
            {
                view = scanning.LastOrDefault(a => a.IsAnalyzing);
            }
            if (view == null)
            {
                return false;
            }
            view.OnScanResult?.Invoke(new ZXingResult { Text = text });
            return true;
        }
    }
}

namespace ZXing.Net.Xamarin.Forms
{
    public class ZXingResult : CameraPreview.IScanResult
    {
        public string Text { get; set; }
    }

    public class ZXingOptions
    {
        public bool TryHarder { get; set; }

        public bool AutoRotate { get; set; }

        public bool TryInverted { get; set; }

        public bool PureBarcode { get; set; }

        public string CharacterSet { get; set; }

        public bool UseCode39ExtendedMode { get; set; }
    }
}

namespace CameraPreview
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warning,
        Error
    }

    /// <summary>The scanner library's log: written to the host's error output, as Android's log would take it.</summary>
    public static class Logger
    {
        public static void Log(string message, LogLevel level = LogLevel.Info)
        {
            System.Console.Error.WriteLine($"[CameraPreview {level}] {message}");
        }
    }
}
