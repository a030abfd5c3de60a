/*
 * Runs the room-tidying panel. When the content node starts, the nav button is anchored to the
 * bottom centre of the camera, the music's progress parameter ramps from 0 to 1, and the camera
 * eases over two seconds from the node's region to a zoomed-in region before zoom-pan control is
 * enabled. Update polls every child room object each frame until all report IsClean or S is
 * pressed. It then disables zoom-pan and eases the camera back to the node's region, after which
 * the nav button appears. Clicking it completes the node and lowers the music volume from 1 to 0.5
 * over four seconds.
 */
namespace Levels.Inspiration {

	using UnityEngine;
	using System.Collections;
  using FMODUnity;

  [RequireComponent(typeof(ContentNode))]
  public class InspirationLevelRoomPanel : AbstractMonoBehaviour {

    private const string VOLUME_PROPERTY = "volume";
    private const string PROGRESS_PROPERTY = "progress";

    [SerializeField]
    private NavButton _navButton = null;
    [SerializeField]
    private CameraZoomPanController _zoomPanController = null;
    [SerializeField]
    private CameraRegionComponent _zoomInCameraRegion = null;
    [SerializeField]
    private CameraRegionComponent _cameraRegionComplete = null;
    
    [SerializeField]
    private StudioEventEmitter _bgm = null;

    private ContentNode _contentNode;
    private bool _isComplete;

    private InspirationLevelRoomObject[] _objects;

    protected override void Awake() {
      base.Awake();

      _contentNode = GetComponent<ContentNode>();
      _contentNode.OnStartEvent += OnNodeStart;

      _navButton.SetStateImmediate(NavButtonState.Hidden);

			// The children are gathered once here, and only these objects are polled in Update.
			_objects = GetComponentsInChildren<InspirationLevelRoomObject>();

      _zoomPanController.enabled = false;
    }

		protected override void Update() {
			base.Update();

			// Latches after the first completion so the zoom-out coroutine starts only once.
			if (_isComplete) {
				return;
			}

			// With no room objects the loop never clears this flag, so the panel completes on its
			// first Update.
			bool isComplete = true;
			foreach(var obj in _objects) {
				if (!obj.IsClean) {
					isComplete = false;
					break;
				}
			}

      if (Input.GetKeyDown(KeyCode.S)) {
        isComplete = true;
      }

      if (isComplete) {
        _isComplete = true;
        _zoomPanController.enabled = false;
        StartCoroutine(coroutine_ZoomOutOnEnd());
      }
    }

    private void OnNodeStart() {
      _navButton.AnchorToCameraBounds(ScreenAnchor.VerticalPosition.Bottom, ScreenAnchor.HorizontalPosition.Center);
      StartCoroutine(coroutine_ZoomInOnStart());

      Easing.TweenValue(
        0f,
        1f,
        1f,
        Easing.Type.Linear,
        SetBGMProgress
      );
    }

    private void OnNavButtonClicked() {
      _contentNode.CompleteNode();

      Easing.TweenValue(
        1f,
        0.5f,
        4f,
        Easing.Type.Linear,
        SetBGMVolume
      );
    }

    private void SetBGMVolume(float value) {
      _bgm.SetParameter(VOLUME_PROPERTY, value);
    }

    private void SetBGMProgress(float value) {
      _bgm.SetParameter(PROGRESS_PROPERTY, value);
    }

    private IEnumerator coroutine_ZoomOutOnEnd() {
      Debug.Log(_zoomPanController.NormalizedZoomValue);

      yield return WaitForSeconds(0.5f);

			// Starts from wherever the player left the camera after panning and zooming.
			var startRegion = LevelCamera.Instance.CurrentRegion;
			var endRegion = _contentNode.CameraRegion;

			var startTime = Time.time;
			// The zoom-out time scales with the current zoom: a NormalizedZoomValue of 0.5 gives
			// one second, and 0 skips the loop so the camera snaps straight to the end region.
			var endTime = startTime + 2f * _zoomPanController.NormalizedZoomValue;

      while(Time.time < endTime) {
        var t = Mathf.InverseLerp(startTime, endTime, Time.time);
        LevelCamera.Instance.Lerp(startRegion, endRegion, Easing.Ease(Easing.Type.QuadInOut, 0f, 1f, t));
        yield return null;
      }

			// Setting the end region after the loop makes sure the camera lands exactly there,
			// whatever the last frame's timing was.
			LevelCamera.Instance.Set(endRegion);
      _navButton.SetState(NavButtonState.Visible);
      _navButton.OnClickEvent += OnNavButtonClicked;
    }

    private IEnumerator coroutine_ZoomInOnStart() {
			var startRegion = _contentNode.CameraRegion;
			var endRegion = _zoomInCameraRegion.region;

			var startTime = Time.time;
			var endTime = startTime + 2f;

      while(Time.time < endTime) {
        var t = Mathf.InverseLerp(startTime, endTime, Time.time);
        LevelCamera.Instance.Lerp(startRegion, endRegion, Easing.Ease(Easing.Type.QuadInOut, 0f, 1f, t));
        yield return null;
      }

			LevelCamera.Instance.Set(endRegion);
      // Player zoom-pan is enabled only after the scripted zoom-in ends, so input does not fight
      // the camera move.
      _zoomPanController.enabled = true;
    }
	}
}
