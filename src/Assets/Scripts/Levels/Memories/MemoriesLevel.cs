/*
 * Runs the memories level as a chain of stages, each started by an event from the stage before it:
 * intro strip, kid caption, art puzzles, midtro, math puzzles, math list, window, clock timeline
 * and outro. Start subscribes to the buttons, puzzles and child components. Their handlers start
 * coroutines that pan or cut the camera through LevelCamera, and that cover the cut with LevelUI's
 * fader, before starting the next piece. _levelState and _currentPuzzleIndex are shared by the
 * puzzle handlers to decide which array the next completion belongs to. Music moves between five
 * FMOD emitters by tweening a volume parameter, so each stage's track fades into the next.
 */
using System.Collections;
using System.Linq;
using Puzzles.Art;
using Systems.DialogueBox;
using UnityEngine;

namespace Levels.Memories
{
    public class MemoriesLevel : AbstractLevel
    {
        /// <summary>
        /// Only Art and Math are checked in OnPuzzleComplete; Art is the default value of
        /// _levelState, so the level begins in that state.
        /// </summary>
        public enum State { Art, Midtro, Math }

        /// <summary>
        /// Parameter names passed to SetParameter on the FMOD emitters; they must match the names
        /// in the emitters' events.
        /// </summary>
        private const string BGM_PROGRESS = "progress";
        private const string BGM_VOLUME = "volume";

        /// <summary>
        /// Fader tint used only for the cut into the first art puzzle; the other fades use white.
        /// </summary>
        private readonly Color FADE_COLOR = new Color32(195, 255, 255, 255);

        [Header("1. Intro Strip references")]
        [SerializeField] private CameraRegionComponent _introCameraRegion;
        [SerializeField] private ContentScroller _introScroller;
        [SerializeField] private NavButton _firstIntroButton;
        
        [Header("2. Kid Florence references")]
        [SerializeField] private CameraRegionComponent _kidCameraRegion;
        [SerializeField] private CanvasGroup _kidCaption;
        [SerializeField] private NavButton _secondIntroButton;
        
        [Header("3-4. Art references")]
        [SerializeField] private AbstractPuzzle[] _artPuzzles;
        [SerializeField] private MemoriesLevelRenderCamera _butterflyRenderCamera;

        [Header("5. Mum Midtro references")]
        [SerializeField] private MemoriesLevelMidtro _midtro;

        [Header("6. Math references")]
        [SerializeField] private AbstractPuzzle[] _mathPuzzles;
        [SerializeField] private MemoriesLevelMathList _mathList;

        [Header("7. Window references")]
        [SerializeField] private CameraRegionComponent _windowCameraRegion;
        [SerializeField] private NavButton _windowButton;

        [Header("8. Clock references")]
        [SerializeField] private MemoriesLevelTimelineController _clockTimeline;

        [Header("9. Outro references")]
        [SerializeField] private CameraRegionComponent _outroCameraRegion;
        [SerializeField] private ContentScroller _outroScroller;
        [SerializeField] private NavButton _endLevelButton;
        [SerializeField] private MeshRenderer _butterflyRenderer;

        [Header("Audio")] 
        [SerializeField] private FMODUnity.StudioEventEmitter _bgmIntro;
        [SerializeField] private FMODUnity.StudioEventEmitter _bgmCollage;
        [SerializeField] private FMODUnity.StudioEventEmitter _bgmMath;
        [SerializeField] private FMODUnity.StudioEventEmitter _bgmClock;
        [SerializeField] private FMODUnity.StudioEventEmitter _bgmOutro;

        
        /// <summary>
        /// Index into whichever puzzle array matches _levelState; it starts at 0, matching the
        /// second intro button opening _artPuzzles[0].
        /// </summary>
        private int _currentPuzzleIndex;
        private State _levelState;

