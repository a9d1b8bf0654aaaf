// Stand-in for the Unity engine: Texture, Texture2D (real RGBA pixels, PNG/JPG codecs), RenderTexture, Sprite
// and the texture enums. Pixels are kept bottom row first, as Unity's row 0 is the bottom row.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10 }
    public enum TextureWrapMode { Repeat = 0 }
    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        protected int w, h;
        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
        /// <summary>
        /// Read-only and left at its default, Repeat, so GetPixel always wraps and the clamping
        /// branch in Wrap is never taken; Unity lets wrapMode be set.
        /// </summary>
        public TextureWrapMode wrapMode { get; }
    }

    public class Texture2D : Texture
    {
        byte[] px; // RGBA, bottom row first
        public TextureFormat format { get; private set; }

        Texture2D() : this(2, 2) { for (var i = 0; i < px.Length; i++) px[i] = 255; } // placeholder: blank white
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored and there is only one pixel level.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Alloc(width, height, textureFormat);
        }

        void Alloc(int width, int height, TextureFormat f)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture dimensions must not be negative");
            w = width; h = height; format = f; px = new byte[width * height * 4];
            if (!HasAlpha) for (var i = 3; i < px.Length; i += 4) px[i] = 255;
        }

        bool HasAlpha { get { return format != TextureFormat.RGB24 && format != TextureFormat.RGB565 && format != TextureFormat.R16 && format != TextureFormat.DXT1; } }

        static byte B(float v) { return (byte)Math.Round((v < 0 ? 0 : v > 1 ? 1 : v) * 255f); }

        Color Get(int i) { return new Color(px[i] / 255f, px[i + 1] / 255f, px[i + 2] / 255f, px[i + 3] / 255f); }
        void Set(int i, Color c) { px[i] = B(c.r); px[i + 1] = B(c.g); px[i + 2] = B(c.b); px[i + 3] = HasAlpha ? B(c.a) : (byte)255; }

        internal override Object CloneAsset() { var c = (Texture2D)base.CloneAsset(); c.px = (byte[])px.Clone(); return c; }

        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return new Color(0, 0, 0, 0);
            x = Wrap(x, w); y = Wrap(y, h);
            return Get((y * w + x) * 4);
        }

        int Wrap(int v, int n)
        {
            if (wrapMode == TextureWrapMode.Repeat) { v %= n; return v < 0 ? v + n : v; }
            return v < 0 ? 0 : v >= n ? n - 1 : v;
        }

        public Color[] GetPixels() { return GetPixels(0, 0, w, h); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            var r = new Color[blockWidth * blockHeight];
            for (var j = 0; j < blockHeight; j++)
                for (var i = 0; i < blockWidth; i++) r[j * blockWidth + i] = Get(((y + j) * w + x + i) * 4);
            return r;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (var j = 0; j < blockHeight; j++)
                for (var i = 0; i < blockWidth; i++) Set(((y + j) * w + x + i) * 4, colors[j * blockWidth + i]);
        }

        void CheckBlock(int x, int y, int bw, int bh)
        {
            if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + "," + y + "," + bw + "," + bh + ") for " + w + "x" + h);
        }

        /// <summary>
        /// Does nothing: GetPixel and GetPixels read the array that SetPixels writes, so changes
        /// show before Apply, whereas in Unity they only reach the GPU copy on Apply.
        /// </summary>
        public void Apply() { }

        public bool Resize(int width, int height) { Alloc(width, height, format); return true; }

        /// <summary>Copies the source rectangle of RenderTexture.active (blank: nothing is rendered) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var rt = RenderTexture.active;
            int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
            int sx = (int)source.x, sy = (int)source.y;
            int cw = Math.Min((int)source.width, sw - sx), ch = Math.Min((int)source.height, sh - sy);
            for (var j = 0; j < ch; j++)
                for (var i = 0; i < cw; i++)
                {
                    int x = destX + i, y = destY + j;
                    if (x < 0 || y < 0 || x >= w || y >= h) continue;
                    Set((y * w + x) * 4, new Color(0, 0, 0, 0));
                }
        }

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }

        /// <summary>
        /// markNonReadable is ignored and the pixels stay readable, unlike Unity; a file that fails
        /// to decode leaves the texture unchanged.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null || img.Data == null) return false;
            var jpg = data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8;
            w = img.Width; h = img.Height; format = jpg ? TextureFormat.RGB24 : TextureFormat.ARGB32;
            px = Flip(img.Data, w, h);
            return true;
        }

        static byte[] Flip(byte[] src, int w, int h)
        {
            var dst = new byte[w * h * 4];
            var row = w * 4;
            for (var y = 0; y < h; y++) Buffer.BlockCopy(src, y * row, dst, (h - 1 - y) * row, row);
            return dst;
        }

        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(Flip(px, w, h), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int quality)
        {
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(Flip(px, w, h), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, Math.Max(1, Math.Min(100, quality)));
            return ms.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int antiAliasing { get; set; } = 1;

        /// <summary>
        /// depth and format are ignored and no pixels are kept, so ReadPixels has only the size to
        /// go on.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            w = width; h = height;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        Sprite() : this(new Texture2D(2, 2)) { } // placeholder
        Sprite(Texture2D t)
        {
            texture = t;
            if (t != null) name = t.name;
        }

        /// <summary>Null (as Unity's failed create) when the texture is missing or the rect leaves it.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null || rect.x < 0 || rect.y < 0 || rect.width <= 0 || rect.height <= 0
                || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height) return null;
            // pivot, pixelsPerUnit and the rect are not kept; the sprite holds only the whole
            // texture and its name.
            return new Sprite(texture);
        }
    }
}
