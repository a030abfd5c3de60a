/*
 * Runs the morning alarm panel, where each child of the frames parent is one step. Every snooze on
 * the alarm while it is showing plays a sound and advances to the next step. Between steps, the
 * panel hides behind a fader for one second, then shows the frame matching the snooze count and
 * shows the alarm again. Once the snooze count equals the number of frames, the alarm stops taking
 * input and the node completes one second later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Levels.Adulthood3
{
    public class Adulthood3LevelPanelSleepingMorning : AbstractAdulthood3LevelInteractivePanel
    {
        private const float ALARM_DELAY = 1f;

        #region Inspector
        [Header("Panel")]
        [SerializeField]
        private Adulthood3LevelGameAlarm _alarm;
        [SerializeField]
        private CanvasGroup _fader;
        [SerializeField]
        private GameObject _framesParent;

        [Header("Audio")]
        [SerializeField]
        private FMODUnity.StudioEventEmitter _sfxBeep;
        [SerializeField]
        private FMODUnity.StudioEventEmitter _sfxSnooze;

        #endregion

        private GameObject[] _frames;

        private bool _showing;
        private int _interactionCount;
        private bool _isPanelComplete;

        protected override void Awake()
        {
            base.Awake();
            _alarm.OnInteractionEvent += OnInteraction;
            _alarm.OnShakeEvent += OnAlarmShake;
            _fader.alpha = 1f;

            List<GameObject> frames = new List<GameObject>();
            // Children are enumerated in hierarchy order, which becomes the frame order. At least
            // one child is needed, because the first step shows frame 0.
            foreach (Transform child in _framesParent.transform)
            {
                frames.Add(child.gameObject);
            }
            _frames = frames.ToArray();
        }

        protected override void Update()
        {
            base.Update();
            // The fader eases to clear while a frame is showing and to opaque while hidden.
            _fader.alpha = Mathf.Lerp(_fader.alpha, _showing ? 0 : 1, LocalDeltaTime * 10f);
        }

        protected override void OnPanelStart()
        {
            base.OnPanelStart();
            StartCoroutine(coroutine_Next());
        }

        /// <summary>
        /// Snoozes are ignored during the one-second gap and after completion. Example with three
        /// frames: the start shows frame 0, the first and second snoozes show frames 1 and 2, and
        /// the third brings the count to 3 &gt;= 3 and completes.
        /// </summary>
        private void OnInteraction()
        {
            if (_showing == false)
            {
                return;
            }
            if (_isPanelComplete)
            {
                return;
            }
            _sfxSnooze.Play();
            _interactionCount++;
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

        private void ShowNext()
        {
            StartCoroutine(coroutine_Next());
        }

        private void CompletePanel()
        {
            _isPanelComplete = true;
            StartCoroutine(coroutine_Complete());
        }

        private void SetFrame(int frame)
        {
            for (int i = 0; i < _frames.Length; i++)
            {
                _frames[i].SetActive(false);
            }
            _frames[frame].SetActive(true);
        }

        #region Coroutines

        private IEnumerator coroutine_Next()
        {
            _showing = false;
            yield return WaitForSeconds(ALARM_DELAY);
            _showing = true;
            // The snooze count doubles as the frame index. It stays below the frame count because
            // the last snooze completes the panel instead of showing a frame.
            SetFrame(_interactionCount);
            _alarm.Show();
        }

        private IEnumerator coroutine_Complete()
        {
            _alarm.CanvasGroup.interactable = false;
            // Keeps _showing true so the fader stays clear during the final second.
            _showing = true;
            yield return WaitForSeconds(ALARM_DELAY);
            CompleteContentNode();
        }
        #endregion
    }
}
