/*
 * Runs the level's states on top of the timeline puzzle. Intro lasts until the content node
 * starts; SocialMedia lasts while phone interactions raise progress; Battery begins once the
 * smoothed position passes the dead battery location; Notes begins when the dead battery reports
 * completion; Complete begins at a position of 0.99. Update smooths Progress into
 * _currentPosition, which drives the camera, the music parameter, the zoom and the note spawner's
 * placement. Awake wires child components and events, and Start parks the phone and disables the
 * spawner. Completion tweens the camera to a zoom point and then invokes OnZoomComplete.
 */
using System;
using System.Collections;
using Puzzles.Timeline;
using UnityEngine;

namespace Levels.Discovery2
{
	public class Discovery2LevelTimelineController : AbstractTimelinePuzzleController
	{

		#region LevelState

		internal enum LevelState
		{
			Intro,
			SocialMedia,
			Battery,
			Notes,
			Complete
		}

		#endregion

		internal Vector3[] Points { get; private set; }
		internal LevelState CurrentState { get; private set; }

		internal float DeadBatteryLocation => _deadBatteryLocation;
		internal float HoveringLocation => _hoveringLocation;
		internal float FlyingLocation => _flyingLocation;

		internal Vector3 CharacterStartPosition => _characterStart.position;
		internal Vector3 CharacterEndPosition => _characterEnd.position;

		private Vector3 CameraStartPosition => _cameraStart.position;
		private Vector3 CameraEndPosition => _cameraEnd.position;
		private Vector3 CameraZoomPosition => _cameraZoom.position;

		internal Action OnZoomComplete;
		internal Action OnPuzzleComplete;

		#region private properties

		/// <summary>
		/// Smoothed copy of Progress; state checks and camera movement compare against this, not
		/// against raw Progress.
		/// </summary>
		private float _currentPosition;

		private Vector3 _phoneStartPosition;
		private Vector3 _phoneEndPosition;

		private float _initialCameraDistanceZoom;

		#endregion

		#region editor variables

		[Header("Timeline locations (normalized)")]
		[SerializeField][Range(0,1)] private float _deadBatteryLocation = 0.4f;
		[SerializeField][Range(0,1)] private float _hoveringLocation = 0.6f;
		[SerializeField][Range(0,1)] private float _flyingLocation = 0.8f;

		[SerializeField] private float _zoomOutTime = 10.0f;
		[SerializeField] private float _zoomInTime = 10.0f;
		[SerializeField][Range(0,1)] private float _cameraZoomEndPosition = 0.5f;

		[Header("Character positions")]
		[SerializeField] private Transform _characterStart = default;
		[SerializeField] private Transform _characterEnd = default;

		[Header("Camera positions")]
		[SerializeField] private Transform _cameraStart = default;
		[SerializeField] private Transform _cameraEnd = default;
		[SerializeField] private Transform _cameraZoom = default;

		[Header("Camera properties")]
		[SerializeField] private float _cameraDistanceStart;
		[SerializeField] private float _cameraDistanceEnd;
		[SerializeField] private float _cameraDistanceZoom;
		[Header("Camera properties")]
		[SerializeField] private float _distancePerInteraction = 0.1f;
		[SerializeField] private ArrivalBehaviour _cameraSmoothing = default;
		[SerializeField] private Easing.Type _zoomXEase = default;
		[SerializeField] private Easing.Type _zoomYZEase = default;

		[Header("Note properties")]
		[SerializeField] private float _distancePerNote = 0.1f;

		[Header("Music references")]
		[SerializeField] private FMODUnity.StudioEventEmitter _music = default;
		[SerializeField] private FMODUnity.StudioEventEmitter _phoneMusic = default;
		[SerializeField] private FMODUnity.StudioEventEmitter _popSound = default;
		[SerializeField] private FMODUnity.StudioEventEmitter _deadBatterySound = default;
		[SerializeField] private FMODUnity.StudioEventEmitter _headphonesPutAway = default;

		[Header("Object references")]
		[SerializeField] private Discovery2LevelCharacterController _character = default;
		[SerializeField] private Discovery2LevelDeadBattery _deadBattery = default;
		[SerializeField] private Minigames.Social.SocialMinigame _phoneGame = default;
		[SerializeField] private Discovery2LevelMusicStreamMesh _musicStream = default;
		[SerializeField] private Shared.Discovery.MusicSpawner _musicSpawner = default;
		[SerializeField] private Transform _musicSpawnerStartPosition = default;
		[SerializeField] private Transform _musicSpawnerEndPosition = default;

