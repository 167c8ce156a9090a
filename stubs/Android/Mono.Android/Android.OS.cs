// Stands in for Mono.Android's Android.OS, Android.Net, Android.Util, Android.Media and Android.Print:
// the build version, bundles, Uri, the log, and PrintManager (a print job's bytes are written to DATA/print).
using System;
using System.IO;
using Android.Headless;

namespace Android.OS
{
    public enum BuildVersionCodes { Lollipop = 21, M = 23, Oreo = 26, Q = 29, R = 30, S = 31 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always S (31) in this stub, whereas Android reports the API level of the device it
            /// runs on.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.S;
        }
    }

    public sealed class Bundle : Java.Lang.Object { }

    public interface IParcelable : Android.Runtime.IJavaObject { }

    public interface IBinder : Android.Runtime.IJavaObject { }

    internal sealed class Binder : Java.Lang.Object, IBinder { }

    public sealed class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; internal set; }
    }

    public static class Environment
    {
        public static string DirectoryDcim => "DCIM";
        public static string DirectoryDownloads => "Download";
    }

    public sealed class ParcelFileDescriptor : Java.Lang.Object
    {
        internal ParcelFileDescriptor(string path) { FileDescriptor = new Java.IO.FileDescriptor(path); }
        public Java.IO.FileDescriptor FileDescriptor { get; }
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string s) { text = s; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        /// <summary>The query part, not decoded (what follows '?').</summary>
        public string EncodedQuery { get { var i = text.IndexOf('?'); if (i < 0) return null; var q = text.Substring(i + 1); var h = q.IndexOf('#'); return h < 0 ? q : q.Substring(0, h); } }
        public override string ToString() => text;
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg) { Console.Error.WriteLine("D/" + tag + ": " + msg); return 0; }
    }
}

namespace Android.Media
{
    /// <summary>Only so that <c>using Android.Media;</c> (ScannerReceiver.cs) has a namespace.</summary>
    public sealed class MediaScannerConnection { }
}

namespace Android.Print
{
    public enum PrintContentType { Document = 0 }

    public sealed class PrintAttributes : Java.Lang.Object { }

    public sealed class PageRange : Java.Lang.Object
    {
        public static PageRange AllPages { get; } = new PageRange();
    }

    public sealed class PrintDocumentInfo : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder(string name) { }
            public Builder SetContentType(PrintContentType type) => this;
            public PrintDocumentInfo Build() => new PrintDocumentInfo();
        }
    }

    public sealed class PrintJob : Java.Lang.Object
    {
        public bool IsCompleted { get; internal set; }
        /// <summary>
        /// True whenever the job did not complete in this stub, while Android reports failed only
        /// for a job in its failed state.
        /// </summary>
        public bool IsFailed => !IsCompleted;
        public bool IsCancelled => false;
    }

    public abstract class PrintDocumentAdapter : Java.Lang.Object
    {
        public abstract void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, Android.OS.CancellationSignal cancellationSignal, LayoutResultCallback callback, Android.OS.Bundle extras);
        public abstract void OnWrite(PageRange[] pages, Android.OS.ParcelFileDescriptor destination, Android.OS.CancellationSignal cancellationSignal, WriteResultCallback callback);
        public virtual void OnFinish() { }

        public class LayoutResultCallback : Java.Lang.Object
        {
            public virtual void OnLayoutCancelled() { }
            public virtual void OnLayoutFinished(PrintDocumentInfo info, bool changed) { }
        }

        public class WriteResultCallback : Java.Lang.Object
        {
            internal bool Done;
            public virtual void OnWriteFinished(PageRange[] pages) => Done = true;
        }
    }

    /// <summary>Prints to a file: DATA/print/&lt;job&gt;.prn.</summary>
    public sealed class PrintManager : Java.Lang.Object
    {
        /// <summary>
        /// Runs the adapter's layout and write at once on the calling thread and ignores the layout
        /// callback's result, unlike Android, which hands the job to the print spooler and its
        /// dialog.
        /// </summary>
        public PrintJob Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes attributes)
        {
            var signal = new Android.OS.CancellationSignal();
            var layout = new PrintDocumentAdapter.LayoutResultCallback();
            documentAdapter.OnLayout(null, attributes, signal, layout, null);
            var safe = string.Join("_", printJobName.Split(Path.GetInvalidFileNameChars()));
            var path = Path.Combine(DeviceFolders.Sub("print"), safe.Replace(':', '_') + ".prn");
            var write = new PrintDocumentAdapter.WriteResultCallback();
            documentAdapter.OnWrite(new[] { PageRange.AllPages }, new Android.OS.ParcelFileDescriptor(path), signal, write);
            documentAdapter.OnFinish();
            Display.Transient("print job: " + printJobName + " -> " + path);
            return new PrintJob { IsCompleted = write.Done };
        }
    }
}
