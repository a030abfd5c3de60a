/*
 * Wires a dial and a shutter button to two events. Dial moves in the 0 to 1 range are passed on as
 * OnDialInputEvent. A button press raises OnPhotoTakeEvent and then locks the dial.
 */
using Levels.Minigames.Dial;
using UnityEngine;
using UnityEngine.UI;

namespace Puzzles.PhotoApp {
	public class PhotoAppPuzzleUI : AbstractMonoBehaviour {
		#region References
		[SerializeField]
		private UISimpleButton _button = default;
		[SerializeField]
		private DialMinigame _slider = default;
		#endregion

		#region Properties
		public System.Action<float> OnDialInputEvent;
		public System.Action OnPhotoTakeEvent;
		#endregion

		protected override void Awake() {
			base.Awake();

			_slider.Setup(0, 1f);
			_slider.OnInput += OnDialInput;
			_button.OnClickEvent += OnButtonPress;
		}

		private void OnButtonPress() {
			if (OnPhotoTakeEvent != null) {
				OnPhotoTakeEvent();
			}
			// The dial is disabled after the take event, so its value stays fixed once the photo
			// is taken.
			_slider.InputEnabled = false;
		}

		private void OnDialInput(float value, int id, bool solved) {
			// Only the dial value is forwarded; the id and solved flag are dropped.
			if (OnDialInputEvent != null) {
				OnDialInputEvent(value);
			}
		}
	}
}
