/*
 * Adds a CanvasGroup to an optional content container at start. When the panel's node completes,
 * it turns off raycast blocking on that group so the finished content stops taking UI input.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Together {
	[RequireComponent(typeof(ContentNode))]
	public abstract class AbstractTogetherLevelInteractivePanel : AbstractTogetherLevelPanel {
		
		#region Fields
		[SerializeField]
		private RectTransform _contentContainer;

		private CanvasGroup _canvasGroup;
		#endregion

		#region Methods
		protected override void Start() {
			base.Start();
			if(_contentContainer != null) {
				_canvasGroup = _contentContainer.gameObject.AddComponent<CanvasGroup>();
			}
		}

		/// <summary>
		/// Uses the CanvasGroup that Start created, so this needs Start to have run first.
		/// </summary>
		protected override void OnNodeComplete() {
			base.OnNodeComplete();
			if(_contentContainer != null) {
				_canvasGroup.blocksRaycasts = false;
			}
		}
		#endregion
	}
}
