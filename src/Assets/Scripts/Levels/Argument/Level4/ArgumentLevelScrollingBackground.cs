/*
 * Scrolls a sprite sideways without end by pairing it with a clone placed one sprite-width behind
 * and wrapping both. Awake builds the clone through ScrollingImage.Start, and Update moves the
 * pair each frame.
 */
using UnityEngine;

namespace Levels.Argument {
	public class ArgumentLevelScrollingBackground : AbstractMonoBehaviour {
		
		[System.Serializable]
		public class ScrollingImage {
			public SpriteRenderer image;
			public float speed = 1;

			private float _length;
			private float _offset;
			private float _position;

			private SpriteRenderer _imageClone;

			public void Start() {
				// _length is the sprite's width scaled by its local x scale, and _offset is the
				// rest x that both copies scroll from.
				_length = image.size.x * image.transform.localScale.x;
				_offset = image.transform.localPosition.x;

				_imageClone = Instantiate(image);
				_imageClone.transform.SetParent(image.transform.parent, false);
				_imageClone.transform.localPosition = image.transform.localPosition;
				_imageClone.name = "[SCROLLING CLONE]";
				_imageClone.maskInteraction = image.maskInteraction;
				_imageClone.sortingOrder = image.sortingOrder;
			}

			public void UpdatePosition() {
				// speed counts sprite widths per second. With _length 10 and speed 0.1 the pair
				// moves 1 unit per second; at 9.5 plus 1 it wraps to 0.5, and the image jumps to
				// where the clone would have been, so the seam stays hidden.
				_position = Mathf.Repeat(_position + Time.deltaTime * speed * _length, _length);

				image.transform.SetLocalPosition(x: _offset + _position);
				_imageClone.transform.SetLocalPosition(x: _offset + _position - _length);
			}
		}

		[SerializeField] private ScrollingImage _scrollingBackground;

		protected override void Awake() {
			base.Awake();

			_scrollingBackground.Start();
		}


		protected override void Update() {
			base.Update();

			_scrollingBackground.UpdatePosition();
		}

	}
}