        protected override void Start()
        {
            base.Start();

            // One handler serves both arrays, and _levelState decides which array the incremented
            // index refers to.
            foreach (var puzzle in _artPuzzles.Concat(_mathPuzzles))
            {
                puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
            }
            
            _secondIntroButton.SetStateImmediate(NavButtonState.Hidden);
            _windowButton.SetStateImmediate(NavButtonState.Hidden);

            _kidCaption.alpha = 0f;
            
            _firstIntroButton.OnClickEvent += OnFirstIntroButtonClick;
            _secondIntroButton.OnClickEvent += OnSecondIntroButtonClick;

            _midtro.OnCompleteEvent += OnMidtroComplete;
            _mathList.OnCameraFadeOut += OnMathListComplete;
            
            _windowButton.OnClickEvent += OnWindowButtonClick;
            
            _clockTimeline.OnTimelineComplete += OnTimelineComplete;
            
            _endLevelButton.OnClickEvent += OnEndLevelButtonClick;

            _clockTimeline.OnTimelinePanelChanged += OnTimelinePanelChanged;

            LevelCamera.Instance.SetDelayed(_introCameraRegion.region);
        }

        protected override void Update()
        {
            base.Update();
        }

        private void OnWindowButtonClick()
        {
            StartCoroutine(coroutine_TransitionToClock(0.5f, 2, Easing.Type.SineInOut));
        }

        private void OnFirstIntroButtonClick()
        {
            StartCoroutine(coroutine_TransitionToKid(0.5f, 1f, 1f));
        }

        private void OnSecondIntroButtonClick()
        {
            StartCoroutine(coroutine_TransitionToFirstPuzzle(_artPuzzles[0], 0.5f, 1, 0.5f));
        }

        /// <summary>
        /// The index is incremented before the check, so it names the next puzzle: with three art
        /// puzzles, completions move it to 1 and 2, and the third makes it 3, which is not below
        /// the length and starts the midtro. In the Midtro state neither branch runs, so only the
        /// index changes.
        /// </summary>
        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            _currentPuzzleIndex++;

            if (_levelState == State.Art)
            {
                if (_currentPuzzleIndex < _artPuzzles.Length)
                {
                    StartCoroutine(coroutine_TransitionToPuzzle(_artPuzzles[_currentPuzzleIndex], 1, 2f, Easing.Type.SineInOut));
                }
                else
                {
                    StartCoroutine(coroutine_TransitionToMidtro(1, 2f, Easing.Type.SineInOut));

                    _levelState = State.Midtro;
                
                    // After FrameDelayedCallback with a count of 10, the butterfly mesh gets a
                    // copy of its material whose main texture is the render camera's
                    // RenderTexture, so the mesh shows what that camera renders.
                    FrameDelayedCallback(10, () =>
                    {
                        _butterflyRenderer.material = new Material(_butterflyRenderer.material);
                        _butterflyRenderer.material.mainTexture = _butterflyRenderCamera.RenderTexture;
                    });
                }
            }
            else if (_levelState == State.Math)
            {
                if (_currentPuzzleIndex < _mathPuzzles.Length)
                {
                    StartCoroutine(coroutine_TransitionToPuzzle(_mathPuzzles[_currentPuzzleIndex], 1, 1f, Easing.Type.SineInOut));
                }
                else
                {
                    // The index is left past the end; the list's event later leads on to the
                    // window button.
                    _mathList.Show();
                }
            }
        }

        private void OnMidtroComplete()
        {
            // The index is reset so it counts through _mathPuzzles, and the state must be Math
            // before any math puzzle completes or the completion would be read as an art one.
            _currentPuzzleIndex = 0;
            _levelState = State.Math;
            StartCoroutine(coroutine_TransitionToPuzzle(_mathPuzzles[_currentPuzzleIndex], 1, 2f, Easing.Type.SineInOut));
        }

        private void OnMathListComplete()
        {
            StartCoroutine(coroutine_MathListComplete());
        }

