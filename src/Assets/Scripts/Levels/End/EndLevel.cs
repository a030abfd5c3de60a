/*
 * Drives the end level as a chain of content nodes: year card, title card, polaroids, make-art,
 * online store, clear desk and art show. Start wires button clicks, node completions and puzzle
 * events to handlers. Each handler moves the camera with a fade, crossfade or tween coroutine and
 * then starts or reveals the next node, so the order is set by which event each handler answers.
 * The coroutines share LevelUI's fader and crossfader, the LevelCamera singleton and the
 * _crossfadeTexture field. The music's progress parameter rises through 1, 2 and 3, and finishing
 * the art show fades to black and ends the level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Levels.Minigames.Shelf;
using Puzzles.Dream;

namespace Levels.End
{
    public class EndLevel : AbstractLevel
    {
        /// <summary>
        /// Vertical offset, in local units, from which the make-art node slides up into place when
        /// it appears.
        /// </summary>
        const float SCROLL_THRESHOLD = 0.2f;

        [Header("Panels")]
        [SerializeField] private EndLevelYearPanel _nodeYearCard;
        [SerializeField] private ContentNode _nodeTitleCard;
        [SerializeField] private ContentNode _nodeMakeArt;
        [SerializeField] private ContentNode _nodePolaroids;
        [SerializeField] private ContentNode _nodeOnlineStore;
        [SerializeField] private ContentNode _nodeClearDesk;
        [SerializeField] private ContentNode _nodeArtShow;
        [SerializeField] private ContentNode _nodeNewBoy;

        [Header("Scrollers")]
        [SerializeField] private ContentScroller _scrollerToOnlineStore;

        [Header("Buttons")]
        [SerializeField] private NavButton _buttonToPolaroids;
        [SerializeField] private NavButton _buttonMakeArt;
        [SerializeField] private NavButton _buttonOnlineStore;
        [SerializeField] private NavButton _buttonClearDesk;

        [Header("Camera Regions")]
        [SerializeField] private CameraRegionComponent _cameraRegionMakeArtZoom;
        [SerializeField] private CameraRegionComponent _cameraRegionOnlineStoreEnd;
        [SerializeField] private CameraRegionComponent _cameraRegionClearDeskPolaroid;
        [SerializeField] private CameraRegionComponent _cameraRegionClearDeskFlorence;
        [SerializeField] private CameraRegionComponent _cameraRegionClearDeskBox;

        [Header("Puzzles and Minigames")]
        [SerializeField] private Puzzles.Dream.DreamPuzzle _puzzleMakeArt;
        [SerializeField] private EndLevelPanelPolaroids _puzzlePolaroids;
        [SerializeField] private EndLevelPanelClearDesk _puzzleClearDesk;
        [SerializeField] private EndLevelPanelBox _puzzleClearDeskBox;
        [SerializeField] private EndLevelPanelArtShow _puzzleArtShow;
        [SerializeField] private EndLevelPanelNewBoy _puzzleNewBoy;

        [Header("Other references")]
        [SerializeField] private Transform _paintingsContainer;
        [SerializeField] private ShelfMinigameTray _tray;
        [SerializeField] private MoveFromTo[] _polaroidObjects;

        [Header("Music")]
        [SerializeField] FMODUnity.StudioEventEmitter _bgm;

        /// <summary>
        /// FMOD parameter on _bgm. It is set to 1 at the clear desk, to 2 when the small polaroid
        /// is touched and to 3 on the way to the art show.
        /// </summary>
        const string BGM_PROGRESS = "progress";

        /// <summary>
        /// Filled by OnCameraFrameCaptured. The crossfade coroutines set it to null first and poll
        /// until it is non-null, so null means a capture is still pending.
        /// </summary>
        RenderTexture _crossfadeTexture;
        /// <summary>
        /// The make-art puzzle's collider stays off until the zoom in coroutine_TransitionToMakeArt
        /// ends, so the puzzle can't be touched while the camera is still moving.
        /// </summary>
        Collider _makeArtCollider;

        protected override void Start()
        {
            base.Start();

            _buttonMakeArt.OnClickEvent += OnMakeArtButtonPressed;
            _buttonOnlineStore.OnClickEvent += OnOnlineStoreButtonPressed;
            _buttonClearDesk.OnClickEvent += OnClearDeskButtonPressed;
            _buttonToPolaroids.OnClickEvent += OnIntroButtonPressed;

            _nodeYearCard.OnCompleteEvent += OnYearCardComplete;
            _nodeMakeArt.OnCompleteEvent += OnMakeArtNodeComplete;
            _nodePolaroids.OnCompleteEvent += OnPolaroidsNodeComplete;

            _puzzleMakeArt.OnPuzzleCompleteEvent += OnMakeArtPuzzleComplete;
            _puzzlePolaroids.OnPanelComplete += OnPolaroidPuzzlesComplete;
            _puzzleClearDesk.OnPolaroidTouchedEvent += OnPolaridTouched;
            _puzzleArtShow.OnPanelComplete += OnArtShowComplete;

            // Only the year card is live at the start. The buttons, make-art node, tray, online
            // store and paintings below are hidden or inactive until their stage comes.
            LevelCamera.Instance.SetDelayed(_nodeYearCard.CameraRegion);

            _buttonMakeArt.SetStateImmediate(NavButtonState.Hidden);
            _buttonClearDesk.SetStateImmediate(NavButtonState.Hidden);

            _nodeMakeArt.gameObject.SetActive(false);
            _tray.gameObject.SetActive(false);
            _nodeOnlineStore.gameObject.SetActive(false);
            _paintingsContainer.gameObject.SetActive(false);
            _buttonToPolaroids.SetStateImmediate(NavButtonState.Hidden);

            _makeArtCollider = _puzzleMakeArt.GetComponentInChildren<Collider>();
            _makeArtCollider.enabled = false;
        }

        /// <summary>
        /// Each S key press skips one stage. It completes the first node that isn't Complete, in
        /// the order polaroids, make art, online store, clear desk, art show. It then cancels this
        /// component's running coroutines, so no pending transition can move the camera afterwards,
        /// and sets up the following stage directly.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (Input.GetKeyDown(KeyCode.S))
            {
                if (_nodePolaroids.CurrentState != ContentNode.State.Complete)
                {
                    _nodePolaroids.CompleteNode();
                    StopAllCoroutines();
                    FrameDelayedCallback(() =>
                    {
                        LevelCamera.Instance.Set(_cameraRegionMakeArtZoom.region);
                        _puzzleMakeArt.StartPuzzle();
                    });
                }
                else if (_nodeMakeArt.CurrentState != ContentNode.State.Complete)
                {
                    _nodeMakeArt.CompleteNode();
                    StopAllCoroutines();
                    FrameDelayedCallback(() =>
                    {
                        LevelCamera.Instance.Set(_nodeOnlineStore.CameraRegion);
                        _nodeOnlineStore.gameObject.SetActive(true);
                        _scrollerToOnlineStore.SetInput(true);
                    });
                }
                else if (_nodeOnlineStore.CurrentState != ContentNode.State.Complete)
                {
                    _nodeOnlineStore.CompleteNode();
                    StopAllCoroutines();
                    FrameDelayedCallback(() =>
                    {
                        LevelCamera.Instance.Set(_nodeClearDesk.CameraRegion);
                        _nodeClearDesk.StartNode();
                        _scrollerToOnlineStore.StopImmediate();
                    });
                }
                else if (_nodeClearDesk.CurrentState != ContentNode.State.Complete)
                {
                    _nodeClearDesk.CompleteNode();
                    StopAllCoroutines();
                    LevelCamera.Instance.Set(_nodeArtShow.CameraRegion);
                    _nodeArtShow.StartNode();
                    _tray.IsVisible = false;
                    _tray.gameObject.SetActive(false);
                }
                else if (_nodeArtShow.CurrentState != ContentNode.State.Complete)
                {
                    _nodeArtShow.CompleteNode();
                    StopAllCoroutines();
                    // The art show panel runs its own coroutines, which this component's
                    // StopAllCoroutines doesn't reach, so they are stopped separately.
                    _puzzleArtShow.StopAllCoroutines();
                    LevelCamera.Instance.Set(_nodeNewBoy.CameraRegion);
                    _nodeNewBoy.StartNode();
                }
            }
        }

        private void OnMakeArtPuzzleComplete(AbstractPuzzle completedPuzzle)
        {
            _nodeMakeArt.CompleteNode();
        }
        private void OnPolaroidPuzzlesComplete()
        {
            _nodePolaroids.CompleteNode();
        }

        /// <summary>
        /// Touching the small polaroid starts a three-step sequence: large polaroid, then Florence
        /// panel, then box. Each step is armed by a touch on the previous one.
        /// </summary>
        private void OnPolaridTouched()
        {
            StartCoroutine(coroutine_TransitionToLargePolaroid());
            _bgm.SetParameter(BGM_PROGRESS, 2f);
        }

        private void OnLargePolaroidTouched(TouchInfo touch)
        {
            // Unsubscribes first so that one touch advances only one step.
            TouchInputManager.Instance.OnTouchBeginEvent -= OnLargePolaroidTouched;
            StartCoroutine(coroutine_CrossfadeTransition(_cameraRegionClearDeskFlorence.region, 1f));
            // The next touch handler is added only after 2 s, longer than the 1 s fade, so a quick
            // touch can't skip the Florence panel.
            TimeDelayedCallback(2f, () =>
            {
                TouchInputManager.Instance.OnTouchBeginEvent += OnFlorencePanelTouched;
            });
        }

        private void OnFlorencePanelTouched(TouchInfo touch)
        {
            TouchInputManager.Instance.OnTouchBeginEvent -= OnFlorencePanelTouched;
            StartCoroutine(coroutine_CrossfadeTransition(_cameraRegionClearDeskBox.region, 1f));
            _puzzleClearDeskBox.ContentNode.StartNode();
        }

        private void OnArtShowComplete()
        {
            StartCoroutine(coroutine_TransitionEnd());
        }

        /// <summary>
        /// The fade covers the screen for 1 s, switches to the polaroids region, then uncovers it
        /// for 1 s. The node starts after 1 s, just as the screen is fully covered.
        /// </summary>
        private void OnIntroButtonPressed()
        {
            StartCoroutine(coroutine_FadeTransition(_nodePolaroids.CameraRegion, 1));
            TimeDelayedCallback(1, _nodePolaroids.StartNode);
        }

        private void OnMakeArtButtonPressed()
        {
            StartCoroutine(coroutine_TransitionToMakeArtEnd());
            _puzzleMakeArt.DisableCollider();
        }

        /// <summary>
        /// The scroller is stopped here at once, and coroutine_FadeTransition stops it again while
        /// the screen is covered.
        /// </summary>
        private void OnOnlineStoreButtonPressed()
        {
            StartCoroutine(coroutine_FadeTransition(_nodeClearDesk.CameraRegion, 1));
            _nodeClearDesk.StartNode();
            _bgm.SetParameter(BGM_PROGRESS, 1f);
            _scrollerToOnlineStore.StopImmediate();
        }
        private void OnClearDeskButtonPressed()
        {
            StartCoroutine(coroutine_TransitionToArtShow());
            _bgm.SetParameter(BGM_PROGRESS, 3f);
        }

        /// <summary>
        /// Fades to the title card, then reveals the polaroids button after 2 s, once the 1 s fade
        /// out and 1 s fade back have both finished.
        /// </summary>
        private void OnYearCardComplete()
        {
            StartCoroutine(coroutine_FadeTransition(_nodeTitleCard.CameraRegion, 1));
            TimeDelayedCallback(2, () =>
            {
                _buttonToPolaroids.SetState(NavButtonState.Visible);
            });
        }

        /// <summary>
        /// Reveals the button that leaves make-art and activates the paintings and the online store
        /// node. The scroller toward the store only gets input later, in
        /// coroutine_TransitionToMakeArtEnd.
        /// </summary>
        private void OnMakeArtNodeComplete()
        {
            _buttonMakeArt.SetState(NavButtonState.Visible);
            _paintingsContainer.gameObject.SetActive(true);
            _nodeOnlineStore.gameObject.SetActive(true);
        }

        /// <summary>
        /// The make-art node is started at once, while its slide-in and camera move play out in the
        /// coroutine.
        /// </summary>
        private void OnPolaroidsNodeComplete()
        {
            StartCoroutine(coroutine_TransitionToMakeArt());
            _nodeMakeArt.StartNode();
        }

        /// <summary>
        /// Callback for LevelCameraSnapshotRenderer. Storing the texture ends the polling loops in
        /// the crossfade coroutines.
        /// </summary>
        private void OnCameraFrameCaptured(RenderTexture texture)
        {
            _crossfadeTexture = texture;
        }


        private void SetBGMVolume(float volume)
        {
            _bgm.SetParameter("volume", volume);
        }

        /// <summary>
        /// Waits 1 s, activates the make-art node and slides it up by SCROLL_THRESHOLD over 1 s.
        /// Meanwhile the camera pans on y to the zoom region's centre over 3 s, from 1 s to 4 s.
        /// The z zoom starts at 1.5 s and runs 3.5 s, so pan and zoom overlap. The whole move ends
        /// 5 s after the call, when the puzzle collider is enabled.
        /// </summary>
        private IEnumerator coroutine_TransitionToMakeArt()
        {
            yield return new WaitForSeconds(1);
            _nodeMakeArt.gameObject.SetActive(true);
            Easing.TweenLocalPosition(
                _nodeMakeArt.transform,
                _nodeMakeArt.transform.localPosition + Vector3.down * SCROLL_THRESHOLD,
                _nodeMakeArt.transform.localPosition,
                1,
                Easing.Type.QuadOut
            );
            // Captured once before the pan begins, so every frame of the tween lerps from the same
            // start y.
            CameraRegion start = new CameraRegion(LevelCamera.Instance.CurrentRegion);
            Easing.TweenValue(0, 1, 3, Easing.Type.QuadInOut, (float t) =>
            {
                LevelCamera.Instance.transform.SetLocalPosition(y: Mathf.Lerp(start.Center.y, _cameraRegionMakeArtZoom.region.Center.y, t));
            });
            yield return new WaitForSeconds(.5f);
            yield return StartCoroutine(coroutine_LerpCameraZoom(_nodeMakeArt.CameraRegion, _cameraRegionMakeArtZoom.region, 3.5f, Easing.Type.QuadInOut));
            _makeArtCollider.enabled = true;
        }

        /// <summary>
        /// Zooms back out from the close-up to the make-art framing over 2 s, then lets the player
        /// scroll on toward the online store.
        /// </summary>
        private IEnumerator coroutine_TransitionToMakeArtEnd()
        {
            _buttonMakeArt.SetState(NavButtonState.Hidden);
            yield return StartCoroutine(coroutine_LerpCamera(_cameraRegionMakeArtZoom.region, _nodeMakeArt.CameraRegion, 2f, Easing.Type.QuadOut));
            _scrollerToOnlineStore.SetInput(true);
        }

        /// <summary>
        /// All polaroid objects move together for 2.5 s, and the wait matches that duration. Then
        /// the current view is captured and laid over the screen at full alpha. The camera jumps to
        /// the large polaroid region underneath, and the overlay fades over 3 s so the jump isn't
        /// seen.
        /// </summary>
        private IEnumerator coroutine_TransitionToLargePolaroid()
        {
            foreach (MoveFromTo moveObject in _polaroidObjects)
            {
                StartCoroutine(moveObject.coroutine_Show(2.5f, Easing.Type.SineOut));
            }
            yield return new WaitForSeconds(2.5f);
            // Cleared so the loop below waits for this capture, not for a texture left over from
            // an earlier one.
            _crossfadeTexture = null;
            LevelCameraSnapshotRenderer.Instance.OnFrameCapturedEvent += OnCameraFrameCaptured;
            LevelCameraSnapshotRenderer.Instance.CaptureFrame();
            while (_crossfadeTexture == null)
            {
                yield return null;
            }
            LevelUI.Instance.SetCrossfaderAlpha(1f);
            LevelUI.Instance.SetCrossfaderImage(_crossfadeTexture);
            _puzzleClearDesk.HideTray();
            LevelCamera.Instance.Set(_cameraRegionClearDeskPolaroid.region);
            yield return Easing.TweenValue(1, 0, 3, Easing.Type.Linear, LevelUI.Instance.SetCrossfaderAlpha);
            // Touch input for the next step is armed only after the 3 s fade has ended.
            TouchInputManager.Instance.OnTouchBeginEvent += OnLargePolaroidTouched;
        }

        private IEnumerator coroutine_TransitionToArtShow()
        {
            yield return StartCoroutine(coroutine_FadeTransition(_nodeArtShow.CameraRegion, 1));
            _nodeArtShow.StartNode();
        }

        /// <summary>
        /// Music volume and the black fader both run over 4 s, but only the fader is awaited. The
        /// screen then stays black for 1 s before CompleteLevel.
        /// </summary>
        private IEnumerator coroutine_TransitionEnd()
        {
            LevelUI.Instance.SetFaderColor(Color.black);
            Easing.TweenValue(1, 0, 4, Easing.Type.Linear, SetBGMVolume);
            yield return Easing.TweenValue(0, 1, 4, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
            yield return new WaitForSeconds(1);
            CompleteLevel();
        }

        /// <summary>
        /// Takes twice time in total, for example 2 s for a time of 1. The camera switch and the
        /// scroller stop happen while the fader is fully opaque.
        /// </summary>
        private IEnumerator coroutine_FadeTransition(CameraRegion to, float time)
        {
            yield return Easing.TweenValue(0, 1, time, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
            _scrollerToOnlineStore.StopImmediate();
            LevelCamera.Instance.Set(to);
            yield return Easing.TweenValue(1, 0, time, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
        }

        /// <summary>
        /// Uses the same capture-then-fade steps as coroutine_TransitionToLargePolaroid. The
        /// snapshot covers the screen while the camera jumps to the target region, then its alpha
        /// goes from 1 to 0 over time.
        /// </summary>
        private IEnumerator coroutine_CrossfadeTransition(CameraRegion to, float time)
        {
            _crossfadeTexture = null;
            LevelCameraSnapshotRenderer.Instance.OnFrameCapturedEvent += OnCameraFrameCaptured;
            LevelCameraSnapshotRenderer.Instance.CaptureFrame();
            while (_crossfadeTexture == null)
            {
                yield return null;
            }
            Debug.Log("Crossfading");
            LevelUI.Instance.SetCrossfaderAlpha(1f);
            LevelUI.Instance.SetCrossfaderImage(_crossfadeTexture);
            LevelCamera.Instance.Set(to);
            yield return Easing.TweenValue(1, 0, time, Easing.Type.Linear, LevelUI.Instance.SetCrossfaderAlpha);
        }


        /// <summary>
        /// Eases the camera between two regions by elapsed time: started at 10 s with time 2, at 11
        /// s t is 0.5 before easing. The loop exits before t reaches 1, so Set(to) puts the camera
        /// on the exact end region.
        /// </summary>
        private IEnumerator coroutine_LerpCamera(CameraRegion from, CameraRegion to, float time, Easing.Type ease)
        {
            float startTime = Time.time;
            float endTime = startTime + time;

            while (Time.time < endTime)
            {
                float t = Mathf.InverseLerp(startTime, endTime, Time.time);
                LevelCamera.Instance.Lerp(from, to, Easing.Ease(ease, 0, 1, t));
                yield return null;
            }
            LevelCamera.Instance.Set(to);
        }

        /// <summary>
        /// Moves only the camera's local z, between the perspective distances of the two regions,
        /// and leaves x and y to other tweens. InverseLerp clamps t to 0..1, so the unclamped lerp
        /// stays between the two distances.
        /// </summary>
        private IEnumerator coroutine_LerpCameraZoom(CameraRegion from, CameraRegion to, float time, Easing.Type ease)
        {
            float startTime = Time.time;
            float endTime = startTime + time;

            while (Time.time < endTime)
            {
                float t = Mathf.InverseLerp(startTime, endTime, Time.time);
                LevelCamera.Instance.Camera.transform.SetLocalPosition(z: Mathf.LerpUnclamped(from.GetPerspectiveDistance(LevelCamera.Instance.Camera), to.GetPerspectiveDistance(LevelCamera.Instance.Camera), t));
                yield return null;
            }
        }
    }
}
