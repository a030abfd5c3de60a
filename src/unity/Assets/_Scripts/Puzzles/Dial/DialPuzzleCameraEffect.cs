/*
 * Camera component that draws each rendered frame through a material whose properties the dial
 * renderers set by name. Setup must give it the material before the first frame is drawn.
 */
using UnityEngine;
using Game;

namespace Puzzles.Dial
{
    public class DialPuzzleCameraEffect : AbstractMonoBehaviour
    {
        private Material _material;

        public void Setup(Material material)
        {
            _material = material;
        }

        public void SetValue(string name, float value)
        {
            _material.SetFloat(name, value);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            _material.SetTextureOffset(name, value);
        }

        protected void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            Graphics.Blit(src, dest, _material);
        }
    }
}