        private void OnTimelineComplete()
        {
            StartCoroutine(coroutine_TransitionToOutro(1f, 2, 1f));
        }

        private void OnEndLevelButtonClick()
        {
            // ButterflyTexture is only filled once the render camera has captured a frame, which
            // it does when its art puzzle completes.
            CollageData.Data.SaveCollageImageTexture(_butterflyRenderCamera.ButterflyTexture);

            CompleteLevel();
        }
        
        /// <summary>
        /// The timeline's panel value drives the clock music's progress parameter;
        /// coroutine_TransitionToOutro later tweens the same parameter from 2 to 3.
        /// </summary>
        private void OnTimelinePanelChanged(float panel)
        {
            _bgmClock.SetParameter(BGM_PROGRESS, panel);
        }

        private void FadeAudioIn(FMODUnity.StudioEventEmitter audio, float time)
        {
            audio.Play();
            // Starts the event, then raises its volume parameter from 0 to 1 over time with an
            // ease-out.
            Easing.TweenValue(0, 1f, time, Easing.Type.QuadOut, value => audio.SetParameter(BGM_VOLUME, value));
        }

        private void FadeAudioOut(FMODUnity.StudioEventEmitter audio, float time)
        {
            // The volume always starts from 1 whatever its current value, and the emitter is
            // stopped in the tween's completion callback.
            Easing.TweenValue(1f, 0f, time, Easing.Type.QuadIn, value => audio.SetParameter(BGM_VOLUME, value), audio.Stop);
        }

