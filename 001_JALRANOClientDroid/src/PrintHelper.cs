/*
 * Turns a block of print text into bytes on a printer stream. Lines with the @Report, @Sql, @DPI,
 * @Type or @Coding directives set parameters, and all other non-blank lines are content. When
 * there is no @Type, each content line is rendered through BleFontBitmap. When there is one, the
 * report's blobs are fetched from the session, and each blob gets the whole content template,
 * where "@Data" lines stand for that blob. This report path then logs a summary of what was sent.
 */
using Android.Widget;
using JALRANO.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using static Android.Graphics.Paint;

namespace JALRANO.Client.Droid
{
    /// <summary>
    /// 将字符串转换为打印字符
    /// </summary>
    public static class PrintHelper
    {
        public static async Task<bool> GetTextByte(string text, Stream stream)
        {
            var report = string.Empty;
            var sql = string.Empty;
            var dpi = 300;
            var type = string.Empty;
            var coding = "utf-8";
            var datas = new List<string>();
            text = text.Replace("\r", "");
            var vs = text.Split('\n');
            foreach (var item in vs)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    // Matching uses Contains and Replace, so a marker may sit anywhere in a line
                    // and only the marker text is removed. The first directive that matches wins:
                    // a line that holds both @Report and @Sql is read as a report.
                    if (item.Contains("@Report "))
                    {
                        report = item.Replace("@Report ", "");
                    }
                    else if (item.Contains("@Sql "))
                    {
                        sql = item.Replace("@Sql ", "");
                    }
                    else if (item.Contains("@DPI "))
                    {
                        dpi = item.Replace("@DPI ", "").ConvertTo(dpi);
                    }
                    else if (item.Contains("@Type "))
                    {
                        type = item.Replace("@Type ", "");
                    }
                    else if (item.Contains("@Coding "))
                    {
                        coding = item.Replace("@Coding ", "");
                    }
                    else
                    {
                        datas.Add(item);
                    }
                }
            }
            // An empty or whitespace @Type means plain text printing with no session request.
            if (string.IsNullOrWhiteSpace(type))
            {
                foreach (var item in datas)
                {
                    BleFontBitmap.GetTextByte(item, coding, stream);
                }
            }
            else
            {
                var sb = new Java.Lang.StringBuilder();
                var blobs = await AppData.session.GetFileByReport(report, sql, null, type, dpi, coding);
                var blobIndex = 0;
                // blobCount shows which blob is the last one, so LabelGapMs pauses fall only
                // between labels; three blobs, for example, give two pauses.
                var blobCount = blobs?.Count ?? 0;
                if (blobs != null)
                foreach (var blob in blobs)
                {
                    blobIndex++;
                    foreach (var item in datas)
                    {
                        var it = item;
                        // Only a line exactly equal to "@Data" is a placeholder. Its blob goes
                        // through the chunk pacer, while literal lines are written with CRLF and
                        // flushed at once.
                        if ("@Data".Equals(it))
                        {
                            // The log records the blob's length, not its bytes, for example
                            // "@Data:2048".
                            sb.Append(string.Format("{0}:{1}", it, blob.Length));
                            await PrintStreamPacer.WriteChunkedAsync(stream, blob).ConfigureAwait(false);
                        }
                        else
                        {
                            sb.Append(it ?? "");
                            var contentByte = BleFontBitmap.GetBytes(it, coding);
                            var enterByte = BleFontBitmap.GetBytes("\r\n", coding);
                            await stream.WriteAsync(contentByte, 0, contentByte.Length).ConfigureAwait(false);
                            await stream.WriteAsync(enterByte, 0, enterByte.Length).ConfigureAwait(false);
                            await stream.FlushAsync().ConfigureAwait(false);
                        }
                    }
                    sb.Append(" ");
                    if (blobIndex < blobCount)
                    {
                        await Task.Delay(PrintStreamPacer.LabelGapMs).ConfigureAwait(false);
                    }
                }
                // Logging happens only on the report path, after every blob has been written.
                await AppData.session.AppendLog(
                    "PrintHelper.GetTextByte",
                    LogOPTTypeEnum.Print,
                    text,
                    "",
                    sb.ToString());
            }
            // True is returned whenever no exception escapes; failures reach the caller as
            // exceptions.
            return true;
        }
    }
}
