// Stand-in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: colours, fonts,
// bitmaps (sizes only, no pixels) and drawables, with the members the Misarex app calls.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(byte r, byte g, byte b) : this(unchecked((int)0xFF000000) | r << 16 | g << 8 | b) { }
        public Color(byte r, byte g, byte b, byte a) : this(a << 24 | r << 16 | g << 8 | b) { }
        public Color(int r, int g, int b) : this((byte)r, (byte)g, (byte)b) { }
        public Color(int r, int g, int b, int a) : this((byte)r, (byte)g, (byte)b, (byte)a) { }
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => argb;
        public override string ToString() => "#" + argb.ToString("X8");
        public static int Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha).argb;
        public static int Rgb(int red, int green, int blue) => new Color(red, green, blue).argb;

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color LightGray => new Color(unchecked((int)0xFFCCCCCC));
        public static Color DarkGray => new Color(unchecked((int)0xFF444444));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Green => new Color(unchecked((int)0xFF00FF00));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Yellow => new Color(unchecked((int)0xFFFFFF00));
        public static Color Transparent => new Color(0);

        /// <summary>#RRGGBB, #AARRGGBB or a colour name, as android.graphics.Color.parseColor.</summary>
        public static Color ParseColor(string colorString)
        {
            // A null string becomes empty and spaces around the colour are trimmed, so null throws
            // IllegalArgumentException here, whereas Android's parseColor throws
            // NullPointerException.
            var s = colorString?.Trim() ?? "";
            if (s.StartsWith("#"))
            {
                var hex = s.Substring(1);
                // Three- and four-digit forms are widened by doubling each digit, so "#F80" gives
                // #FFFF8800. Android's parseColor rejects those lengths with "Unknown color".
                if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
                if ((hex.Length == 6 || hex.Length == 8) && uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out var v))
                    return new Color(unchecked((int)(hex.Length == 6 ? v | 0xFF000000 : v)));
            }
            // Only these names are known here. Android also accepts names such as cyan, magenta,
            // navy and teal, which throw in this stub.
            switch (s.ToLowerInvariant())
            {
                case "black": return Black; case "white": return White; case "red": return Red; case "green": return Green;
                case "blue": return Blue; case "yellow": return Yellow; case "gray": case "grey": return Gray;
                case "lightgray": case "lightgrey": return LightGray; case "darkgray": case "darkgrey": return DarkGray;
                case "transparent": return Transparent;
            }
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface : Java.Lang.Object
    {
        internal string Source;
        Typeface(string source, TypefaceStyle style) { Source = source; Style = style; }
        public TypefaceStyle Style { get; }
        public static readonly Typeface Default = new Typeface("default", TypefaceStyle.Normal);
        public static readonly Typeface DefaultBold = new Typeface("default", TypefaceStyle.Bold);
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Source ?? "default", style);
        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName, style);

        /// <summary>Fails as Android does when the font file is not in Assets/.</summary>
        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            try { mgr.Open(path).Dispose(); }
            catch (Java.IO.FileNotFoundException) { throw new Java.Lang.RuntimeException("Font asset not found " + path); }
            return new Typeface("asset:" + path, TypefaceStyle.Normal);
        }
    }

    /// <summary>A scale, then a translation (what ScaleImageView draws with).</summary>
    public class Matrix : Java.Lang.Object
    {
        public float ScaleX { get; private set; } = 1f;
        public float TransX { get; private set; }
        public float ScaleY { get; private set; } = 1f;
        public float TransY { get; private set; }
        public void SetScale(float sx, float sy) { ScaleX = sx; ScaleY = sy; TransX = TransY = 0; }
        public bool PostTranslate(float dx, float dy) { TransX += dx; TransY += dy; return true; }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        Bitmap(int width, int height, Config config) { Width = width; Height = height; config_ = config; }
        readonly Config config_;
        public int Width { get; }
        public int Height { get; }
        public bool IsRecycled { get; private set; }
        public Config GetConfig() => config_;
        public void Recycle() => IsRecycled = true;

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, config);
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || x + width > source.Width || y + height > source.Height) throw new Java.Lang.IllegalArgumentException("x + width must be <= bitmap.width()");
            return x == 0 && y == 0 && width == source.Width && height == source.Height ? source : new Bitmap(width, height, source.config_);
        }
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight, src.config_);
        byte[] data;    // the image it was decoded from, while unchanged
        internal static Bitmap FromBytes(byte[] data)
        {
            var (w, h) = ImageSize(data);
            // Only PNG, GIF and JPEG headers yield a size, so other images such as WebP or BMP
            // decode to null here, while Android's BitmapFactory decodes them.
            return w > 0 ? new Bitmap(w, h, Config.Argb8888) { data = data } : null;
        }

        /// <summary>Writes the image it was decoded from (no re-encoding here).</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // Only bitmaps from FromBytes keep their source bytes. A bitmap from CreateBitmap with
            // a size or new bounds, from CreateScaledBitmap or from DecodeFile gives false and
            // writes nothing. Format and quality are ignored. Android encodes any bitmap in the
            // requested format.
            if (data == null) return false;
            stream.Write(data, 0, data.Length);
            return true;
        }

        /// <summary>Width and height from a PNG, GIF or JPEG header; (0, 0) if not an image.</summary>
        internal static (int, int) ImageSize(byte[] d)
        {
            if (d == null || d.Length < 10) return (0, 0);
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G' && d.Length >= 24)
                return (d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]);
            if (d[0] == 'G' && d[1] == 'I' && d[2] == 'F') return (d[6] | d[7] << 8, d[8] | d[9] << 8);
            if (d[0] == 0xFF && d[1] == 0xD8)
                for (int i = 2; i + 9 < d.Length;)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    int marker = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return (d[i + 7] << 8 | d[i + 8], d[i + 5] << 8 | d[i + 6]);
                    i += 2 + (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7) ? 0 : len);
                }
            return (0, 0);
        }

        public sealed class Config : Java.Lang.Object
        {
            Config() { }
            public static readonly Config Argb8888 = new Config(), Rgb565 = new Config(), Alpha8 = new Config();
        }
        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat() { }
            public static readonly CompressFormat Jpeg = new CompressFormat(), Png = new CompressFormat(), Webp = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; } = 1;
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Bitmap.FromBytes(data.Skip(offset).Take(length).ToArray());
        public static Bitmap DecodeStream(Stream stream) { var ms = new MemoryStream(); stream.CopyTo(ms); return Bitmap.FromBytes(ms.ToArray()); }
        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName)) return null;
            var bytes = File.ReadAllBytes(pathName);
            var (w, h) = Bitmap.ImageSize(bytes);
            if (opts != null) { opts.OutWidth = w; opts.OutHeight = h; if (opts.InJustDecodeBounds) return null; }
            // The sample size divides the dimensions exactly as given, so 3 turns a width of 640
            // into 213. Android's decoder rounds the sample size down to a power of two and would
            // give 320.
            int s = Math.Max(1, opts?.InSampleSize ?? 1);
            return w > 0 ? Bitmap.CreateBitmap(Math.Max(1, w / s), Math.Max(1, h / s), Bitmap.Config.Argb8888) : null;
        }
    }

    public class Shader : Java.Lang.Object
    {
        public sealed class TileMode : Java.Lang.Object
        {
            TileMode() { }
            public static readonly TileMode Clamp = new TileMode(), Mirror = new TileMode(), Repeat = new TileMode();
        }
        public void SetLocalMatrix(Matrix localM) { }
    }
    public class BitmapShader : Shader
    {
        public BitmapShader(Bitmap bitmap, TileMode tileX, TileMode tileY) { }
    }

    public class Paint : Java.Lang.Object
    {
        public Paint() { }
        public bool AntiAlias { get; set; }
        public Color Color { get; set; }
        public Shader Shader { get; private set; }
        public Shader SetShader(Shader shader) { Shader = shader; return shader; }
    }

    public class Canvas : Java.Lang.Object
    {
        /// <summary>
        /// Drawing does nothing here, and the bitmap's size and bytes stay as they were, whereas
        /// Android paints into the bitmap.
        /// </summary>
        public Canvas(Bitmap bitmap) { }
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
        public void DrawColor(Color color) { }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        internal string Name;
        protected Drawable() { }
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;

        /// <summary>From Resource.Drawable/Mipmap: an &lt;animation-list&gt; XML gives an
        /// AnimationDrawable, anything else a bitmap drawable sized from the image file.</summary>
        internal static Drawable FromResource(int id)
        {
            string kind = "drawable", name = Host.ResName("Drawable", id);
            if (name == null && (name = Host.ResName("Mipmap", id)) != null) kind = "mipmap";
            if (name == null) { Host.Debug("stand-in: no drawable resource #0x" + id.ToString("x")); return new BitmapDrawable(null) { Name = "#" + id.ToString("x") }; }
            return FromFile(Host.ResFile(kind, name), "@" + kind + "/" + name);
        }

        internal static Drawable FromReference(string reference)
        {
            int slash = reference.IndexOf('/');
            if (slash < 0) return null;
            var kind = reference.Substring(1, slash - 1);
            var name = reference.Substring(slash + 1);
            if (kind == "color")
            {
                int cid = Host.ResId("Color", name);
                return new ColorDrawable(cid != 0 ? Android.Content.Res.Resources.Instance.GetColor(cid) : Color.Transparent) { Name = reference };
            }
            if (kind != "drawable" && kind != "mipmap") return new BitmapDrawable(null) { Name = reference };
            return FromFile(Host.ResFile(kind, name), reference);
        }

        static Drawable FromFile(string path, string name)
        {
            if (path != null && path.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
                try { if (XDocument.Load(path).Root.Name.LocalName == "animation-list") return new AnimationDrawable { Name = name }; }
                catch (System.Xml.XmlException) { }
                return new BitmapDrawable(null) { Name = name };
            }
            var bitmap = path != null ? Bitmap.FromBytes(File.ReadAllBytes(path)) : null;
            return new BitmapDrawable(bitmap) { Name = name };
        }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) : this(bitmap) { }
        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class AnimationDrawable : Drawable
    {
        public bool IsRunning { get; private set; }
        /// <summary>
        /// Start only sets the flag and no frames are shown or advanced, unlike Android, which
        /// cycles through the frames.
        /// </summary>
        public void Start() => IsRunning = true;
        public void Stop() => IsRunning = false;
    }
}
