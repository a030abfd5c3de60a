/*
 * Represents one tile in the matching grid. It turns a pointer down/up pair into a click event for
 * the controller, fades a selection background based on the controller's selection list, and
 * places itself vertically from a row index. The icon child owns the visuals, and the cell
 * forwards press, release, shake and pop to it. A cell accepts no input until Setup assigns its
 * controller. After a pop, the cell moves to the end of its column and comes back into play once
 * the pop animation begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Levels.Adulthood3
{
    public class Adulthood3LevelGameMatchingCell : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public enum Icon
        {
            Circle = 0,
            Square,
            Triangle,
            Hexagon
        }

        #region Delegates
        public delegate void OnClickHandler(Adulthood3LevelGameMatchingCell cell);
        #endregion

        #region Constants
        private const float COLOR_LERP_SPEED = 10f;

        private static readonly Color COLOR_INACTIVE = new Color32(255, 255, 255, 0);
        private static readonly Color COLOR_SELECTED = new Color32(109, 208, 247, 255);
        private static readonly Color COLOR_CORRECT = new Color32(188, 247, 109, 255);
        #endregion

        #region Inspector
        [SerializeField]
        private CanvasGroup _background;

        [Header("Icons")]
        [SerializeField]
        private Adulthood3LevelGameMatchingCellIcon _icon;
        #endregion

        private Adulthood3LevelGameMatching _controller;
        private RectTransform _rectTransform;
        private CanvasGroup _canvasGroup;

        private Icon _currentIcon;
        private bool _pressed;

        public int X{get;private set;}
        public int Y{get;private set;}
        public bool Selected
        {
            get
            {
                return _controller.IsCellSelected(this);
            }
        }
        public Icon CurrentIcon
        {
            get
            {
                return _currentIcon;
            }
            set
            {
                _currentIcon = value;
                _icon.UpdateIcon();
            }
        }

        // Events
        public event OnClickHandler OnClickEvent;
        /// <summary>
        /// Instantiate runs Awake before the controller calls Setup. The icon therefore first reads
        /// the default Circle icon, then is refreshed when Setup assigns CurrentIcon.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _canvasGroup = GetComponent<CanvasGroup>();
            _rectTransform = GetComponent<RectTransform>();
            _background.alpha = 0f;
            _icon.Setup(this);
        }

        protected override void Update()
        {
            base.Update();
            // Eases the alpha toward its target by a fraction of the remaining gap each frame. If
            // LocalDeltaTime were 1/60, each step would cover about 17% of the remaining distance.
            _background.alpha = Mathf.Lerp(_background.alpha, Selected ? 1f : 0f, LocalDeltaTime * COLOR_LERP_SPEED);
        }

        /// <summary>
        /// X is only recorded here; the horizontal offset comes from the column container, so the
        /// cell's own x stays at 0.
        /// </summary>
        public void UpdatePosition(int x, int y, bool instant)
        {
            X = x;
            Y = y;
            if (instant)
            {
                SetY(GetConvertedY(y));
            }
            else
            {
                StartCoroutine(coroutine_MoveToPosition());
            }
        }

        /// <summary>
        /// Rows are 256 units apart, so row 3 maps to 768.
        /// </summary>
        public static float GetConvertedY(int y)
        {
            return y * 256f;
        }

        private void SetY(float y)
        {
            _rectTransform.anchoredPosition = new Vector2(0f, y);
        }

        public void Setup(Adulthood3LevelGameMatching controller, int index, Icon icon)
        {
            gameObject.name = "[Cell] " + index; 
            _controller = controller;
         
            CurrentIcon = icon;
        }

        public void Shake()
        {
            _icon.Shake();
        }

        public void Pop()
        {
            StartCoroutine(coroutine_Pop());
        }

        public void ResetCell()
        {
            _icon.ResetIcon();
            _canvasGroup.blocksRaycasts = true;
            _canvasGroup.interactable = true;
            _pressed = false;
        }

        #region Input
        public void OnPointerDown(PointerEventData eventData)
        {
            // Presses count only while the state is Interactive and after Setup has set a
            // controller. Otherwise _pressed stays false and the matching release is ignored.
            if (_controller == null || _controller.CurrentState != Adulthood3LevelGameMatching.State.Interactive)
            {
                return;
            }
            _icon.Press();
            _pressed = true;

        }

        public void UpdatePositionFromSiblingIndex(bool instant)
        {
            UpdatePosition(X, transform.GetSiblingIndex(), instant);
        }

        /// <summary>
        /// A click fires on release only if the press was accepted, so a pointer that went down
        /// while the game was Animating produces no click.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (_pressed == false)
            {
                return;
            }
            OnClickEvent?.Invoke(this);
            _icon.Release();
            _pressed = false;
        }
        #endregion

        #region Coroutines
        private IEnumerator coroutine_Pop()
        {
            // Raycasts are switched off so the popping cell cannot be pressed mid-animation.
            _canvasGroup.blocksRaycasts = false;
            _canvasGroup.interactable = false;
            _icon.Pop();
            // Moving to the last sibling puts the cell at the end of the column's order, so the
            // other cells shift to close the gap.
            transform.SetAsLastSibling();
            // Once the animator enters the "popped" state, the cell snaps to the row matching its
            // new sibling index, resets its icon and becomes interactive again.
            yield return _icon.Animator.WaitForAnimationToStart(this, "popped");
            UpdatePositionFromSiblingIndex(true);
            ResetCell();
        }

        private IEnumerator coroutine_MoveToPosition()
        {
            // Moves over one second of local time with a bounce-out curve, from the current y to
            // the target row. val equals t because the duration is 1.
            float start = _rectTransform.anchoredPosition.y;
            float end = GetConvertedY(Y);
            float t = 0f;
            while (t < 1f)
            {
                float val = t / 1f;
                SetY(Easing.Ease(Easing.Type.BounceOut, start, end, val));
                t += LocalDeltaTime;
                yield return null;
            }
            SetY(end);
        }
        #endregion
    }
}
