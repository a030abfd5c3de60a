/*
 * Drives the visual part of a cell. An Animator selects the shape from the cell's icon and plays
 * the pop and reset animations, while coroutines tween scale for press and release and position
 * for shake. Scale and position each have their own coroutine slot, so a new press restarts only
 * the scale tween, a new shake restarts only the position tween, and the two can overlap.
 * ResetIcon stops both and restores the scale recorded at Awake and a zero position.
 */
using System.Collections;
using UnityEngine;

namespace Levels.Adulthood3
{
    public class Adulthood3LevelGameMatchingCellIcon : AbstractMonoBehaviour
    {
        #region Constants
        private const float PRESSED_SCALE = 0.6f;
        #endregion

        #region Inspector
        [SerializeField]
        private Animator _animator;
        #endregion

        private RectTransform _rectTransform;
        /// <summary>
        /// Captured in Awake before any tween runs, so every press and release scales relative to
        /// the authored size.
        /// </summary>
        private Vector3 _startScale;
        private IEnumerator _scaleCoroutine;
        private IEnumerator _positionCoroutine;

        private Adulthood3LevelGameMatchingCell _cell;

        public Animator Animator
        {
            get
            {
                return _animator;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _rectTransform = GetComponent<RectTransform>();
            _startScale = transform.localScale;
        }

        public void Setup(Adulthood3LevelGameMatchingCell cell)
        {
            _cell = cell;
            UpdateIcon();
        }

        /// <summary>
        /// The enum is passed as its integer value, so Circle through Hexagon become 0 to 3 for the
        /// "icon" parameter.
        /// </summary>
        public void UpdateIcon()
        {
            _animator.SetInteger("icon", (int)_cell.CurrentIcon);
        }

        public void Pop()
        {
            _animator.SetTrigger("pop");
        }

        public void ResetIcon()
        {
            _animator.SetTrigger("reset");
            // Stops every coroutine on this object, including any press, release or shake, so none
            // can overwrite the restored transform afterwards.
            StopAllCoroutines();
            transform.localScale = _startScale;
            _rectTransform.anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Stops the running tween before a new one is stored. The field is cleared either way, so
        /// a finished reference is not reused.
        /// </summary>
        private void StopPositionCoroutine()
        {
            if (_positionCoroutine != null)
            {
                StopCoroutine(_positionCoroutine);
            }
            _positionCoroutine = null;
        }

        public void Shake()
        {
            StopPositionCoroutine();
            _positionCoroutine = coroutine_Shake();
            StartCoroutine(_positionCoroutine);
        }

        private void StopScaleCoroutine()
        {
            if (_scaleCoroutine != null)
            {
                StopCoroutine(_scaleCoroutine);
            }
            _scaleCoroutine = null;
        }

        public void Press()
        {
            StopScaleCoroutine();
            _scaleCoroutine = coroutine_Press();
            StartCoroutine(_scaleCoroutine);
        }

        public void Release()
        {
            StopScaleCoroutine();
            _scaleCoroutine = coroutine_Release();
            StartCoroutine(_scaleCoroutine);
        }

        #region Coroutines

        private IEnumerator coroutine_Shake()
        {
            // A random duration between 0.5 and 0.9 seconds keeps cells shaking out of step. The
            // icon starts 60 units to the right and settles at 0 with an elastic curve.
            float time = Random.Range(0.5f, 0.9f);
            float t = 0f;
            
            Vector3 start = new Vector2(60f, 0f);
            Vector3 end = Vector2.zero;
            while (t < time)
            {
                float val = t / time;
                _rectTransform.anchoredPosition = Easing.Vector3Ease(Easing.Type.ElasticOut, start, end, val);
                t += LocalDeltaTime;
                yield return null;
            }
            _rectTransform.anchoredPosition = end;
        }

        private IEnumerator coroutine_Press()
        {
            float t = 0f;
            Vector3 start = _startScale;
            Vector3 end = _startScale * PRESSED_SCALE;
            // Shrinks to 0.6 of the start scale over 0.1 s; at t = 0.05, val is 0.5.
            while (t < 0.1f)
            {
                float val = t / 0.1f;
                transform.localScale = Easing.Vector3Ease(Easing.Type.SineOut, start, end, val);
                t += LocalDeltaTime;
                yield return null;
            }
            transform.localScale = end;
        }

        private IEnumerator coroutine_Release()
        {
            float t = 0f;
            // Starts from the fully pressed scale, not the current one. A release during a
            // half-finished press therefore jumps to 0.6 before springing back to full size over
            // one second.
            Vector3 start = _startScale * PRESSED_SCALE;
            Vector3 end = _startScale;
            while (t < 1f)
            {
                float val = t / 1f;
                transform.localScale = Easing.Vector3Ease(Easing.Type.ElasticOut, start, end, val);
                t += LocalDeltaTime;
                yield return null;
            }
            transform.localScale = end;
        }
        #endregion
    }
}
