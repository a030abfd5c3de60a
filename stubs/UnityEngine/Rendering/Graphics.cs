// Stand-in for UnityEngine.Graphics, GL and ScreenCapture (Unity engine): Blit copies a texture's pixels
// into a render texture (stretched to its size; shaders are not run), the render target is
// RenderTexture.active, GL.Clear fills it with a color; a screenshot is a blank screen-sized PNG.
using System.IO;

namespace UnityEngine
{
    public static class Graphics
    {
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
            Blit(source, dest);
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
