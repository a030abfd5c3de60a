/*
 * Grows a LineRenderer along its authored path as the timeline moves past the dead battery point.
 * Awake copies the authored vertices. Each Update eases _lineProgress toward a target fraction,
 * rebuilds the visible polyline up to that fraction of the path's length and scrolls the texture.
 * When Progress reaches 1, the easing stops and a ten-second tween drives _lineProgress from
 * _endPosition to 1. Setup must run before Update.
 */
namespace Levels.Discovery2 {
    using System.Collections.Generic;
    using UnityEngine;

    public class Discovery2LevelMusicStream : AbstractMonoBehaviour {
        //============================================================
        // CONSTANTS
        //============================================================
        private const Easing.Type END_STREAM_FILL_EASE = Easing.Type.QuadOut;
        private const float END_STREAM_FILL_TIME = 10f;
        private const float SMOOTHING = 1f;
        private const float START_BUFFER = 0.01f;

        //============================================================
        // FIELDS
        //============================================================
        //--------------------------------------
        // Serialized Fields	
        //--------------------------------------
        [SerializeField] private LineRenderer _lineRenderer;
        /// <summary>
        /// The fraction of the path shown when Progress reaches 1, before the end tween fills the
        /// rest.
        /// </summary>
        [SerializeField] [Range(0f, 1f)] private float _endPosition = 0.8f;

        //--------------------------------------
        // Private
        //--------------------------------------
        private Vector3[] _points;
        private float _lineProgress;
        private Discovery2LevelTimelineController _timeline;
        private bool _levelEnded;

        //============================================================
        // UNITY METHODS
        //============================================================
        protected override void Awake() {
            base.Awake();
            // Keeps the authored vertices, since UpdateLineRenderer overwrites the renderer's
            // positions every frame.
            _points = new Vector3[_lineRenderer.positionCount];
            _lineRenderer.GetPositions(_points);
        }

        protected override void Update() {
            base.Update();
            UpdateProgress();
            UpdateLineRenderer();
            UpdateTexture();

            if (!_levelEnded && _timeline.Progress >= 1f) {
                LevelEndAnimation();
            }
        }

        //============================================================
        // PUBLIC METHODS
        //============================================================
        internal void Setup(Discovery2LevelTimelineController timeline) {
            _timeline = timeline;
        }

        //============================================================
        // PRIVATE METHODS
        //============================================================
        private void UpdateProgress() {
            if (!_levelEnded) {
                // Example: with DeadBatteryLocation 0.2 and Progress 0.6, InverseLerp(0.21, 1,
                // 0.6) gives about 0.49, so the target is 0.49 × 0.8 ≈ 0.39. _lineProgress closes
                // Time.deltaTime of the gap to it each frame. InverseLerp clamps, so before 0.21
                // the target is 0.
                _lineProgress = Mathf.Lerp(_lineProgress,
                                            Mathf.Lerp(0, _endPosition, Mathf.InverseLerp(_timeline.DeadBatteryLocation + START_BUFFER, 1f, _timeline.Progress)),
                                            Time.deltaTime * SMOOTHING);
                _lineRenderer.enabled = _lineProgress > 0;
            }
        }

        private void UpdateTexture() {
            _lineRenderer.material.mainTextureOffset = new Vector2(Mathf.Repeat(Time.time * 0.05f, 1f), 0);
        }

        private void UpdateLineRenderer() {
            var positions = new List<Vector3>();

            // Copies every vertex up to the start of the segment holding the tip, then adds the
            // tip itself from MathUtils.GetPointAlongPath.
            int index = GetIndexAlongPath(_points, _lineProgress);
            for (int i = 0; i <= index; i++) {
                Vector3 pos = _points[i];
                positions.Add(pos);
            }

            positions.Add(MathUtils.GetPointAlongPath(_points, _lineProgress));
            _lineRenderer.positionCount = positions.Count;
            _lineRenderer.SetPositions(positions.ToArray());
        }

        private void LevelEndAnimation() {
            _levelEnded = true;

            // The tween starts from _endPosition rather than from the current eased value, and
            // from here on only the tween writes _lineProgress.
            Easing.TweenValue(_endPosition, 1f, END_STREAM_FILL_TIME, END_STREAM_FILL_EASE, t => {
                _lineProgress = t;
            });
        }

        /// <summary>
        /// Walks the segments, using MathUtils.GetPathDistance as the total length, and returns the
        /// index where the segment holding fraction t starts. Example: for segments of length 1 and
        /// 3 (total 4), t 0.2 returns 0 because 1/4 &gt; 0.2. For t 0.5, 1/4 is not above 0.5 but
        /// 4/4 is, so it returns 1.
        /// </summary>
        private static int GetIndexAlongPath(Vector3[] path, float t) {
            if (t <= 0f) {
                return 0;
            }

            if (t >= 1f) {
                return path.Length - 1;
            }

            float length = MathUtils.GetPathDistance(path);
            float current = 0;
            for (int i = 1; i < path.Length; i++) {
                float distance = Vector3.Distance(path[i - 1], path[i]);
                if ((current + distance) / length > t) {
                    return i - 1;
                } else {
                    current += distance;
                }
            }

            return path.Length - 1;
        }
    }
}
