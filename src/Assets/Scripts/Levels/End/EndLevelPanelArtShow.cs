/*
 * Runs the art show panel. When its content node starts, a camera button fades in. The first click
 * after the node leaves Waiting plays a white flash and pans the camera to the first frame; after
 * that, Update moves the camera along x toward the current frame. Each frame's completion points
 * the camera at the next frame and enables its collider. After the last frame the camera zooms to
 * _zoomDistance over 10 s, and an end button appears whose click raises OnPanelComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.End
{
    [RequireComponent(typeof(ContentNode))]
    public class EndLevelPanelArtShow : AbstractMonoBehaviour
    {
        [SerializeField] EndLevelPanelArtShowFrame[] _frames;
        [SerializeField] ArrivalBehaviour _cameraMove;
        [SerializeField] UISimpleButton _cameraButton;
        [SerializeField] NavButton _endButton;
        [SerializeField] float _zoomDistance;

        [Header("Audio")]
        [SerializeField] FMODUnity.StudioEventEmitter _sfxCamera;

        /// <summary>
        /// Index of the frame the player must press next. It equals _frames.Length once every frame
        /// is done.
        /// </summary>
        int _currentFrameIndex;
        ContentNode _contentNode;
        /// <summary>
        /// The x position that Update passes to _cameraMove each frame while _enabled is true.
        /// </summary>
        float _targetPosition;

        /// <summary>
        /// True from the end of the flash pan until the final zoom ends. While it is false, Update
        /// leaves the camera alone.
        /// </summary>
        bool _enabled;
        bool _photoTaken;
        public System.Action OnPanelComplete;

        protected override void Start()
        {
            base.Start();
            foreach (var frame in _frames)
            {
                frame.OnCompleteEvent += OnFrameComplete;
            }
            _contentNode = GetComponent<ContentNode>();
            _contentNode.OnStartEvent += OnContentNodeStart;
            _cameraButton.OnClickEvent += OnPhotoButtonClick;
            _endButton.OnClickEvent += OnEndButtonClick;
            // Fading to alpha 0 over 0 s hides the button at once, until OnContentNodeStart fades
            // it in.
            _cameraButton.GetComponent<Image>().CrossFadeAlpha(0f, 0f, true);
            _endButton.SetStateImmediate(NavButtonState.Hidden);
        }

        protected override void Update()
        {
            base.Update();

            if (!_enabled)
            {
                return;
            }

            LevelCamera.Instance.transform.SetLocalPosition(x: _cameraMove.UpdatePosition(_targetPosition));
        }


        private void OnContentNodeStart()
        {
            _cameraButton.GetComponent<Image>().CrossFadeAlpha(1f, 1f, true);
        }

        private void OnFrameComplete()
        {
            // With 3 frames, the third completion makes the index 3. That starts the end animation
            // instead of SetFrame, which would index past the array.
            _currentFrameIndex++;
            if (_currentFrameIndex >= _frames.Length)
            {
                StartCoroutine(coroutine_EndAnimation());
            }
            else
            {
                SetFrame(_currentFrameIndex);
            }
        }

        private void OnPhotoButtonClick()
        {
            // Ignored before the node has started and after the first photo, so the flash sequence
            // runs only once.
            if (_contentNode.CurrentState == ContentNode.State.Waiting || _photoTaken)
            {
                return;
            }
            _photoTaken = true;
            StartCoroutine(coroutine_CameraFlash());
            _sfxCamera.Play();
        }

        private void OnEndButtonClick()
        {
            OnPanelComplete?.Invoke();
        }

        private void SetFrame(int index)
        {
            _targetPosition = _frames[index].CameraRegion.Position.x;
            _frames[index].EnableCollider();
        }

        IEnumerator coroutine_CameraFlash()
        {
            _cameraButton.GetComponent<Image>().CrossFadeAlpha(0f, 1f, true);
            LevelUI.Instance.SetFaderColor(Color.white);
            yield return Easing.TweenValue(0, 1, .2f, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
            yield return Easing.TweenValue(1, 0, 2, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
            // Pans from wherever the camera is to frame 0 over 2 s. _cameraMove.Override is then
            // given the camera's actual x before following begins.
            CameraRegion start = LevelCamera.Instance.CurrentRegion;
            CameraRegion end = _frames[0].CameraRegion;
            yield return Easing.TweenValue(0, 1, 2f, Easing.Type.SineInOut, (float t) =>
            {
                LevelCamera.Instance.Lerp(start, end, t);
            });
            _enabled = true;
            _cameraMove.Override(LevelCamera.Instance.transform.position.x);
            // _currentFrameIndex is still 0 here, because frames can't be pressed before their
            // collider is enabled.
            SetFrame(_currentFrameIndex);
        }

        IEnumerator coroutine_EndAnimation()
        {
            var start = LevelCamera.Instance.DistanceZoom;
            var end = _zoomDistance;

            yield return Easing.TweenValue(0, 1, 10f, Easing.Type.SineInOut, (float t) =>
            {
                LevelCamera.Instance.DistanceZoom = Mathf.Lerp(start, end, t);
            });
            
            _endButton.SetState(NavButtonState.Visible);

            // Following stops only after the zoom, so the camera keeps tracking while it zooms.
            _enabled = false;
        }
    }
}
