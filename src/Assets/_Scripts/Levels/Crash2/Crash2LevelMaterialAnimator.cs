namespace Levels.Crash2 {
    using UnityEngine;
    using System.Collections;

    /// <summary>
    /// Animator for cycling a material between multiple textures at a designated FPS.
    /// </summary>
    public class Crash2LevelMaterialAnimator : AbstractMonoBehaviour {
        [SerializeField] private float _framesPerSecond = 6f;

        [SerializeField] private Texture[] _textures;
        [SerializeField] private Renderer _renderer;
        [SerializeField] private int _materialSlot; // the material index is based on the amount of materials on the renderer (i.e., up to 2 or more materials can exist per renderer)

        private int _currentFrame;
        private float _frametime;
        private Material _material;

        protected override void OnEnable() {
            base.OnEnable();

            // A non-positive rate leaves the animation off. At 6 fps each frame lasts about 0.167
            // s.
            if (_framesPerSecond > 0) {
                _frametime = 1f / _framesPerSecond;
                // Renderer.materials returns per-renderer instances, so only this renderer's slot
                // changes.
                _material = _renderer.materials[_materialSlot];

                StartCoroutine(coroutine_Animate());
            }
        }

        private IEnumerator coroutine_Animate() {
            while (true) {
                yield return new WaitForSeconds(_frametime);

                // The first swap shows index 1 after one frame time, and the index wraps modulo
                // the texture count.
                _currentFrame = (_currentFrame + 1) % _textures.Length;
                _material.mainTexture = _textures[_currentFrame];
            }
        }
    }
}
