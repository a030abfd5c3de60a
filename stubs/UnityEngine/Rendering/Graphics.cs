// Stand-in for UnityEngine.Graphics, GL and ScreenCapture (Unity engine): Blit copies a texture's pixels
// into a render texture (stretched to its size; shaders are not run, but for a material whose shader's
// pass the host registered), the render target is RenderTexture.active, GL.Clear fills it with a
// color; a screenshot is a blank screen-sized PNG.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>What a shader's pass draws when blitted: into the destination's pixels (bottom row first) from the source's, with the material's values.</summary>
    public delegate void ShaderPass(Color32[] source, int sourceWidth, Color32[] dest, int destWidth, Material material);

    public static class Graphics
    {
        internal static readonly Dictionary<string, ShaderPass> Passes = new Dictionary<string, ShaderPass>();

        /// <summary>Copies source into dest, stretched (nearest pixel); dest becomes the active target. A null dest is the screen: nothing is kept.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            RenderTexture.active = dest;
            if (dest == null || source == null || ReferenceEquals(source, dest)) return;
            int sw = source.width, sh = source.height, dw = dest.width, dh = dest.height;
            if (source.IsBlank || sw == 0 || sh == 0)
            {
                dest.MakeBlank();
                return;
            }
            var from = source.Pixels;
            var to = dest.Pixels;
            if (sw == dw && sh == dh)
            {
                System.Array.Copy(from, to, to.Length);
                return;
            }
            for (int y = 0; y < dh; y++)
            {
                int row = y * sh / dh * sw;
                for (int x = 0; x < dw; x++) to[y * dw + x] = from[row + x * sw / dw];
            }
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            if (mat == null || dest == null || source == null || !Passes.TryGetValue(mat.name, out var pass))
            {
                Blit(source, dest);
                return;
            }
            RenderTexture.active = dest;
            pass(source.Pixels, source.width, dest.Pixels, dest.width, mat);
        }

        public static void SetRenderTarget(RenderTexture rt)
        {
            RenderTexture.active = rt;
        }
    }

    public static class GL
    {
        /// <summary>Fills the active render texture with the color when clearColor is set (no depth is kept).</summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
            var target = RenderTexture.active;
            if (target == null || !clearColor) return;
            Color32 fill = backgroundColor;
            if (fill.r == 0 && fill.g == 0 && fill.b == 0 && fill.a == 0)
            {
                target.MakeBlank();
                return;
            }
            var pixels = target.Pixels;
            for (int i = 0; i < pixels.Length; i++) pixels[i] = fill;
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes the screen as a PNG file; nothing is drawn here, so the image is blank.</summary>
        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            var screen = new Texture2D(Screen.width * superSize, Screen.height * superSize);
            File.WriteAllBytes(filename, screen.EncodeToPNG());
        }
    }
}
