/*
 * Crops a RawImage's UV rectangle to its RectTransform's aspect ratio, centred horizontally,
 * through methods marked [Button]. OnValidate fills the component references, so these methods
 * work in the editor before Awake has run.
 */
namespace Levels.Crush {
    using RektTransform;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(RawImage))]
    public class CrushLevelPanelImage : AbstractMonoBehaviour {
        private RectTransform _rectTransform;
        private RawImage _rawImage;

        protected override void Awake() {
            base.Awake();
            _rawImage = GetComponent<RawImage>();
            _rectTransform = GetComponent<RectTransform>();
        }

        [Button]
        private void RecalculateUVs() {
            if (_rawImage == null || _rawImage.texture == null) {
                return;
            }

            // Example: a 200 × 400 rect gives ratio 0.5 and the rect (0.25, 0, 0.5, 1), the middle
            // half of the texture's width. The texture's own size is not used.
            float ratio = _rectTransform.GetWidth() / _rectTransform.GetHeight();
            Rect rect = new Rect((1f - ratio) * 0.5f, 0f, ratio, 1f);
            _rawImage.uvRect = rect;
        }

        [Button]
        private void ResetUVs() {
            if (_rawImage == null || _rawImage.texture == null) {
                return;
            }
            _rawImage.uvRect = new Rect(0f, 0f, 1f, 1f);
        }

        private void OnValidate() {
            if (_rawImage == null) {
                _rawImage = GetComponent<RawImage>();
            }

            if (_rectTransform == null) {
                _rectTransform = GetComponent<RectTransform>();
            }
        }
    }
}