		#endregion

		#region monobehaviour methods

		protected override void Awake()
		{
			base.Awake();

			if (_character != null)
			{
				_character.Setup(this);
			}

			if (_deadBattery != null)
			{
				_deadBattery.OnComplete += StartMusicNotes;
			}

			if (_phoneGame != null)
			{
				_phoneGame.OnInteractionEvent += OnPhoneGameInteractionEvent;
			}

			if (_musicStream != null)
			{
				_musicStream.Setup(this);
			}

			if (_musicSpawner != null)
			{
				_musicSpawner.Setup(this, DeadBatteryLocation, transform);
				_musicSpawner.OnNoteTap += OnNoteTap;
			}

			_timelinePuzzle.Progress = 0.0f;
			_timelinePuzzle.ContentNode.OnStartEvent += OnPuzzleStart;
		}

		protected override void Start()
		{
			base.Start();

			if (_phoneGame != null)
			{
				_phoneStartPosition = _phoneGame.transform.parent.localPosition;
				// The phone's parent is parked 1294 local units below its start. OnPuzzleStart
				// tweens it up, and StartMusicNotes tweens it back down.
				_phoneEndPosition = _phoneGame.transform.parent.localPosition + (Vector3.down * 1294.0f);

				_phoneGame.transform.parent.localPosition = _phoneEndPosition;
			}

			if (_musicSpawner != null)
			{
				_musicSpawner.enabled = false;
			}
		}

		protected override void Update()
		{
			base.Update();

			// Uses the previous frame's _currentPosition, because the smoothing update comes on
			// the next line.
			_music.SetParameter("progress", Easing.Ease(Easing.Type.QuadOut, 0.0f, 1.0f, MathUtils.GetPercentage(_deadBatteryLocation, 1.0f, _currentPosition)));

			_currentPosition = _cameraSmoothing.UpdatePosition(Progress);

			// The camera follows the path only in SocialMedia, Battery and Notes; in Complete, the
			// zoom tween owns it.
			if (CurrentState != LevelState.Complete && CurrentState != LevelState.Intro)
			{
				LevelCamera.Instance.transform.position = Vector3.Lerp(CameraStartPosition, CameraEndPosition, _currentPosition);
			}

			// Fires once, because StartDeadBattery moves the state to Battery.
			if (CurrentState == LevelState.SocialMedia && _deadBattery != null && _currentPosition > _deadBatteryLocation)
			{
				StartDeadBattery();
			}

			if (CurrentState == LevelState.Notes)
			{
				// Example: dead battery at 0.4 and zoom end at 0.5 give 0.5 for a position of
				// 0.45; InverseLerp clamps, so positions past 0.5 give 1. The zoom then approaches
				// its target by a fraction of Time.deltaTime * 5 each frame.
				var normalizedPosition = Mathf.InverseLerp(_deadBatteryLocation, _cameraZoomEndPosition, _currentPosition);

				LevelCamera.Instance.DistanceZoom = Mathf.Lerp(LevelCamera.Instance.DistanceZoom,
													Mathf.Lerp(_initialCameraDistanceZoom, _cameraDistanceEnd, normalizedPosition),
													Time.deltaTime * 5.0f);

				_musicSpawner.transform.localPosition = Vector3.Lerp(_musicSpawnerStartPosition.localPosition, _musicSpawnerEndPosition.localPosition, normalizedPosition);
			}

			// Runs once, since CompletePuzzle sets the state to Complete.
			if (CurrentState == LevelState.Notes && _currentPosition >= 0.99f)
			{
				Progress = 1.0f;
				CompletePuzzle();
			}

			// The S key jumps straight to the dead battery point. It overrides the smoothing and
			// the character position so neither animates toward the new value.
			if (CurrentState == LevelState.SocialMedia && Input.GetKeyDown(KeyCode.S))
			{
				Progress = DeadBatteryLocation;
				_cameraSmoothing.Override(Progress, 0.0f);
				_character.OverridePosition(Progress);
				StartDeadBattery();
			}
		}

