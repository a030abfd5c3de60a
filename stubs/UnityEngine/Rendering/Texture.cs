// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and ImageConversion (Unity engine): textures
// keep real RGBA pixels (row 0 at the bottom, as in Unity), read back from the active render texture,
// and encode to / decode from PNG bytes.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        private Color32[] _pixels;
        private int _width;
        private int _height;

        protected Texture()
        {
        }

        public virtual int width
        {
            get { return _width; }
        }

        public virtual int height
        {
            get { return _height; }
        }

        /// <summary>The pixels, bottom row first; the buffer is made on first use.</summary>
        internal Color32[] Pixels
        {
            get { return _pixels ?? (_pixels = new Color32[_width * _height]); }
        }

        /// <summary>No buffer yet: every pixel is clear (0, 0, 0, 0). Copying a blank texture costs nothing.</summary>
        internal bool IsBlank
        {
            get { return _pixels == null; }
        }

        internal void MakeBlank()
        {
            _pixels = null;
        }

        internal void SetSize(int width, int height)
        {
            _width = width;
            _height = height;
            _pixels = null;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            SetSize(width, height);
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain)
        {
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Pixels[y * width + x] = color;
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])Pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            CheckLength(colors.Length);
            Array.Copy(colors, Pixels, colors.Length);
        }

        private void CheckLength(int length)
        {
            if (length != width * height) throw new ArgumentException("Array size must be at least width*height");
        }

        /// <summary>Uploads the pixels to the GPU in Unity; here the pixels are the texture already.</summary>
        public void Apply()
        {
        }

        /// <summary>Gives the texture a new size; its pixels start blank.</summary>
        public bool Resize(int width, int height)
        {
            SetSize(width, height);
            return true;
        }

        /// <summary>Copies a rectangle of the active render texture into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            if (from == null) return;
            int x0 = Mathf.RoundToInt(source.x), y0 = Mathf.RoundToInt(source.y);
            int w = Mathf.RoundToInt(source.width), h = Mathf.RoundToInt(source.height);
            for (int y = 0; y < h; y++)
            {
                int sy = y0 + y, dy = destY + y;
                if (sy < 0 || sy >= from.height || dy < 0 || dy >= height) continue;
                for (int x = 0; x < w; x++)
                {
                    int sx = x0 + x, dx = destX + x;
                    if (sx < 0 || sx >= from.width || dx < 0 || dx >= width) continue;
                    Pixels[dy * width + dx] = from.Pixels[sy * from.width + sx];
                }
            }
        }
    }

    public class RenderTexture : Texture
    {
        internal static readonly List<RenderTexture> FreeTemporaries = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            SetSize(width, height);
            this.depth = depth;
        }

        /// <summary>The render target that ReadPixels and GL.Clear use (null: the screen).</summary>
        public static RenderTexture active { get; set; }

        public int depth { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool useMipMap { get; set; }

        /// <summary>Makes the texture on the GPU in Unity; here its pixels are made on first use.</summary>
        public bool Create()
        {
            return true;
        }

        /// <summary>Frees the pixels: the contents are lost (blank on next use).</summary>
        public void Release()
        {
            MakeBlank();
        }

        /// <summary>A render texture of that size from the pool of released temporaries, else a new one.</summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            var found = FreeTemporaries.Find(t => t.width == width && t.height == height && t.depth == depthBuffer && !t.IsDestroyed);
            if (found == null) return new RenderTexture(width, height, depthBuffer) { name = "TempBuffer" };
            FreeTemporaries.Remove(found);
            return found;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !FreeTemporaries.Contains(temp)) FreeTemporaries.Add(temp);
        }
    }

    public static class ImageConversion
    {
        /// <summary>The texture as 8-bit RGBA PNG bytes (PNG rows run top-down, the texture's bottom-up).</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            var data = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    var c = tex.Pixels[(h - 1 - y) * w + x];
                    int i = (y * w + x) * 4;
                    data[i] = c.r;
                    data[i + 1] = c.g;
                    data[i + 2] = c.b;
                    data[i + 3] = c.a;
                }
            }
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        /// <summary>Decodes PNG or JPG bytes into the texture, which takes the image's size; false if they are no image.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            int w = image.Width, h = image.Height;
            tex.SetSize(w, h);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int i = ((h - 1 - y) * w + x) * 4;
                    tex.Pixels[y * w + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            }
            return true;
        }
    }
}
