/*
 * Shows two images that scroll endlessly sideways. Each image is paired with a clone placed one
 * image width behind it, so the strip never shows a gap. The nav button appears one second after
 * the node starts, and a click completes the node.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Levels.Dreams
{
	[RequireComponent(typeof(ContentNode))]
	public class DreamsLevelTramPanel : AbstractDreamsLevelPanel
	{
		[Serializable]
		public class ScrollingImage
		{
			public	Image	image;
			public	float	speed = 1;

			private float	_length;
			private float	_offset;
			private float	_position;
			private Image	_imageClone;

			public void Start()
			{
				// Scrolled width in parent units. For example, a sizeDelta.x of 1024 at scale 0.5
				// gives a _length of 512.
				_length = image.rectTransform.sizeDelta.x * image.rectTransform.localScale.x;
				_offset = image.rectTransform.localPosition.x;

				_imageClone = Instantiate(image);
				// Passing false keeps the clone's local values, so it lines up with the original
				// under the same parent.
				_imageClone.transform.SetParent(image.transform.parent, false);
				_imageClone.transform.localPosition = image.transform.localPosition;
				_imageClone.name = "[SCROLLING CLONE]";
			}

			public void UpdatePosition()
			{
				// Speed is measured in image lengths per second, and Repeat keeps _position in [0,
				// _length). For example, with a length of 500, speed 2 and a frame of 0.1 s, 200
				// is added, so a position of 450 becomes 650 and wraps to 150.
				_position = Mathf.Repeat(_position + (Time.deltaTime * speed * _length), _length);

				image.transform.SetLocalPosition(_offset + _position);
				// The clone trails by exactly one length. When _position wraps, both images jump
				// back by one length together, so the scroll looks continuous.
				_imageClone.transform.SetLocalPosition(_offset + _position - _length);
			}
		}

		private const float	BACKGROUND_SPEED = 1.0f;
		private const float	FOREGROUND_SPEED = 2.0f;

		[SerializeField]
		private	NavButton				_button;
		[SerializeField]
		private ScrollingImage			_scrollingBackground;
		[SerializeField]
		private ScrollingImage			_scrollingForeground;

		#region MonoBehaviour

		protected override void Awake()
		{
			base.Awake();
			_button.OnClickEvent += OnNavButtonClicked;
			_button.SetStateImmediate(NavButtonState.Hidden);

			// Called from Awake so the clones exist before the first Update moves them.
			_scrollingBackground.Start();
			_scrollingForeground.Start();
		}

		protected override void Update()
		{
			base.Update();
			_scrollingBackground.UpdatePosition();
			_scrollingForeground.UpdatePosition();
		}

		protected override void OnNodeStart()
		{
			base.OnNodeStart();

			// The button is revealed one second after the node starts.
			TimeDelayedCallback(1.0f, () =>
								{
									_button.SetState(NavButtonState.Visible);
                                });
            
        }

		#endregion

		#region Private methods

		private void OnNavButtonClicked()
		{
			CompleteNode();
		}

		#endregion
		
	}
}
