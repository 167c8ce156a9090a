// Stands in for Mono.Android's Java.Lang, Java.IO, Java.Net and Java.Util: Java.Net does real TCP/HTTP.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace Java.Lang
{
    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        static long next;
        IntPtr handle = new IntPtr(Interlocked.Increment(ref next));
        /// <summary>Non-zero while the object lives (0 after Dispose), as with a Java peer.</summary>
        public IntPtr Handle => handle;
        public void Dispose() { Dispose(true); handle = IntPtr.Zero; GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }

    public class Throwable : System.Exception, Android.Runtime.IJavaObject
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        /// <summary>
        /// Always zero in this stub, unlike a Java peer, which has a non-zero handle.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
        public void PrintStackTrace() => Console.Error.WriteLine(ToString());
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public sealed class StringBuilder : Object
    {
        readonly System.Text.StringBuilder sb = new System.Text.StringBuilder();
        public StringBuilder Append(string str) { sb.Append(str); return this; }
        public override string ToString() => sb.ToString();
    }

    public sealed class Thread : Object
    {
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }

    public sealed class File : Java.Lang.Object
    {
        /// <summary>
        /// GetFullPath also resolves "." and ".." segments, unlike Java, whose absolute path keeps
        /// them.
        /// </summary>
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
        public string AbsolutePath { get; }
    }

    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path) { Path = path; }
        internal string Path { get; }
    }

    public abstract class InputStream : Java.Lang.Object
    {
        /// <summary>Java semantics: -1 at the end.</summary>
        public abstract int Read(byte[] b);
        public virtual void Close() { }
    }

    public abstract class OutputStream : Java.Lang.Object
    {
        public abstract void Write(byte[] b, int off, int len);
        public virtual void Close() { }
    }

    public sealed class FileInputStream : InputStream
    {
        readonly Stream s;
        public FileInputStream(string name)
        {
            if (!System.IO.File.Exists(name)) throw new FileNotFoundException(name + " (No such file or directory)");
            s = System.IO.File.OpenRead(name);
        }
        /// <summary>
        /// An empty array gives -1 here, unlike Java, which returns 0 when asked to read zero
        /// bytes.
        /// </summary>
        public override int Read(byte[] b) { var n = s.Read(b, 0, b.Length); return n == 0 ? -1 : n; }
        public override void Close() => s.Dispose();
    }

    public sealed class FileOutputStream : OutputStream
    {
        readonly Stream s;
        /// <summary>
        /// Creates or truncates the file named by the descriptor's path, unlike Java, which writes
        /// to an already open descriptor.
        /// </summary>
        public FileOutputStream(FileDescriptor fdObj) { s = System.IO.File.Create(fdObj.Path); }
        public override void Write(byte[] b, int off, int len) => s.Write(b, off, len);
        public override void Close() => s.Dispose();
    }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid g;
        UUID(Guid g) { this.g = g; }
        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public override string ToString() => g.ToString();
    }
}

namespace Java.Net
{
    public abstract class SocketAddress : Java.Lang.Object { }

    public sealed class InetSocketAddress : SocketAddress
    {
        public InetSocketAddress(string hostname, int port) { Host = hostname; Port = port; }
        internal string Host { get; }
        internal int Port { get; }
    }

    /// <summary>A real TCP client socket.</summary>
    public sealed class Socket : Java.Lang.Object
    {
        System.Net.Sockets.TcpClient client;
        public void Connect(SocketAddress endpoint, int timeout)
        {
            var ep = (InetSocketAddress)endpoint;
            client = new System.Net.Sockets.TcpClient();
            if (!client.ConnectAsync(ep.Host, ep.Port).Wait(timeout <= 0 ? Timeout.Infinite : timeout))
            {
                client.Dispose(); client = null;
                throw new Java.Net.SocketTimeoutException("connect timed out");
            }
        }
        public bool IsConnected => client?.Connected == true;
        public Stream OutputStream => client?.GetStream();
        public void Close() { client?.Dispose(); client = null; }
    }

    public class SocketTimeoutException : Java.IO.IOException
    {
        public SocketTimeoutException(string message) : base(message) { }
    }

    public sealed class URL : Java.Lang.Object
    {
        internal readonly string Spec;
        public URL(string spec) { Spec = spec; }
        public URLConnection OpenConnection() => new HttpURLConnection(this);
    }

    public abstract class URLConnection : Java.Lang.Object
    {
        public abstract void Connect();
        public abstract Stream InputStream { get; }
    }

    /// <summary>A real HTTP GET.</summary>
    public class HttpURLConnection : URLConnection
    {
        /// <summary>
        /// Every request times out after 15 seconds in this stub, unlike Java's HttpURLConnection,
        /// whose default timeouts are zero, meaning no limit.
        /// </summary>
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly URL url;
        HttpResponseMessage response;
        internal HttpURLConnection(URL url) { this.url = url; }

        public override void Connect()
        {
            if (response != null) return;
            try { response = http.GetAsync(url.Spec).GetAwaiter().GetResult(); }
            catch (System.Exception e) { throw new Java.IO.IOException(e.Message); }
        }

        public override Stream InputStream
        {
            get
            {
                Connect();
                if ((int)response.StatusCode >= 400) throw new Java.IO.FileNotFoundException(url.Spec);
                return response.Content.ReadAsStream();
            }
        }

        protected override void Dispose(bool disposing) { response?.Dispose(); }
    }
}
