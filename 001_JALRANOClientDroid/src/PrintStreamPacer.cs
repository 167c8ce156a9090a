/*
 * Paces output to a thermal printer stream. Data goes out in 1024-byte pieces, each flushed, with
 * 30 ms pauses between them, and the async and sync writers share that timing. After sending, the
 * caller waits for a drain time derived from the byte total that CountingStream collects, then
 * closes the socket.
 */
using Android.Bluetooth;
using JALRANO.Core;
using System;
using System.IO;
using System.Threading.Tasks;
using static Android.Graphics.Paint;

namespace JALRANO.Client.Droid
{
    /// <summary>
    /// 热敏打印出口的吞吐控制工具。
    ///
    ///   (a) 所有写入走 PrintStreamPacer.WriteChunked / WriteChunkedAsync，
    ///       按块写入，每次写入之后 Flush，块之间暂停；
    ///   (b) 打印下发完成后由调用方用 CalcDrainWaitMs 算出的等待时长
    ///       再关闭 socket；
    ///   (c) 字节数由 CountingStream 统计。
    /// </summary>
    public static class PrintStreamPacer
    {
        /// <summary>每次写入的块大小（字节）。</summary>
        public const int ChunkSize = 1024;
        /// <summary>两个 chunk 之间的挂起毫秒数。</summary>
        public const int ChunkDelayMs = 30;
        /// <summary>同一次打印内不同标签段之间的静默时间（毫秒）</summary>
        public const int LabelGapMs = 500;

        /// <summary>异步版本，给 PrintHelper 这样的异步调用者用。</summary>
        public static async Task WriteChunkedAsync(Stream stream, byte[] data)
        {
            // A null stream and null or empty data are all no-ops, so callers need no guard.
            if (stream == null || data == null || data.Length == 0) return;
            for (int i = 0; i < data.Length; i += ChunkSize)
            {
                // The last chunk is the remainder. For 2500 bytes, the chunks are 1024, 1024 and
                // 452, with two 30 ms pauses and none after the last chunk.
                int len = Math.Min(ChunkSize, data.Length - i);
                await stream.WriteAsync(data, i, len).ConfigureAwait(false);
                await stream.FlushAsync().ConfigureAwait(false);
                // No delay follows the final chunk, so data that fits in one chunk is written with
                // no pause at all.
                if (i + len < data.Length)
                {
                    await Task.Delay(ChunkDelayMs).ConfigureAwait(false);
                }
            }
        }

        /// <summary>同步版本，给同步调用者用。</summary>
        public static void WriteChunked(Stream stream, byte[] data)
        {
            if (stream == null || data == null || data.Length == 0) return;
            for (int i = 0; i < data.Length; i += ChunkSize)
            {
                int len = Math.Min(ChunkSize, data.Length - i);
                stream.Write(data, i, len);
                stream.Flush();
                if (i + len < data.Length)
                {
                    // This sleep blocks the calling thread for each gap between chunks.
                    Java.Lang.Thread.Sleep(ChunkDelayMs);
                }
            }
        }

        /// <summary>
        /// 根据累积写出字节长度估算关闭 socket 前需要等待的毫秒数：
        ///   800ms + 每 50 字节 1ms。
        /// 下限 800ms，上限 30s。
        /// </summary>
        public static int CalcDrainWaitMs(long totalBytes)
        {
            // Example: 10000 bytes gives 800 + 200 = 1000 ms, and 1,460,000 bytes or more reaches
            // the 30000 ms cap. A total of zero or less returns the 800 ms floor directly.
            if (totalBytes <= 0) return 800;
            long byBytes = 800 + totalBytes / 50;
            if (byBytes > 30000) byBytes = 30000;
            if (byBytes < 800) byBytes = 800;
            return (int)byBytes;
        }
    }

    /// <summary>
    /// 把任意 Stream 包一层，计每次 Write / WriteAsync 的字节数，供调用方算 drain 时长。
    /// 这里实现的所有方法都委托给 inner，不改写任何语义。
    /// </summary>
    public sealed class CountingStream : Stream
    {
        private readonly Stream _inner;
        public CountingStream(Stream inner)
        {
            _inner = inner ?? throw new ArgumentNullException(nameof(inner));
        }

        /// <summary>
        /// Adds the requested count only after the inner write returns, so a write that throws adds
        /// nothing.
        /// </summary>
        public long BytesWritten { get; private set; }

        /// <summary>
        /// The wrapper is write-only: Read, Seek, SetLength, Length and Position all throw
        /// NotSupportedException.
        /// </summary>
        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => _inner.CanWrite;
        public override long Length => throw new NotSupportedException();
        public override long Position
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public override void Flush() => _inner.Flush();
        public override System.Threading.Tasks.Task FlushAsync(System.Threading.CancellationToken cancellationToken)
            => _inner.FlushAsync(cancellationToken);

        public override int Read(byte[] buffer, int offset, int count)
            => throw new NotSupportedException();
        public override long Seek(long offset, System.IO.SeekOrigin origin)
            => throw new NotSupportedException();
        public override void SetLength(long value)
            => throw new NotSupportedException();

        /// <summary>
        /// Sync and async writes add to the same total, so mixed use of both is counted correctly.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            _inner.Write(buffer, offset, count);
            BytesWritten += count;
        }

        public override async System.Threading.Tasks.Task WriteAsync(byte[] buffer, int offset, int count, System.Threading.CancellationToken cancellationToken)
        {
            await _inner.WriteAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
            BytesWritten += count;
        }

        protected override void Dispose(bool disposing)
        {
            // 注意：故意不 dispose _inner。原 stream 的生命周期由外层 stream.Close() 管。
            base.Dispose(disposing);
        }
    }
}
