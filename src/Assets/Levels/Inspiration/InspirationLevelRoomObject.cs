/*
 * Swaps a group of messy sprites for their neat versions with a single tap. In Awake, each messy
 * and neat GameObject gets an InspirationLevelRoomSprite; messy sprites start opaque and listen
 * for taps, and neat sprites start transparent. A tap on any messy sprite shakes all the sprites,
 * fades messy to 0 and neat to 1, and disables input on the messy sprites. It also sets IsClean,
 * which the room panel polls, triggers haptics and plays the sound if one is set.
 */
namespace Levels.Inspiration {
	using UnityEngine;
  using FMODUnity;

	public class InspirationLevelRoomObject : AbstractMonoBehaviour {

		[SerializeField]
		private GameObject[] _messy = null;
		[SerializeField]
		private GameObject[] _neat = null;

		[SerializeField]
		private StudioEventEmitter _sfx = null;

		public bool IsClean { get; private set; }

		private InspirationLevelRoomSprite[] _messySprites;
		private InspirationLevelRoomSprite[] _neatSprites;

		protected override void Awake() {
			base.Awake();

			_messySprites = new InspirationLevelRoomSprite[_messy.Length];
			for (int i = 0; i < _messy.Length; i++) {
				_messySprites[i] = _messy[i].AddComponent<InspirationLevelRoomSprite>();
				_messySprites[i].SetAlpha(1f);
				_messySprites[i].Touchable.OnTapEvent += OnTap;
			}
			
			_neatSprites = new InspirationLevelRoomSprite[_neat.Length];
			for (int i = 0; i < _neat.Length; i++) {
				_neatSprites[i] = _neat[i].AddComponent<InspirationLevelRoomSprite>();
				_neatSprites[i].SetAlpha(0f);
			}
		}

		private void OnTap(TouchInfo touch) {
			
			foreach(var messy in _messySprites) {
				messy.Shake();
				messy.FadeTo(0f);
				messy.DisableInput();
			}

			foreach(var neat in _neatSprites) {
				neat.Shake();
				neat.FadeTo(1f);
			}

			IsClean = true;

      HapticFeedback.Trigger(HapticFeedbackPattern.ImpactMedium);

      if (_sfx != null) {
        _sfx.Play();
      }
		}
	}
}
