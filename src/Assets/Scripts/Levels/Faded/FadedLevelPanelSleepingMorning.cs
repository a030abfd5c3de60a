/*
 * Alarm snooze sequence. The child objects of _framesParent are the frames, in hierarchy order. On
 * panel start and after each snooze, the fader covers the panel for ALARM_DELAY, then the frame at
 * _interactionCount is shown and the alarm starts shaking, with each shake playing a beep. Each
 * snooze plays a sound and advances the count, and once the count reaches the number of frames the
 * panel completes.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;

namespace Levels.Faded
{
    public class FadedLevelPanelSleepingMorning : AbstractFadedLevelInteractivePanel
    {
        private const float ALARM_DELAY = 1;

        #region Serialized

        [Header("Panel")]
        [SerializeField]
        private FadedLevelGameAlarm _alarm;

        [SerializeField]
        private CanvasGroup _fader;

        [SerializeField]
        private GameObject _framesParent;
        private GameObject[] _frames;

        [Header("Audio")]
        [SerializeField]
        private FMODUnity.StudioEventEmitter _sfxBeep;
        [SerializeField]
        private FMODUnity.StudioEventEmitter _sfxSnooze;

        #endregion

        #region Private Properties

        private bool _showing;

        private int _interactionCount;

        private bool _isPanelComplete;

        #endregion

        #region AbstractLevel Implementation

        protected override void Awake()
        {
            base.Awake();

            _alarm.OnInteractionEvent += OnInteraction;
            _alarm.OnShakeEvent += OnAlarmShake;
            _fader.alpha = 1;

            List<GameObject> frameList = new List<GameObject>();
            // The number of children sets how many snoozes are needed. With 3 children, frame 0
            // shows at start, snoozes 1 and 2 show frames 1 and 2, and snooze 3 completes the
            // panel.
            foreach (Transform t in _framesParent.transform)
            {
                frameList.Add(t.gameObject);
            }
            _frames = frameList.ToArray();
        }

        protected override void Update()
        {
            base.Update();

            float speed = 10;
            // When not showing, the fader moves toward opaque and covers the panel. When showing,
            // it moves toward clear.
            float v = (_showing ? 0 : 1);
            _fader.alpha = Mathf.Lerp(_fader.alpha, v, LocalDeltaTime * speed);
        }

        protected override void OnPanelStart()
        {
            base.OnPanelStart();

            StartCoroutine(coroutine_Next());
        }

        #endregion

        #region Event Handling

        private void OnInteraction()
        {
            // Presses are ignored while the panel is covered during the delay, and after
            // completion.
            if (!_showing)
                return;

            if (_isPanelComplete)
                return;

            _sfxSnooze.Play();
            _interactionCount++;
            // Checking before ShowNext keeps the index passed to SetFrame below the frame count.
            if (_interactionCount >= _frames.Length)
            {
                CompletePanel();
            }
            else
            {
                ShowNext();
            }
        }

        private void OnAlarmShake()
        {
            _sfxBeep.Play();
        }

        #endregion

        #region Private Methods

        private void ShowNext()
        {
            StartCoroutine(coroutine_Next());
        }

        private void CompletePanel()
        {
            _isPanelComplete = true;
            StartCoroutine(coroutine_Complete());
        }

        #endregion

        #region Visual Helpers

        private void SetFrame(int frame)
        {
            // Hides every frame, then activates only the requested one.
            for (int i = 0; i < _frames.Length; i++)
            {
                _frames[i].SetActive(false);
            }

            _frames[frame].SetActive(true);
        }

        #endregion

        #region Convenience Coroutines

        private IEnumerator coroutine_Next()
        {
            _showing = false;
            yield return WaitForSeconds(ALARM_DELAY);

            _showing = true;
            SetFrame(_interactionCount);
            _alarm.Show();
        }

        private IEnumerator coroutine_Complete()
        {
            // Blocks further presses and keeps _showing true, so the fader stays clear during the
            // final delay.
            _alarm.CanvasGroup.interactable = false;

            _showing = true;
            yield return WaitForSeconds(ALARM_DELAY);

            CompleteContentNode();
        }

        #endregion
    }
}
