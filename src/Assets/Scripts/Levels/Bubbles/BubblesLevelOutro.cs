/*
 * Hides every renderer under this object at Start and shows them again _showDelay seconds after
 * the ContentNode on this object starts.
 */
namespace Levels.Bubbles {
	using UnityEngine;

	public class BubblesLevelOutro : AbstractMonoBehaviour {
		[SerializeField] private float _showDelay = 1f;

		private ContentNode _contentNode;
		private Renderer[] _renderers;

		protected override void Awake() {
			base.Awake();
			_contentNode = GetComponent<ContentNode>();
			_renderers = GetComponentsInChildren<Renderer>();
			// The renderer list is taken once in Awake, so renderers added later are not toggled.
			_contentNode.OnStartEvent += OnNodeStart;
		}

		protected override void Start() {
			base.Start();

			foreach(Renderer renderer in _renderers) {
				renderer.enabled = false;
			}
		}

		private void OnNodeStart() {
			TimeDelayedCallback(_showDelay, () => {
				foreach(Renderer renderer in _renderers) {
					renderer.enabled = true;
				}
			});
		}
	}
}
