/*
 * Panel where the player drags her items onto a tray. Once the tray holds at least as many items
 * as _herItems, the keyboard slides by _keyboardOffset and the big polaroid pieces appear.
 * Touching the small polaroid after that raises the music progress parameter to 1, shows both big
 * polaroids and fades the fader in over 3.5 s. It then completes the node on the next touch end
 * anywhere. Node start sets up the tray; node complete disables every child grid item, flushes the
 * tray and hides it a second later. The flags _isStarted, _solved, _keyboardSlided and
 * _polaroidTouched gate these steps in order.
 */
using System.Collections;
using System.Linq;
using FMODUnity;
using Levels.End;
using Levels.Minigames.Grid;
using UnityEngine;
using UnityEngine.Rendering;

namespace Levels.MoveOn
{

    public class MoveOnLevelPanelDesk : AbstractMoveOnLevelPanel
    {
        private const string BGM_PROGRESS_PROPERTY = "progress";

        [SerializeField]
        private GridMinigameItem[] _herItems;
        [SerializeField]
        private Transform _keyboard;
        [SerializeField]
        private SortingGroup _keyboardGroup;
        [SerializeField]
        private Vector3 _keyboardOffset;
        [SerializeField]
        private Touchable _polaroid;
        [SerializeField]
        private MoveFromTo _bigPolaroid;
        [SerializeField]
        private MoveFromTo _bigPolaroidReplacement;
        [SerializeField]
        private SpriteRenderer _fader;
        [SerializeField]
        protected MoveOnLevelPanelDeskTray _tray;

        [Header("Audio"), SerializeField]
        private StudioEventEmitter _bgm;

        private SpriteRenderer[] _herItemSprites;

        private bool _solved;
        private bool _isStarted;
        private bool _keyboardSlided;
        private bool _polaroidTouched;

        protected override void Awake()
        {
            base.Awake();

            // One sprite per item, kept at the same index as _herItems, for the per-frame sorting
            // in Update.
            _herItemSprites = _herItems.Select(item => item.GetComponentInChildren<SpriteRenderer>()).ToArray();

            _polaroid.OnTouchBeginEvent += OnPolaroidTouch;

            // The keyboard stays on the Default layer until SlideKeyboard moves it to Foreground.
            _keyboardGroup.sortingLayerName = "Default";

            _bigPolaroid.gameObject.SetActive(false);
            _bigPolaroidReplacement.gameObject.SetActive(false);
        }

        protected override void OnNodeStart()
        {
            base.OnNodeStart();

            _tray.Setup(true);

            _isStarted = true;
        }

        protected override void OnNodeComplete()
        {
            base.OnNodeComplete();

            var items = GetComponentsInChildren<GridMinigameItem>();

            foreach (var item in items)
            {
                item.SetInputEnabled(false);
            }

            _tray.Flush();

            TimeDelayedCallback(
                1.0f,
                () =>
                {
                    _tray.gameObject.SetActive(false);
                }
            );
        }

        protected override void Update()
        {
            base.Update();

            if (!_isStarted) { return; }

            if (_solved)
            {
                return;
            }

            CheckComplete();

            for (int i = 0; i < _herItems.Length; ++i)
            {
                GridMinigameItem item = _herItems[i];
                SpriteRenderer sprite = _herItemSprites[i];
                // Lifts whichever item is being touched above the others while it is held.
                sprite.sortingOrder = item.IsBeingTouched ? 100 : 0;
            }
        }

        protected void CheckComplete()
        {
            if (_solved)
            {
                return;
            }

            // The tray count covers any trayable item placed, so this compares the total against
            // the number of her items, not which items they are.
            if (_tray.TrayedItemCount >= _herItems.Length)
            {
                // Setting _solved first means the delayed slide is scheduled only once.
                _solved = true;
                TimeDelayedCallback(1f, SlideKeyboard);
            }
        }

        private void OnPolaroidTouch(TouchInfo touch)
        {
            // Touches before the keyboard has slid do nothing; _polaroidTouched makes the end
            // animation start only once.
            if (_polaroidTouched == false && _solved && _keyboardSlided)
            {
                _polaroidTouched = true;

                StartCoroutine(coroutine_EndAnimation());

                HapticFeedback.Trigger(HapticFeedbackPattern.ImpactMedium);
            }
        }

        private void SlideKeyboard()
        {
            _keyboardSlided = true;

            _keyboardGroup.sortingLayerName = "Foreground";

            _bigPolaroid.gameObject.SetActive(true);
            _bigPolaroidReplacement.gameObject.SetActive(true);

            Easing.TweenPosition(_keyboard, _keyboard.position, _keyboard.position + _keyboardOffset,
                1f, Easing.Type.QuadInOut);
        }

        /// <summary>
        /// Turning IsVisible off makes the tray's Update drop it to its hidden height; renderers
        /// and her items are then hidden as well.
        /// </summary>
        public void HideTray()
        {
            _tray.IsVisible = false;

            foreach (var renderer in _tray.GetComponentsInChildren<SpriteRenderer>())
            {
                renderer.enabled = false;
            }

            foreach (var item in _herItems)
            {
                item.gameObject.SetActive(false);
            }
        }

        private void SetFaderAlpha(float alpha)
        {
            _fader.color = _fader.color.ToAlpha(alpha);
        }

        private void OnTouchEnd(TouchInfo touchInfo)
        {
            this.CompleteContentNode();
        }

        private IEnumerator coroutine_EndAnimation()
        {
            _bgm.SetParameter(BGM_PROGRESS_PROPERTY, 1f);

            StartCoroutine(_bigPolaroid.coroutine_Show(2.5f, Easing.Type.SineOut));
            StartCoroutine(_bigPolaroidReplacement.coroutine_Show(2.5f, Easing.Type.SineOut));

            // Not awaited; the 3.5-second wait below matches this fade, so the tray hides and
            // touch listening begins as it ends.
            Easing.TweenValue(0f, 1f, 3.5f, Easing.Type.Linear, SetFaderAlpha);
            _fader.enabled = true;

            yield return new WaitForSeconds(3.5f);

            _tray.IsVisible = false;

            TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd;
        }
    }

}
