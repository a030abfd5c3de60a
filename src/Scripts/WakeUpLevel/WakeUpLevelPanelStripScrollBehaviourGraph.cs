/*
 * Grows a set of bar sprites with scroll progress. Each bar's original height and y position are
 * captured in Start. OnScroll then scales each height from 0 to full over that bar's own
 * overlapping window of t, keeping its bottom edge in place.
 */
namespace Levels.WakeUp {
    using System.Linq;
    using UnityEngine;
    public class WakeUpLevelPanelStripScrollBehaviourGraph : AbstractWakeUpLevelPanelStripScrollBehaviour {
        [SerializeField]
        private SpriteRenderer[] _graphs;

        private float[] _sizes;
        private float[] _positions;

        protected override void Start () {
            base.Start();
            _sizes = _graphs.Select(graph => graph.size.y).ToArray();
            _positions = _graphs.Select(graph => graph.transform.localPosition.y).ToArray();
        }

        protected override void OnScroll (float t) {
            base.OnScroll(t);
            for (int i = 0; i < _graphs.Length; i++) {
                SpriteRenderer graph = _graphs[i];
                float size = _sizes[i];
                float pos = _positions[i];
                // The window for bar i of n starts 0.3 before i/n and ends at (i+1)/n. Example
                // with 4 bars: bar 2 grows over t 0.2 to 0.75, so t 0.475 gives 0.5 before the
                // QuadOut ease.
                float minT = Mathf.Max(i / (float)(_graphs.Length) - 0.3f, 0f);
                float maxT = Mathf.Min((i + 1) / (float)(_graphs.Length), 1f);
                float progress = Mathf.InverseLerp(minT, maxT, t);
                progress = Easing.Ease(Easing.Type.QuadOut, 0f, 1f, progress);
                graph.size = new Vector2(graph.size.x, size * progress);
                // Shifting the centre by half the missing height keeps the bottom edge at its
                // original place for a centred pivot.
                graph.transform.SetLocalPosition(y: pos - (size * 0.5f) + (progress * size * 0.5f));
            }
        }
    }
}
