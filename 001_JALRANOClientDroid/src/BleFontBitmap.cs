/*
 * Turns printer command text into a byte stream. Plain lines are encoded and written unchanged. A
 * line with a TBITMAP marker instead has its quoted text drawn with Android's text layout, reduced
 * to black and white, and packed into 1-bit rows. These rows are sent as BITMAP commands, each
 * covering at most 8 characters and placed one after another along x. GetBytes picks the text
 * encoding by name. windowsfont does the drawing and packing and calls gray2Binary to set each
 * pixel to pure black or white.
 */
using System;
using System.IO;
using Android.Graphics;

namespace JALRANO.Client.Droid
{
    public static class BleFontBitmap
    {
        /// <summary>
        /// 解析TBitmap
        /// </summary>
        /// <param name="text">打印文本</param>
        /// <param name="st">编码</param>
        /// <param name="stream">输出通道</param>
        public static void GetTextByte(string text, string st, Stream stream)
        {

            // Each non-blank line is encoded and flushed separately, and every write ends in CRLF.
            // Blank and whitespace-only lines are dropped.
            var rs = text.Split('\n');
            foreach (var rstr in rs)
            {
                if (!string.IsNullOrWhiteSpace(rstr))
                {
                    if (rstr.Contains("TBITMAP "))
                    {
                        // The marker becomes '$' and the line is split on it. Only a line with
                        // exactly one marker and no other '$' gives two parts. Any other line
                        // produces nothing at all.
                        var tbit = rstr.Replace("TBITMAP ", "$").Split('$');
                        if (tbit.Length == 2)
                        {
                            if (!string.IsNullOrWhiteSpace(tbit[0]))
                            {
                                // Text before the marker is written as-is, with no CRLF after it.
                                stream.Write(GetBytes(tbit[0], st));
                                stream.Flush();
                            }

                            // Field use as read by the code: [0] start x, [1] second BITMAP field,
                            // [2] font size (default 30), [3] fifth BITMAP field, [4] the quoted
                            // text, [5] optional wrap width (default 500).
                            var bit = SplitFields(tbit[1]);
                            if (bit.Length >= 5)
                            {
                                //fonttype,fontsize,xpos,font,bold
                                //文字
                                var bstr = bit[4].Replace("\"", "");
                                if (bstr.Length > 0)
                                {
                                    int allwidth = 500;
                                    if (bit.Length > 5)
                                    {
                                        allwidth = JALRANO.Core.Common.ConvertTo<int>(bit[5], 500);
                                    }
                                    var dstr = bstr;
                                    int xpos = JALRANO.Core.Common.ConvertTo<int>(bit[0], 0);
                                    // A chunk is drawn at each index that is a multiple of 8. For
                                    // 19 characters: i=0 draws characters 0–7, i=8 draws 8–15, and
                                    // i=16 takes the else branch with the last 3.
                                    for (int i = 0; i < bstr.Length; i++)
                                    {
                                        if (i == bstr.Length || i % 8 == 0)
                                        {
                                            if (dstr.Length >= 8)
                                            {
                                                var cstr = dstr.Substring(0, 8);
                                                var tbmp = BleFontBitmap.windowsfont(Android.Graphics.Typeface.Default, JALRANO.Core.Common.ConvertTo<int>(bit[2], 30), cstr, allwidth);
                                                var tbmpstr = String.Format("BITMAP {0},{1},{2},{3},{4},", xpos, bit[1], tbmp.Width, tbmp.Height, bit[3]);
                                                // The next chunk starts one pixel past this chunk's
                                                // drawn width. Padded width 48 (6 bytes) with
                                                // WidthAdj 3 moves x by 48-3+1=46.
                                                xpos = xpos + ((tbmp.Width) * 8) - tbmp.WidthAdj + 1;
                                                stream.Write(GetBytes(tbmpstr, st));
                                                // Raw bitmap bytes go between the command header and
                                                // the closing CRLF.
                                                PrintStreamPacer.WriteChunked(stream, tbmp.Datas);
                                                stream.Write(GetBytes("\r\n", st));
                                                stream.Flush();
                                                dstr = dstr.Substring(8);
                                            }
                                            else
                                            {
                                                // This is the final short chunk. dstr is not
                                                // shortened here, because no later index is a
                                                // multiple of 8.
                                                var cstr = dstr.Substring(0, dstr.Length);
                                                var tbmp = BleFontBitmap.windowsfont(Android.Graphics.Typeface.Default, JALRANO.Core.Common.ConvertTo<int>(bit[2], 30), cstr, allwidth);
                                                var tbmpstr = String.Format("BITMAP {0},{1},{2},{3},{4},", xpos, bit[1], tbmp.Width, tbmp.Height, bit[3]);
                                                xpos = xpos + ((tbmp.Width) * 8) - tbmp.WidthAdj + 1;
                                                stream.Write(GetBytes(tbmpstr, st));
                                                PrintStreamPacer.WriteChunked(stream, tbmp.Datas);
                                                stream.Write(GetBytes("\r\n", st));
                                                stream.Flush();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        stream.Write(GetBytes(rstr, st));
                        stream.Write(GetBytes("\r\n", st));
                        stream.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// The listed names map to the built-in .NET encodings. Any other name goes to
        /// Encoding.GetEncoding, which throws when the name is unknown.
        /// </summary>
        public static byte[] GetBytes(string text, string code)
        {
            var buffer = new byte[] { };
            switch (code)
            {

                case "UTF8":
                    buffer = System.Text.Encoding.UTF8.GetBytes(text);
                    break;
                case "UTF32":
                    buffer = System.Text.Encoding.UTF32.GetBytes(text);
                    break;
                case "Unicode":
                    buffer = System.Text.Encoding.Unicode.GetBytes(text);
                    break;
                case "ASCII":
                    buffer = System.Text.Encoding.ASCII.GetBytes(text);
                    break;
                case "BigEndianUnicode":
                    buffer = System.Text.Encoding.BigEndianUnicode.GetBytes(text);
                    break;
                case "UTF7":
                    buffer = System.Text.Encoding.UTF7.GetBytes(text);
                    break;
                default:
                    buffer = System.Text.Encoding.GetEncoding(code).GetBytes(text);
                    break;
            }
            return buffer;
        }
        /// <summary>
        /// 字体转换成位图 
        /// </summary>
        /// <param name="typeface">宋体,楷体</param>
        /// <param name="fontsize">字体大小</param>
        /// <param name="text">要转换的文字 </param>
        /// <returns>位图</returns>

        public static JALRANO.Core.BtiImage windowsfont(Android.Graphics.Typeface typeface, int fontsize, string text, int allwidth)
        {
            Android.Graphics.Bitmap image = null;
            var obj = new JALRANO.Core.BtiImage();
            Paint font = new Paint();

            font.SetStyle(Paint.Style.Fill);
            font.Color = Android.Graphics.Color.Black;//文字黑色
            font.AntiAlias = true;//去除锯齿
            font.FakeBoldText = true;//True for fake bold text, false for normal style.

            font.SetTypeface(typeface);
            font.TextSize = (float)(fontsize);
            Android.Text.TextPaint tp = new Android.Text.TextPaint(font);
            Android.Text.StaticLayout layout = new Android.Text.StaticLayout(text, tp, allwidth,
                Android.Text.Layout.Alignment.AlignNormal, 1.0f, 0.0f, false);
            int h = layout.Height;
            int w = (int)Android.Text.Layout.GetDesiredWidth(text, tp);
            if (w > allwidth)
            {
                w = allwidth;
            }
            if (w % 8 > 0)
            {
                //调整整除
                obj.WidthAdj = 8 - (w % 8);
                w = w + obj.WidthAdj;
            }
            else
            {
                obj.WidthAdj = 0;
            }
            try
            {
                image = Android.Graphics.Bitmap.CreateBitmap(w, h, Android.Graphics.Bitmap.Config.Rgb565);
                Android.Graphics.Canvas canvas = new Android.Graphics.Canvas(image);
                // The white fill makes every pixel not covered by text come out as a clear bit
                // after packing.
                canvas.DrawColor(new Android.Graphics.Color(255, 255, 255));
                canvas.Translate(0, 0);
                layout.Draw(canvas);
            }
            catch
            {

            }
            //转换成黑白图片
            Android.Graphics.Bitmap bitmap = BleFontBitmap.gray2Binary(image);
            //转成数组图片
            obj.Width = bitmap.Width / 8;
            obj.Height = bitmap.Height;
            // One bit per pixel, most significant bit leftmost: 6 bytes per row for width 48.
            var imagByte = new byte[bitmap.Width / 8 * bitmap.Height];
            int imgWidthByte;
            int width, height;
            int i;

            imgWidthByte = bitmap.Width / 8;
            width = bitmap.Width;
            height = bitmap.Height;

            // 将图片的所有的点置为全1
            for (i = 0; i < height * imgWidthByte; i++)
            {
                imagByte[i] = (byte)0xff;
            }

            // 变量图片的所有像素点（由此可知，当打印图片大小过大时，速度耗时）
            for (i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    int grey = bitmap.GetPixel(j, i);
                    Android.Graphics.Color c = new Android.Graphics.Color(grey);
                    var r = c.R;
                    var g = c.G;
                    var b = c.B;
                    int gray = ((r + g + b) / 3);
                    // After gray2Binary every channel is 0 or 255, so an average of exactly 0
                    // means a black pixel.
                    if (0 == gray)
                    {
                        // 计算每点像素的位置
                        var replaceStr = 128 >> (j % 8);
                        imagByte[i * (width / 8) + (j / 8)] ^= (byte)replaceStr;
                    }
                }
            }
            var data = imagByte;

            obj.Datas = data;
            return obj;
        }

        //这里将彩色图片转换成灰度图片
        public static Android.Graphics.Bitmap bitmap2Gray(Android.Graphics.Bitmap bmSrc)
        {
            int width = bmSrc.Width;
            int height = bmSrc.Height;
            Bitmap bmpGray = Bitmap.CreateBitmap(width, height, Android.Graphics.Bitmap.Config.Rgb565);
            Android.Graphics.Canvas c = new Android.Graphics.Canvas(bmpGray);
            Android.Graphics.Paint paint = new Android.Graphics.Paint();
            Android.Graphics.ColorMatrix cm = new Android.Graphics.ColorMatrix();
            cm.SetSaturation(0);
            Android.Graphics.ColorMatrixColorFilter f = new Android.Graphics.ColorMatrixColorFilter(cm);
            paint.SetColorFilter(f);
            c.DrawBitmap(bmSrc, 0, 0, paint);
            return bmpGray;
        }

        /// <summary>
        /// Works on a mutable ARGB8888 copy, so the source bitmap is left unchanged.
        /// </summary>
        public static Android.Graphics.Bitmap gray2Binary(Android.Graphics.Bitmap graymap)
        {
            //获取图片的高度与宽度
            int width = graymap.Width;
            int height = graymap.Height;
            //创建二值化图像 
            Bitmap binarymap;
            Bitmap.Config config = Bitmap.Config.Argb8888;
            binarymap = graymap.Copy(config, true);
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    int col = binarymap.GetPixel(i, j);
                    // Alpha is kept in place and put back unchanged into the new color.
                    int alpha = col & unchecked((int)0xFF000000);
                    int red = (col & 0x00FF0000) >> 16;
                    int green = (col & 0x0000FF00) >> 8;
                    int blue = (col & 0x000000FF);
                    // Weighted luminance: r=200, g=100, b=50 gives 60+59+5.5, cut to 124. That is
                    // at most 127, so the pixel becomes black.
                    int gray = (int)((float)red * 0.3 + (float)green * 0.59 + (float)blue * 0.11);

                    //将图片的灰度值进行二值化
                    if (gray <= 127)
                    {
                        gray = 0;
                    }
                    else
                    {
                        gray = 255;
                    }
                    // 新的ARGB
                    int newColor = alpha | (gray << 16) | (gray << 8) | gray;
                    binarymap.SetPixel(i, j, new Android.Graphics.Color(newColor));
                }
            }

            return binarymap;
        }

        /// <summary>
        /// Splits on commas outside double quotes. The quotes stay inside the field, so
        /// `10,20,30,0,"a,b"` gives five fields, the last being `"a,b"`. The final field is always
        /// added, so an empty string gives one empty field.
        /// </summary>
        private static string[] SplitFields(string s)
        {
            var parts = new System.Collections.Generic.List<string>();
            var sb = new System.Text.StringBuilder();
            bool inQuote = false;
            foreach (var ch in s)
            {
                if (ch == '"')
                {
                    inQuote = !inQuote;
                }
                if (ch == ',' && !inQuote)
                {
                    parts.Add(sb.ToString());
                    sb.Clear();
                }
                else
                {
                    sb.Append(ch);
                }
            }
            parts.Add(sb.ToString());
            return parts.ToArray();
        }

        /// <summary>
        /// Writes the bitmap as a PNG at quality 100 under the app's external DCIM path, named by
        /// the current tick count. Any exception is swallowed.
        /// </summary>
        private static void SaveImage(Bitmap bitmap)
        {
            try
            {
                var file = new FileInfo(Xamarin.Essentials.Platform.AppContext.GetExternalFilesDir(Android.OS.Environment.DirectoryDcim).AbsolutePath);
                //判断文件夹是否存在 
                if (!file.Directory.Exists)
                {
                    //不存在创建 
                    file.Directory.Create();
                }

                FileStream stream = System.IO.File.Create(System.IO.Path.Combine(file.FullName, DateTime.Now.Ticks + ".png"));
                bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);
                stream.Flush();
                stream.Close();
            }
            catch
            {
            }
        }
    }

}
