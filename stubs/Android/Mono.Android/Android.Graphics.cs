// Stands in for Mono.Android's Android.Graphics and Android.Text: a bitmap is an array of ARGB pixels;
// StaticLayout measures text plainly (CJK full width, others 0.6 em) and draws each non-blank character
// as a filled block, so a printed TBITMAP has the text's shape but not its glyphs.
using System;
using System.IO;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b) { argb = unchecked((int)0xFF000000) | (r << 16) | (g << 8) | b; }
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        internal int ToArgb() => argb;
        public static Color Black => new Color(0, 0, 0);
    }

    public class ColorFilter : Java.Lang.Object { }
    /// <summary>
    /// Empty in this stub, so saturation never changes, unlike Android, where it builds a
    /// saturation matrix.
    /// </summary>
    public sealed class ColorMatrix : Java.Lang.Object { public void SetSaturation(float sat) { } }
    public sealed class ColorMatrixColorFilter : ColorFilter { public ColorMatrixColorFilter(ColorMatrix matrix) { } }

    public sealed class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface();
    }

    public class Paint : Java.Lang.Object
    {
        public Paint() { }
        public Paint(Paint p) { Color = p.Color; AntiAlias = p.AntiAlias; FakeBoldText = p.FakeBoldText; TextSize = p.TextSize; }
        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
        public bool FakeBoldText { get; set; }
        public float TextSize { get; set; } = 12;
        public ColorFilter SetColorFilter(ColorFilter filter) => filter;
        public Typeface SetTypeface(Typeface typeface) => typeface;
        /// <summary>
        /// The style is ignored in this stub, unlike Android, where Paint keeps it for later
        /// drawing.
        /// </summary>
        public void SetStyle(Style style) { }

        public sealed class Style : Java.Lang.Object
        {
            public static Style Fill { get; } = new Style();
        }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal readonly int[] Pixels;
        Bitmap(int w, int h) { Width = w; Height = h; Pixels = new int[Math.Max(0, w * h)]; }
        public int Width { get; }
        public int Height { get; }
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);
        /// <summary>
        /// Config and isMutable are ignored in this stub, and the pixels are copied unchanged,
        /// unlike Android, which converts to the requested config.
        /// </summary>
        public Bitmap Copy(Config config, bool isMutable) { var b = new Bitmap(Width, Height); Array.Copy(Pixels, b.Pixels, Pixels.Length); return b; }
        public int GetPixel(int x, int y) => Pixels[y * Width + x];
        public void SetPixel(int x, int y, Color color) => Pixels[y * Width + x] = color.ToArgb();
        /// <summary>
        /// Always returns false and writes nothing to the stream in this stub, unlike Android,
        /// which encodes the pixels into it.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream) { return false; }

        public sealed class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new Config();
            public static Config Rgb565 { get; } = new Config();
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static CompressFormat Png { get; } = new CompressFormat();
        }
    }

    public sealed class Canvas : Java.Lang.Object
    {
        internal readonly Bitmap Bitmap;
        internal float Dx, Dy;
        public Canvas(Bitmap bitmap) { Bitmap = bitmap; }
        public void DrawColor(Color color) { var c = color.ToArgb(); for (int i = 0; i < Bitmap.Pixels.Length; i++) Bitmap.Pixels[i] = c; }
        public void Translate(float dx, float dy) { Dx += dx; Dy += dy; }
        /// <summary>
        /// Empty in this stub, so nothing is drawn, unlike Android, which copies the bitmap onto
        /// the canvas.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
        internal void FillRect(int x0, int y0, int x1, int y1, Color color)
        {
            var c = color.ToArgb();
            for (int y = Math.Max(0, y0 + (int)Dy); y < Math.Min(Bitmap.Height, y1 + (int)Dy); y++)
                for (int x = Math.Max(0, x0 + (int)Dx); x < Math.Min(Bitmap.Width, x1 + (int)Dx); x++)
                    Bitmap.Pixels[y * Bitmap.Width + x] = c;
        }
    }
}

namespace Android.Text
{
    using Android.Graphics;

    public class TextPaint : Paint
    {
        public TextPaint(Paint p) : base(p) { }
    }

    public abstract class Layout : Java.Lang.Object
    {
        public sealed class Alignment : Java.Lang.Object
        {
            public static Alignment AlignNormal { get; } = new Alignment();
        }

        internal static float CharWidth(char c, float size) => c > 0x2E7F ? size : size * 0.6f;

        public static float GetDesiredWidth(string source, TextPaint paint)
        {
            float w = 0;
            foreach (var c in source) w += CharWidth(c, paint.TextSize);
            return w;
        }

        public abstract int Height { get; }
        public abstract void Draw(Canvas canvas);
    }

    public sealed class StaticLayout : Layout
    {
        readonly string text; readonly TextPaint paint; readonly int width;
        public StaticLayout(string source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
        { text = source; this.paint = paint; this.width = Math.Max(1, width); }

        int LineHeight => (int)Math.Ceiling(paint.TextSize * 1.2f);
        public override int Height => LineHeight * Math.Max(1, (int)Math.Ceiling(GetDesiredWidth(text, paint) / width));

        public override void Draw(Canvas canvas)
        {
            float x = 0; int line = 0;
            foreach (var c in text)
            {
                var cw = CharWidth(c, paint.TextSize);
                if (x + cw > width && x > 0) { x = 0; line++; }
                if (!char.IsWhiteSpace(c))
                {
                    int top = line * LineHeight + (int)(paint.TextSize * 0.2f);
                    canvas.FillRect((int)(x + cw * 0.1f), top, (int)(x + cw * 0.9f), top + (int)(paint.TextSize * 0.8f), paint.Color);
                }
                x += cw;
            }
        }
    }
}
