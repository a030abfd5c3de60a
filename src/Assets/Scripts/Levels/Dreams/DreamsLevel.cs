/*
 * Drives the level's content nodes by subscribing to their start and complete events in Awake.
 * When a later panel starts, the render camera of the puzzle before it is switched off. When the
 * final Krish panel completes, the starting music fades out over 8 seconds and is then stopped.
 * When the midtro completes, the tram effect fades out over 1 second, and when the midtro strip
 * starts, the ending music plays and fades in over 1 second. Every volume change goes through the
 * same FMOD parameter, and the end button completes the level.
 */
using Game.Levels.Dreams;
using Puzzles.Dream;
using UnityEngine;

namespace Levels.Dreams
{
	public class DreamsLevel : AbstractLevel
	{
		/// <summary>
		/// Parameter name that each of the three Set...Volume methods passes to SetParameter on its
		/// emitter.
		/// </summary>
		private const string VOLUME_PROPERTY = "volume";

		#region Export variables

		[SerializeField]
		private    NavButton               _endButton;
		[SerializeField] private FMODUnity.StudioEventEmitter _bgmStart;
		[SerializeField] private FMODUnity.StudioEventEmitter _bgmEnd;
        
		[SerializeField] private FMODUnity.StudioEventEmitter _sfxTram;

		[SerializeField] private DreamPuzzle    _firstKrishPuzzle;
        [SerializeField] private DreamPuzzle    _finalKrishPuzzle;

		[SerializeField] private ContentNode    _finalKrishPuzzlePanel;
		[SerializeField]
		private    ContentNode _midtro;
		[SerializeField]
		private    ContentNode _midtroStrip;

		[SerializeField] private DreamPuzzle    _firstFlorencePuzzle;
		[SerializeField]
		private    ContentNode _firstFlorencePuzzlePanel;
		[SerializeField]
		private    ContentNode _outro;
		#endregion

		#region Non exported variables

		private Camera _camera;

		#endregion

		#region MonoBehaviour

		/// <summary>
		/// _camera is cached before SetBackgroundColor runs, because that method writes to it.
		/// Camera.main is null when no camera is tagged MainCamera.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			_camera = Camera.main;
			_endButton.OnClickEvent += OnEndButtonPressed;
			_finalKrishPuzzlePanel.OnStartEvent += DisableFirstPuzzleCamera;
			_finalKrishPuzzlePanel.OnCompleteEvent += StopMusic;
			_midtro.OnStartEvent += DisableSecondPuzzleCamera;
            _midtro.OnCompleteEvent += FadeOutTramSfx;
            _midtroStrip.OnStartEvent += StartMusic;

			_outro.OnStartEvent += DisableFlorencePuzzleCamera;
			SetBackgroundColor(COLOR_BACKGROUND);
		}

		private void FadeOutTramSfx()
		{
			const float   fadeOutTime        = 1.0f;
			// Volume runs from 1 to 0 over one second, and the completion callback stops the
			// emitter only once the fade has finished.
			Easing.TweenValue(1, 0.0f, fadeOutTime, Easing.Type.Linear, SetTramSFXVolume, _sfxTram.Stop);
		}

		#endregion

		#region Public methods

		private void DisableFlorencePuzzleCamera()
		{
			_firstFlorencePuzzle.DisableRenderCamera();
        }

		private void DisableFirstPuzzleCamera()
		{
			_firstKrishPuzzle.DisableRenderCamera();
		}

		private void DisableSecondPuzzleCamera()
		{
			_finalKrishPuzzle.DisableRenderCamera();
		}

        private void StartMusic()
		{
			_bgmEnd.Play();
			// The emitter starts playing before the fade, and the tween raises its volume from 0
			// to 1 over one second. No completion callback is needed here.
			Easing.TweenValue(0, 1, 1, Easing.Type.Linear, SetEndBGMVolume);
		}

		private void StopMusic()
		{
			// Linear 8 second fade of the starting music. Stop is passed as the completion
			// callback, so the emitter stops only once the volume has reached 0.
			Easing.TweenValue(1, 0, 8, Easing.Type.Linear, SetStartBGMVolume, _bgmStart.Stop);
		}

		#endregion

		#region Private methods

		private void SetEndBGMVolume(float vol)
		{
			_bgmEnd.SetParameter(VOLUME_PROPERTY, vol);
		}

		private void SetStartBGMVolume(float vol)
		{
			_bgmStart.SetParameter(VOLUME_PROPERTY, vol);
		}

		private void SetTramSFXVolume(float vol)
		{
			_sfxTram.SetParameter(VOLUME_PROPERTY, vol);
		}

		private void OnEndButtonPressed()
		{
			CompleteLevel();
		}

		#endregion
		#region Color tween code

		static readonly Color COLOR_BACKGROUND = Color.white;

		/// <summary>
		/// Keeps the global shader colour and the camera clear colour identical, so shaders that
		/// read "DreamsLevelBackgroundColor" blend with the background.
		/// </summary>
		public void SetBackgroundColor(Color color)
		{
			Shader.SetGlobalColor("DreamsLevelBackgroundColor", color);
			_camera.backgroundColor = color;
		}

		#endregion
	}
}