        private IEnumerator coroutine_TransitionToKid(float delay, float time, float wait)
        {
            yield return new WaitForSeconds(delay);
            
            // Input to the strip is turned off before the fade, and the strip is only halted with
            // StopImmediate once the fader is fully opaque.
            _introScroller.SetInput(false);
            
            LevelUI.Instance.SetFaderColor(Color.white);
            
            // Spans both the fade and the hold: with the click's values of 1 and 1, the intro
            // music fades over 2 seconds while the screen turns white and stays white.
            FadeAudioOut(_bgmIntro, time + wait);
            
            yield return Easing.TweenValue(0, 1f, time, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
            
            _introScroller.StopImmediate();
            
            // The camera cut happens while the fader is at full alpha, so the jump is hidden.
            LevelCamera.Instance.Set(_kidCameraRegion.region);
            
            yield return new WaitForSeconds(wait);

            FadeAudioIn(_bgmCollage, time);
            
            // The fader clearing and the caption fading in are yielded one after the other; with
            // the click's values the button appears about 4.5 seconds after the click.
            yield return Easing.TweenValue(1f, 0, time, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
            yield return Easing.TweenValue(0f, 1f, time, Easing.Type.Linear, value => _kidCaption.alpha = value);

            _secondIntroButton.SetState(NavButtonState.Visible);
        }

        private IEnumerator coroutine_TransitionToFirstPuzzle(AbstractPuzzle puzzle, float delay, float time, float wait)
        {
            LevelUI.Instance.SetFaderColor(FADE_COLOR);
            
            yield return new WaitForSeconds(delay);
            
            yield return Easing.TweenValue(0f, 1f, time, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
            
            // The cut to the puzzle region happens under full cover, and the puzzle starts only
            // after the fader has cleared.
            LevelCamera.Instance.Set(puzzle.CameraRegion);
            
            yield return new WaitForSeconds(wait);
            
            yield return Easing.TweenValue(1f, 0, time, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
            
            puzzle.StartPuzzle();
        }

        private IEnumerator coroutine_TransitionToPuzzle(AbstractPuzzle puzzle, float delay, float time, Easing.Type ease)
        {
            yield return new WaitForSeconds(delay);
            
            var startRegion = LevelCamera.Instance.CurrentRegion;
            var endRegion = puzzle.CameraRegion;

            // The pan runs between the region at its start and the puzzle's region, easing
            // normalised time: with time 2, one second in gives an InverseLerp of 0.5 before
            // easing.
            var startTime = Time.time;
            var endTime = startTime + time;

            while (Time.time < endTime)
            {
                var lerp = Mathf.InverseLerp(startTime, endTime, Time.time);
                LevelCamera.Instance.Lerp(startRegion, endRegion, Easing.Ease(ease, 0f, 1f, lerp));
                yield return null;
            }
            
            // The loop exits once Time.time reaches endTime without drawing a final step, so Set
            // places the camera exactly on the end region before the puzzle starts.
            LevelCamera.Instance.Set(endRegion);
            
            puzzle.StartPuzzle();
        }

        private IEnumerator coroutine_TransitionToMidtro(float delay, float time, Easing.Type ease)
        {
            yield return new WaitForSeconds(delay);
            
            var startRegion = LevelCamera.Instance.CurrentRegion;
            var endRegion = _midtro.CameraRegion;

            var startTime = Time.time;
            var endTime = startTime + time;

            while (Time.time < endTime)
            {
                var lerp = Mathf.InverseLerp(startTime, endTime, Time.time);
                // Unlike the other pans, each step waits for the end of the frame before moving
                // the camera, then yields another frame.
                yield return new WaitForEndOfFrame();
                LevelCamera.Instance.Lerp(startRegion, endRegion, Easing.Ease(ease, 0f, 1f, lerp));
                yield return null;
            }
            
            LevelCamera.Instance.Set(endRegion);
            _midtro.StartAnimation();

            // The music swap waits 2 seconds after the midtro animation starts; collage fades out
            // and math fades in over the pan's duration.
            yield return new WaitForSeconds(2f);
            
            FadeAudioOut(_bgmCollage, time);
            FadeAudioIn(_bgmMath, time);
        }

        private IEnumerator coroutine_TransitionToClock(float delay, float time, Easing.Type ease)
        {
            yield return new WaitForSeconds(delay);
            
            var startRegion = LevelCamera.Instance.CurrentRegion;
            var endRegion = _clockTimeline.CameraRegion;

            var startTime = Time.time;
            var endTime = startTime + time;
            
            // Math music fades over the pan; the clock music starts only after the camera arrives
            // and the timeline is shown.
            FadeAudioOut(_bgmMath, time);
            
            while (Time.time < endTime)
            {
                var lerp = Mathf.InverseLerp(startTime, endTime, Time.time);
                LevelCamera.Instance.Lerp(startRegion, endRegion, Easing.Ease(ease, 0f, 1f, lerp));
                yield return null;
            }
            
            LevelCamera.Instance.Set(endRegion);
            _clockTimeline.Show();
            FadeAudioIn(_bgmClock, 0.5f);
        }

        private IEnumerator coroutine_MathListComplete()
        {
            yield return new WaitForSeconds(2f);
            _windowButton.SetState(NavButtonState.Visible);
        }

        private IEnumerator coroutine_TransitionToOutro(float delay, float time, float wait)
        {
            LevelUI.Instance.SetFaderColor(Color.white);
            
            yield return new WaitForSeconds(delay);

            // Not yielded: the clock's progress parameter is pushed from 2 to 3 and the emitter is
            // stopped on completion, while the coroutine moves on to the fader.
            Easing.TweenValue(2f, 3f, time, Easing.Type.QuadIn, value => _bgmClock.SetParameter(BGM_PROGRESS, value), _bgmClock.Stop);
            
            yield return Easing.TweenValue(0, 1f, time, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
            
            LevelCamera.Instance.Set(_outroCameraRegion.region);
            
            FadeAudioIn(_bgmOutro, time);
            
            yield return new WaitForSeconds(wait);

            yield return Easing.TweenValue(1f, 0, time, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
            
            // Scroller input is only given back once the fader has cleared.
            _outroScroller.SetInput(true);
        }
    }
}
