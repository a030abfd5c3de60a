/*
 * Maps a scroll value t in 0–1 onto items that grow one after another, playing a sound at each
 * step of one item's share of t.
 */
using UnityEngine;

namespace Levels.End {
	public class EndLevelStoreItemScrollBehaviour : AbstractEndLevelScrollBehaviour {
		
		private const float TIME = 0.2f;
		private const Easing.Type EASE = Easing.Type.QuadOut;
		
		[SerializeField] private Transform[] _items;
		[SerializeField] private FMODUnity.StudioEventEmitter _sfx;

		private float _currentScrollIndex;
		private float _threshold;
		
// -------------------------------------------------------------------------------------------------
		protected override void OnScroll ( float t ) {
			base.OnScroll( t );
			
			for ( int i = 0; i < _items.Length; i++ ) {
				Transform item = _items[i];
				
				// Each item scales over its own slice of t, inset by 0.01 at each end. With four
				// items, item 1 grows from 0 to 1 as t goes from 0.26 to 0.49.
				float from = Mathf.Max( (float)i / _items.Length + 0.01f, 0f );
				float to = Mathf.Min( (float)( i + 1 ) / _items.Length - 0.01f, 1f );
				
				float scaleValue = Mathf.InverseLerp( from, to, t );
				scaleValue = Easing.Ease( EASE, 0f, 1f, scaleValue );

				item.transform.localScale = Vector3.one * scaleValue;
			}
			
			// Worked example with four items: at t = 0.6 perfect is 0.25, so from an index of 0
			// the sound plays and the index jumps to 0.5. The next frame drops the index back to
			// 0.25, so the sound plays again only when perfect reaches 0.5 at t = 0.75.
			float perfect = Mathf.Floor( t * _items.Length - 1 ) / _items.Length;
			_threshold = perfect;

			if ( perfect > _currentScrollIndex ) {
				_sfx.Play();
				
				_currentScrollIndex = Mathf.Floor( t * _items.Length ) / _items.Length;
			} else {
				_currentScrollIndex = perfect;
			}
		}
	}	
}
