// Stand-in for the Unity engine's assets: Texture2D (pixels in memory; PNG/JPG decoding and encoding handed on
// to StbImageSharp / StbImageWriteSharp), Sprite, Material, Shader, Font, AudioClip and AudioSource (a source
// "plays" by its clock, with no sound device), and Resources (reads src/Resources).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, BGRA32 = 14, R8 = 63 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        /// <summary>
        /// Always zero here; Unity returns the graphics API's handle for the texture.
        /// </summary>
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;
    }

    public class Texture2D : Texture
    {
        internal Color32[] pixels;
        public TextureFormat format { get; private set; }
        public bool isReadable { get; private set; } = true;
        /// <summary>
        /// Fixed at 1 and the mipChain argument is ignored; in Unity, a texture made with a mip
        /// chain has more levels.
        /// </summary>
        public int mipmapCount => 1;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Init(width, height, textureFormat); }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) { Init(width, height, textureFormat); }
        void Init(int width, int height, TextureFormat f) { w = width; h = height; format = f; pixels = new Color32[Math.Max(0, width * height)]; }

        /// <summary>Reads the screen into the texture: nothing is rendered here, so the screen reads as black.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }

        int w, h;
        public override int width { get => w; set { if (pixels != null && value != w) Init(value, h, format); else w = value; } }
        public override int height { get => h; set { if (pixels != null && value != h) Init(w, value, format); else h = value; } }

        public bool Reinitialize(int w, int h) { Init(w, h, format); return true; }
        public bool Reinitialize(int w, int h, TextureFormat f, bool hasMipMap) { Init(w, h, f); return true; }
        public void Resize(int w, int h) => Init(w, h, format);

        /// <summary>
        /// Coordinates out of range are always clamped here; Unity clamps or repeats them by
        /// wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Clamp(y, height) * width + Clamp(x, width)];
        /// <summary>
        /// Takes the nearest pixel, with no blending between neighbours, unlike Unity, which
        /// interpolates.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * (width - 1) + 0.5f), (int)(v * (height - 1) + 0.5f));
        static int Clamp(int v, int size) => v < 0 ? 0 : v >= size ? size - 1 : v;
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() => pixels.Select(p => (Color)p).ToArray();
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels(Color[] colors) { for (int i = 0; i < pixels.Length && i < colors.Length; i++) pixels[i] = colors[i]; }
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// The pixels stay readable in this stub; after this call, Unity refuses to read them.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { if (makeNoLongerReadable) isReadable = false; }

        /// <summary>Raw bytes in the texture's format, rows bottom-up as Unity holds them.</summary>
        public byte[] GetRawTextureData()
        {
            int bpp = BytesPerPixel(format);
            var data = new byte[pixels.Length * bpp];
            for (int i = 0; i < pixels.Length; i++) WritePixel(data, i * bpp, pixels[i], format);
            return data;
        }
        public void LoadRawTextureData(byte[] data)
        {
            int bpp = BytesPerPixel(format);
            for (int i = 0; i < pixels.Length && (i + 1) * bpp <= data.Length; i++) pixels[i] = ReadPixel(data, i * bpp, format);
        }
        public void LoadRawTextureData(IntPtr data, int size)
        {
            var bytes = new byte[size];
            System.Runtime.InteropServices.Marshal.Copy(data, bytes, 0, size);
            LoadRawTextureData(bytes);
        }
        public void SetPixelData(byte[] data, int mipLevel, int sourceDataStartIndex = 0)
        {
            var part = new byte[Math.Max(0, data.Length - sourceDataStartIndex)];
            Array.Copy(data, sourceDataStartIndex, part, 0, part.Length);
            LoadRawTextureData(part);
        }
        static int BytesPerPixel(TextureFormat f) => f == TextureFormat.RGB24 ? 3 : f == TextureFormat.Alpha8 || f == TextureFormat.R8 ? 1 : 4;
        static void WritePixel(byte[] d, int o, Color32 c, TextureFormat f)
        {
            switch (f)
            {
                case TextureFormat.RGB24: d[o] = c.r; d[o + 1] = c.g; d[o + 2] = c.b; break;
                case TextureFormat.ARGB32: d[o] = c.a; d[o + 1] = c.r; d[o + 2] = c.g; d[o + 3] = c.b; break;
                case TextureFormat.BGRA32: d[o] = c.b; d[o + 1] = c.g; d[o + 2] = c.r; d[o + 3] = c.a; break;
                case TextureFormat.Alpha8: d[o] = c.a; break;
                case TextureFormat.R8: d[o] = c.r; break;
                default: d[o] = c.r; d[o + 1] = c.g; d[o + 2] = c.b; d[o + 3] = c.a; break;
            }
        }
        static Color32 ReadPixel(byte[] d, int o, TextureFormat f)
        {
            switch (f)
            {
                case TextureFormat.RGB24: return new Color32(d[o], d[o + 1], d[o + 2], 255);
                case TextureFormat.ARGB32: return new Color32(d[o + 1], d[o + 2], d[o + 3], d[o]);
                case TextureFormat.BGRA32: return new Color32(d[o + 2], d[o + 1], d[o], d[o + 3]);
                case TextureFormat.Alpha8: return new Color32(255, 255, 255, d[o]);
                case TextureFormat.R8: return new Color32(d[o], 0, 0, 255);
                default: return new Color32(d[o], d[o + 1], d[o + 2], d[o + 3]);
            }
        }

        /// <summary>Decodes PNG/JPG/BMP/TGA bytes into the texture (StbImageSharp); false when the bytes are no image.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { Init(8, 8, TextureFormat.RGBA32); return false; }
            Init(img.Width, img.Height, format == TextureFormat.RGB24 ? TextureFormat.RGB24 : TextureFormat.RGBA32);
            for (int y = 0; y < img.Height; y++)
                for (int x = 0; x < img.Width; x++)
                {
                    int s = ((img.Height - 1 - y) * img.Width + x) * 4;
                    pixels[y * width + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                }
            if (markNonReadable) isReadable = false;
            return true;
        }

        byte[] TopDownRgba()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[(height - 1 - y) * width + x];
                    int o = (y * width + x) * 4;
                    data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; data[o + 3] = c.a;
                }
            return data;
        }
        public byte[] EncodeToPNG()
        {
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(TopDownRgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
        public byte[] EncodeToJPG() => EncodeToJPG(75);
        public byte[] EncodeToJPG(int quality)
        {
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownRgba(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// A new texture on each access; Unity returns one shared built-in texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray()); return t; } }
        public static Texture2D blackTexture => new Texture2D(4, 4);
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        public void Release() { }
        public bool Create() => true;
    }

    public enum SpriteMeshType { FullRect, Tight }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Rect textureRect => rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
        /// <summary>
        /// pixelsPerUnit, extrude and meshType are ignored; Unity uses pixelsPerUnit for the
        /// sprite's size in the world.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot);
        /// <summary>Host: a blank placeholder for missing art.</summary>
        public static Sprite Placeholder(string name) { var t = new Texture2D(4, 4) { name = name }; var s = Create(t, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a shader here; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        /// <summary>
        /// The values are dropped; Unity keeps them on the material, so the shader can use them.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetColor(string name, Color value) { }
        public void SetTexture(string name, Texture value) { }
    }

    public class Font : Object { }
}
