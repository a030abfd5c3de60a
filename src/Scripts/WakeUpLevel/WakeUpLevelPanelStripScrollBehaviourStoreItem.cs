/*
 * Scales store items in one after another as the strip scrolls, and plays a sound as the scroll
 * crosses item boundaries going forward.
 */
namespace Levels.WakeUp {
    using UnityEngine;
    public class WakeUpLevelPanelStripScrollBehaviourStoreItem : AbstractWakeUpLevelPanelStripScrollBehaviour {
        private const float TIME = 0.2f;
        private const Easing.Type EASE = Easing.Type.QuadOut;

        [SerializeField]
        private Transform[] _items;

        [SerializeField]
        private FMODUnity.StudioEventEmitter _sfx;

        /// <summary>
        /// Last boundary reached, in steps of 1/n; used to play the sound once per crossing.
        /// </summary>
        float _currentScrollIndex;
        float _threshold;
        /*
        * Events
        */

        protected override void OnScroll (float t) {
            base.OnScroll(t);
            for (int i = 0; i < _items.Length; i++) {
                Transform item = _items[i];
                // Item i scales from 0 to 1 between i/n+0.01 and (i+1)/n−0.01, eased QuadOut; with
                // 4 items, item 1 grows over t 0.26 to 0.49.
                float minT = Mathf.Max(1 * i / (float)(_items.Length) + 0.01f, 0f);
                float maxT = Mathf.Min(1 * (i + 1f) / (float)(_items.Length) - 0.01f, 1f);
                float scale = Mathf.InverseLerp(minT, maxT, t);
                scale = Easing.Ease(Easing.Type.QuadOut, 0f, 1f, scale);
                item.transform.localScale = Vector3.one * scale;
            }
            // This value sits one step behind the boundary t has passed. Example with 4 items: at
            // t 0.5 it is 0.25, above the stored 0, so the sound plays and the stored value jumps
            // to 0.5. On later frames the stored value falls back to 0.25, and no sound plays
            // until t reaches 0.75. Scrolling back lowers the stored value without a sound.
            float normalizedThreshold = Mathf.Floor(t * _items.Length - 1f) / _items.Length;
            _threshold = normalizedThreshold;

            if (normalizedThreshold > _currentScrollIndex) {
                _sfx.Play();
                _currentScrollIndex = Mathf.Floor(t * _items.Length) / _items.Length;
            } else {
                _currentScrollIndex = normalizedThreshold;
            }
        }
    }
}