		#endregion

		private void StartDeadBattery()
		{
			CurrentState = LevelState.Battery;

			_deadBattery.Show();

			HapticFeedback.Trigger(HapticFeedbackPattern.NotificationFailure);

			// The zoom distance captured here is the starting value of the Notes zoom
			// interpolation.
			_initialCameraDistanceZoom = LevelCamera.Instance.DistanceZoom;

			StartCoroutine(coroutine_EndPhoneMusic());
		}

		/// <summary>
		/// Subscribed to the dead battery's OnComplete in Awake.
		/// </summary>
		private void StartMusicNotes()
		{
			CurrentState = LevelState.Notes;

			_music.Play();

			_musicSpawner.enabled = true;

         // BackIn with LerpUnclamped lets the phone overshoot while sliding from its start to its
         // parked spot; the phone is deactivated when the tween ends.
         Easing.TweenValue(0, 1, 0.5f, Easing.Type.BackIn, t =>
         {
            _phoneGame.transform.parent.localPosition = Vector3.LerpUnclamped(_phoneStartPosition, _phoneEndPosition, t);
         }, () =>
         {
            _phoneGame.gameObject.SetActive(false);
         });

         _headphonesPutAway.Play();
		}

		private void CompletePuzzle()
		{
			// Subscribers run while CurrentState is still Notes.
			OnPuzzleComplete?.Invoke();

			CurrentState = LevelState.Complete;

			_musicSpawner.HideAllNotes();
			_musicSpawner.enabled = false;

         // Captured once so the tween runs from a fixed origin. X and Y/Z use separate ease
         // curves, and zoom distance runs from _cameraDistanceEnd, not from the current value.
         var startPosition = LevelCamera.Instance.transform.localPosition;

         Easing.TweenValue(0f, 1f, _zoomInTime, Easing.Type.QuadOut, t =>
         {
            var zoomX = Easing.Ease(_zoomXEase, 0.0f, 1.0f, t);
            var zoomYZ = Easing.Ease(_zoomYZEase, 0.0f, 1.0f, t);

            LevelCamera.Instance.transform.SetPosition(
               Mathf.Lerp(startPosition.x, CameraZoomPosition.x, zoomX),
               Mathf.Lerp(startPosition.y, CameraZoomPosition.y, zoomYZ),
               Mathf.Lerp(startPosition.z, CameraZoomPosition.z, zoomYZ));

            LevelCamera.Instance.DistanceZoom = Mathf.Lerp(_cameraDistanceEnd, _cameraDistanceZoom, zoomYZ);
         }, OnZoomComplete);
      }

		private void OnPuzzleStart()
		{
			CurrentState = LevelState.SocialMedia;

			if (_phoneGame != null)
			{
				_phoneGame.gameObject.SetActive(true);
				_phoneGame.StartGame();

            Easing.TweenValue(0f, 1f, 1f, Easing.Type.QuadOut, t =>
            {
               _phoneGame.transform.parent.localPosition = Vector3.LerpUnclamped(_phoneEndPosition, _phoneStartPosition, t);
            });
			}
		}

		private void OnPhoneGameInteractionEvent()
		{
			// Example with a step of 0.1 and the dead battery at 0.4: from 0.3 progress becomes
			// min(0.4, 0.41) = 0.4, and from 0.35 it becomes 0.41. The small extra lets the
			// smoothed position pass the strict > check that starts the battery.
			var extra = 0.01f;
			Progress = Mathf.Min(_currentPosition + _distancePerInteraction, _deadBatteryLocation + extra);
		}

		private void OnNoteTap()
		{
			// Adds to the smoothed position, not to Progress, so taps made before smoothing
			// catches up gain less. Nothing here caps the result.
			Progress = _currentPosition + _distancePerNote;

			HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
		}

		private void SetPhoneMusicFade(float t)
		{
			_phoneMusic.SetParameter("fade", t);
		}

		private IEnumerator coroutine_EndPhoneMusic()
		{
			_deadBatterySound.Play();

			// Fades the phone music's fade parameter from 1 to 0 over one second, then stops it.
			yield return Easing.TweenValue(1f, 0f, 1f, Easing.Type.Linear, SetPhoneMusicFade, _phoneMusic.Stop);
		}
	} 
}
