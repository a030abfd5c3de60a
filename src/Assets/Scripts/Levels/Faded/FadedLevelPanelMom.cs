/*
 * Phone-call panel. Each minigame interaction pumps the bar, opens the character's mouth for 0.4
 * s, and counts toward _requiredInteractions, which starts the end sequence when reached. One
 * interaction before the last, it forces the chosen localisation key if that key has not been
 * shown yet. In Awake it also registers the level's "phone" custom transition, which fades the
 * fader out and the ambience in over one second.
 */
using UnityEngine;

using System.Collections;

using Levels.Minigames;

using Levels.Minigames.MomTalking;

namespace Levels.Faded
{
    public class FadedLevelPanelMom : AbstractFadedLevelInteractivePanel
    {
        protected const string VOLUME_PROPERTY = "volume";

        public const string KEY_FORMAT = "minigame/mom/second/";
        private const float BAR_LERP_SPEED = 10f;

        #region Serialized

        [Header("Visual Components")]
        [SerializeField]
        private MinigameProgressBar _bar;
        [SerializeField]
        private MomTalkingMinigame _game;

        [SerializeField]
        private CanvasGroup _fader;

        [SerializeField]
        private CanvasGroup _florenceMouth;

        [Comment("Loc key: minigame/mom/second/{?}")]
        [SerializeField]
        [Tooltip("Ensure this choice is displayed at least once in the minigame")]
        private string _importantKey;

        [Header("Audio")]
        [SerializeField]
        private FMODUnity.StudioEventEmitter _sfxAmbience;

        #endregion

        #region Private Properties

        private int _interactions;

        #endregion

        #region Puzzle 

        [Header("Puzzle")]
        [SerializeField]
        private int _requiredInteractions = 4;

        #endregion

        #region AbstractLevelFadedPanel Implementation

        protected override void Awake()
        {
            base.Awake();

            _game.OnInteractionEvent += OnInteraction;
            _florenceMouth.alpha = 0;

            // Relies on Level resolving to a FadedLevel during Awake, because the override is
            // registered on that level's ContentSequence.
            Level.ContentSequence.SetCustomOverride("phone", HandleTransitionHandler);
            // The fader starts fully opaque, and the phone transition fades it out.
            _fader.alpha = 1;
        }

        protected override void Start()
        {
            base.Start();

            // Ambience stays silent until the phone transition raises its volume.
            _sfxAmbience.SetParameter(VOLUME_PROPERTY, 0);
        }

        protected override void Update()
        {
            base.Update();

            // With the default 4 required, 2 interactions gives a target of 0.5, eased toward by
            // LocalDeltaTime * 10 of the gap each frame.
            _bar.Value = Mathf.Lerp(_bar.Value, _interactions / (float)_requiredInteractions, (LocalDeltaTime * BAR_LERP_SPEED));
        }

        protected override void OnPanelStart()
        {
            base.OnPanelStart();

            StartCoroutine(coroutine_Start());
        }

        #endregion

        #region Game Event Handling

        private void OnInteraction()
        {
            _interactions++;
            _bar.Pump();

            if (_interactions >= _requiredInteractions)
            {
                StartCoroutine(coroutine_Complete());
            }

            // With 4 required, this check runs right after the third interaction. If the key built
            // from KEY_FORMAT plus _importantKey has not been displayed, it is forced, so the key
            // can appear before the final interaction.
            if ((_interactions == _requiredInteractions - 1) && (_game.GetKeyDisplayCount(KEY_FORMAT + _importantKey) == 0))
                _game.ForceKey(KEY_FORMAT + _importantKey);

            _florenceMouth.alpha = 1;

            // Closes the mouth again 0.4 s later, so the mouth only flashes open for each
            // interaction.
            TimeDelayedCallback(0.4f, () =>
            {
                _florenceMouth.alpha = 0;
            });
        }

        #endregion

        #region Minigame Transitions

        private IEnumerator coroutine_Start()
        {
            yield return null;

            _bar.Show();
            _game.StartGame();
        }

        private IEnumerator coroutine_Complete()
        {
            _game.CompleteGame();

            yield return WaitForSeconds(0.5f);

            _bar.Hide();

            yield return WaitForSeconds(0.5f);

            CompleteContentNode();
        }

        #endregion

        #region Phone Transition

        /// <summary>
        /// Over one second, t runs from 0 to 1, the fader alpha goes from 1 to 0 and the ambience
        /// volume goes from 0 to 1. The final assignments set the end values exactly, because the
        /// loop exits before t reaches 1.
        /// </summary>
        private IEnumerator HandleTransitionHandler(ContentNode from, ContentNode to, System.Action<float> updateCallback)
        {
            float transitionDuration = 1;
            float startTime = Time.time;
            float endTime = startTime + transitionDuration;
            while (Time.time < endTime)
            {
                var t = Mathf.InverseLerp(startTime, endTime, Time.time);
                updateCallback(t);
                _fader.alpha = 1 - t;
                _sfxAmbience.SetParameter(VOLUME_PROPERTY, t);
                yield return null;
            }

            _fader.alpha = 0;
            _sfxAmbience.SetParameter(VOLUME_PROPERTY, 1);
        }

        #endregion
    }
}
