/*
 * Secondary camera for a dream puzzle. Setup subscribes to the puzzle's start and complete events,
 * points the camera at the given render texture, and keeps it off until the puzzle starts. On
 * completion every MonoBehaviour on the camera's object is disabled, but the camera itself stays
 * enabled until DisableCamera is called.
 */
using UnityEngine;

namespace Puzzles.Dream {
	public class DreamPuzzleRenderer : AbstractMonoBehaviour {

        private const bool DISABLE_CAMERA = false;

        [SerializeField] protected Camera _camera;

        internal void Setup(DreamPuzzle puzzle, RenderTexture renderTexture) {
            puzzle.OnPuzzleCompleteEvent+=OnPuzzleComplete;
            puzzle.OnPuzzleStartEvent+=OnPuzzleStart;
            _camera.targetTexture = renderTexture;
            // Both the component and its GameObject are turned off; EnableRender turns both back
            // on.
            _camera.enabled=false;
            _camera.gameObject.SetActive(false);
        }

        private void EnableRender() {
            _camera.gameObject.SetActive(true);
            _camera.enabled = true;
        }

        protected virtual void OnPuzzleStart( AbstractPuzzle puzzle ) {
            EnableRender();
        }

        protected virtual void OnPuzzleComplete( AbstractPuzzle puzzle ) {
            // Camera is not a MonoBehaviour, so this loop leaves it rendering and disables only
            // the scripts and effects attached to it.
            foreach (var item in _camera.GetComponents<MonoBehaviour>()) {
                item.enabled = false;
            }
        }

        internal void DisableCamera() {
            _camera.enabled = false;
        }
    }// End Class
}// End Namespace
