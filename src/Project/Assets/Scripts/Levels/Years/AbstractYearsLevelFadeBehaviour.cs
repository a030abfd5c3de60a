/*
 * Base for the panels of the years timeline: it measures how much horizontal room a panel needs
 * and shapes how it pans through the view. Length comes from the Years camera's frustum width at
 * the panel's depth, plus a buffer; CurveLength and Duration scale it into timeline units for
 * YearsLevel. The three GetEasedValue variants map a panel's progress 0..1 to a pan fraction:
 * easing in, drifting by _panDistance across the middle and easing out. The first panel skips the
 * entry ease and the last skips the exit ease. Subclasses implement Set to animate their content
 * from the same progress.
 */
using UnityEngine;

namespace Levels.Years 
{
    public abstract class AbstractYearsLevelFadeBehaviour : AbstractMonoBehaviour 
    {
        /// <summary>
        /// Cache of StartDistance + EndDistance, filled on the first Length read, so later camera
        /// or aspect changes are not picked up; _bufferWidth is added on every read.
        /// </summary>
        private float? _length;


        /// <summary>
        /// YearsLevel multiplies Length by this value to size the panel's span on the timeline.
        /// </summary>
        [SerializeField]
        [Tooltip("Number of rotations to complete duration")]
        protected float _duration = 1.0f;

        [SerializeField]
        [Range(0, 1)]
        protected float _curveLength = 0.5f;

        [SerializeField]
        [Range(0, 1)]
        protected float _panDistance = 0.1f;

        [SerializeField]
        protected Easing.Type _curveEaseStart = Easing.Type.QuadOut;

        [SerializeField]
        protected Easing.Type _curveEaseEnd = Easing.Type.QuadIn;

        [Space(5)]
        [SerializeField]
        protected float _xOffset = 0.0f;

        [SerializeField]
        [Tooltip("How much extra room to the side this panel needs when spawning in and out. For when elements have depth.")]
        protected float _bufferWidth = 0.0f;



        /// <summary>
        /// Half of the curve fraction in world units: _curveLength 0.5 with Length 20 gives 5.
        /// </summary>
        public float CurveLength { get { return _curveLength * Length * 0.5f; } }
        public float Length 
        { 
            get
            {
                if (_length == null)
                {
                    _length = StartDistance + EndDistance;
                }

                return _length.Value + _bufferWidth;
            }
        }
        public float Duration { get { return _duration; } }
        public abstract void Set(float value);


        protected virtual float StartDistance { get { return FrustumWidth * 0.5f; } }
        protected virtual float EndDistance { get { return FrustumWidth * 0.5f; } }

        protected virtual Camera Camera 
        { 
            get 
            { 
                // Returns null when no YearsLevelCamera is registered; the frustum properties
                // below need it to be set.
                if (YearsLevelCamera.Instance == null)
                {
                    return null;
                }

                return YearsLevelCamera.Instance.Camera; 
            } 
        }
        /// <summary>
        /// Frustum height at the z distance between this panel and the camera; the width below
        /// follows from the aspect ratio.
        /// </summary>
        protected virtual float FrustumHeight { get { return Camera.GetFrustumHeight(Mathf.Abs(transform.position.z - Camera.transform.position.z)); } }
        protected virtual float FrustumWidth { get { return FrustumHeight * Camera.aspect; } }

        protected virtual Vector3 Position { get { return transform.position + new Vector3(_xOffset, 0, 0); } }


        /// <summary>
        /// Three pieces over t in 0..1. With _curveLength 0.5 and _panDistance 0.1, it eases from 0
        /// to 0.4 while t &lt; 0.25, moves linearly from 0.4 to 0.6 until t reaches 0.75, then
        /// eases from 0.6 to 1.
        /// </summary>
        public float GetEasedValue(float t) 
        {
            float distanceStart = _curveLength * 0.5f;
            float distanceEnd = 1.0f - distanceStart;

            float max = 0.5f - _panDistance;
            float min = 0.5f + _panDistance;

            if (t < distanceStart) { return Easing.Ease(_curveEaseStart, 0, max, Mathf.InverseLerp(0, distanceStart, t)); }
            if (t < distanceEnd) { return Mathf.Lerp(max, min, Mathf.InverseLerp(distanceStart, distanceEnd, t)); }

            return Easing.Ease(_curveEaseEnd, min, 1.0f, Mathf.InverseLerp(distanceEnd, 1, t));
        }

        /// <summary>
        /// No entry curve: it starts at 0 and pans linearly to _panDistance until 1 -
        /// _curveLength/2, then eases out to 1.
        /// </summary>
        public float GetEasedValueForFirstPanel(float t)
        {
            float distanceStart = 0;
            float distanceEnd = 1.0f - (_curveLength * 0.5f);

            float max = 0;
            float min = _panDistance;

            if (t < distanceEnd) { return Mathf.Lerp(max, min, Mathf.InverseLerp(distanceStart, distanceEnd, t)); }

            return Easing.Ease(_curveEaseEnd, min, 1.0f, Mathf.InverseLerp(distanceEnd, 1, t));
        }

        /// <summary>
        /// No exit curve: it eases in from 0 to 1 - _panDistance over the first _curveLength/2,
        /// then pans linearly to 1 at t = 1.
        /// </summary>
        public float GetEasedValueForLastPanel(float t)
        {
            float distanceStart = _curveLength * 0.5f;
            float distanceEnd = 1;

            float max = 1.0f - _panDistance;
            float min = 1.0f;

            if (t < distanceStart) { return Easing.Ease(_curveEaseStart, 0, max, Mathf.InverseLerp(0, distanceStart, t)); }

            return Mathf.Lerp(max, min, Mathf.InverseLerp(distanceStart, distanceEnd, t));
        }
    }
}
