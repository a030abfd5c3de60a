/*
 * Drives a store scene in which a photo button and a row of customers steer the camera along x.
 * Starting the panel eases the camera from the raised region to the start region, then reveals the
 * photo button. Pressing that button flashes the screen white, aims at the first customer and
 * turns on per-frame camera following. Each customer's completion advances _currentCustomerIndex
 * and aims at the next customer half a second later. After the last customer, the camera runs past
 * the end region while the screen fades to white, and then the content node completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.MoveOn
{
	public class MoveOnLevelPanelStore : AbstractMoveOnLevelPanel
	{
        private const string BGM_VOLUME_PROPERTY = "volume";

        [SerializeField]
		private UISimpleButton _cameraButton;
		[SerializeField]
		private MoveOnLevelPanelStoreCustomer[] _customers;
		[SerializeField]
		private ArrivalBehaviour _cameraMove;
		[SerializeField]
		private CameraRegionComponent _raisedCamera;
		[SerializeField]
		private CameraRegionComponent _startCamera;
		[SerializeField]
		private CameraRegionComponent _endCamera;

		[Header("Audio")]
		[SerializeField]
		private FMODUnity.StudioEventEmitter _bgm;
		[SerializeField]
		private FMODUnity.StudioEventEmitter _sfxCamera;

		/// <summary>
		/// Index of the customer the camera is aimed at; it counts completed customers, and once it
		/// reaches _customers.Length the ending starts.
		/// </summary>
		private int _currentCustomerIndex;
		/// <summary>
		/// Local x that Update asks _cameraMove to approach each frame; SetFrame sets it from the
		/// customer's camera region.
		/// </summary>
		private float _targetPosition;
		/// <summary>
		/// Gates the per-frame follow in Update. It is turned on after the flash and off at the
		/// start of coroutine_End, which then writes the camera position itself.
		/// </summary>
		private bool _enabled;

		public System.Action OnPanelComplete;

		protected override void Start()
		{
			base.Start();
		    foreach (MoveOnLevelPanelStoreCustomer customer in _customers)
		    {
		        customer.OnCompleteEvent += OnCustomerTapped;
		    }
		    _cameraButton.OnClickEvent += OnPhotoButtonClick;
		    // Hidden at once with zero duration and kept non-interactive until the opening camera
		    // move in coroutine_Start has finished.
		    _cameraButton.GetComponent<Image>().CrossFadeAlpha(0f, 0f, true);
		    _cameraButton.IsInteractive = false;
		}

		protected override void Update()
		{
			base.Update();
			if (!_enabled)
			{
				return;
			}
			var newPosition = _cameraMove.UpdatePosition(_targetPosition);
			LevelCamera.Instance.transform.SetLocalPosition(newPosition, null, null);
		}

		internal override void OnTransitionStart()
		{
			base.OnTransitionStart();
			_bgm.Play();
		    // Raises the music's volume parameter from 0 to 1 over one second as the panel
		    // transitions in.
		    Easing.TweenValue(0f, 1f, 1f, Easing.Type.Linear, SetBackgroundMusicVolume);
		}

		protected override void OnPanelStart()
		{
			base.OnPanelStart();
			StartCoroutine(coroutine_Start());
		}

		private void OnCustomerTapped()
		{
			_currentCustomerIndex++;

            // With three customers, the third completion makes the index 3, which starts the
            // ending instead of calling SetFrame(3).
            if (_currentCustomerIndex >= _customers.Length)
            {
                StartCoroutine(coroutine_End());
                return;
            }

		    // The next customer becomes the follow target, and becomes tappable, half a second
		    // after the previous one completes.
		    TimeDelayedCallback(0.5f, () => SetFrame(_currentCustomerIndex));
		}

		private void OnNextButtonClick()
		{
			CompleteContentNode();
		}

        private void SetFrame(int index)
        {
            // Only the x of the customer's region is used as the follow target; the customer's
            // collider is then enabled so it can be tapped.
            _targetPosition = _customers[index].CameraRegion.Position.x;
            _customers[index].EnableCollider();
        }

        private void SetBackgroundMusicVolume(float volume)
        {
            _bgm.SetParameter(BGM_VOLUME_PROPERTY, volume);
        }

        private void OnPhotoButtonClick()
        {
            StartCoroutine(coroutine_CameraFlash());
            _sfxCamera.Play();
        }

        private IEnumerator coroutine_Start()
        {
            CameraRegion start = _raisedCamera.region;
            CameraRegion end = _startCamera.region;

            // The camera eases from the raised region to the start region over five seconds before
            // the photo button fades back in.
            yield return Easing.TweenValue(0f, 1f, 5f, Easing.Type.QuadOut, (value) =>
            {
                LevelCamera.Instance.Lerp(start, end, value);
            });

            _cameraButton.GetComponent<Image>().CrossFadeAlpha(1f, 1f, true);
            _cameraButton.IsInteractive = true;
        }

        private IEnumerator coroutine_CameraFlash()
        {
            _cameraButton.GetComponent<Image>().CrossFadeAlpha(0f, 1f, true);
            _cameraButton.IsInteractive = false;

            LevelUI.Instance.SetFaderColor(Color.white);

            yield return Easing.TweenValue(0f, 1f, 0.2f, 
                Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);

            yield return Easing.TweenValue(1f, 0f, 2f, 
                Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);

            // Aims at the first customer; following in Update only begins after the white flash
            // has faded out.
            SetFrame(0);
            _enabled = true;
            _cameraMove.Override(LevelCamera.Instance.transform.localPosition.x);
        }

        private IEnumerator coroutine_End()
        {
            _enabled = false;

            float cameraPosition = LevelCamera.Instance.transform.localPosition.x;
            float cameraEndPosition = _endCamera.region.Position.x;
            LevelUI.Instance.SetFaderColor(Color.white);

            while (cameraPosition < cameraEndPosition)
            {
                // The target lies one unit past the end, so the loop ends only once the returned
                // position reaches cameraEndPosition. Meanwhile the fader alpha rises over the
                // last half unit: with an end of 10, a position of 9.75 gives alpha 0.5.
                cameraPosition = _cameraMove.UpdatePosition(cameraEndPosition + 1f);
                LevelCamera.Instance.transform.SetLocalPosition(cameraPosition);
                LevelUI.Instance.SetFaderAlpha(Mathf.InverseLerp(cameraEndPosition - 0.5f, 
                    cameraEndPosition, cameraPosition));
                yield return null;
            }

            CompleteContentNode();
        }
	}
}
