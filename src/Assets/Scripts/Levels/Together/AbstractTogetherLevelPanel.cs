/*
 * Base for panels tied to a ContentNode on the same object. Awake subscribes to the node's start
 * and complete events, and routes start through OnNodeStart to OnPanelStart for subclasses. The
 * level is looked up lazily from LevelManager.CurrentLevel.
 */
using UnityEngine;

namespace Levels.Together {
	[RequireComponent(typeof(ContentNode))]
	public abstract class AbstractTogetherLevelPanel : AbstractMonoBehaviour {
		
		#region Fields
		[Header("Frame Properties")]
		[SerializeField]
		private ToggleColor _bgColor = new ToggleColor(false, Color.white);

		private ContentNode _contentNode;
		private TogetherLevel _level;
		#endregion

		#region Properties
		public TogetherLevel Level {
			get {
				// While the current level is not a TogetherLevel, the cast gives null, so the
				// lookup repeats on each access until one is found and cached.
				if(_level == null) {
					_level = LevelManager.CurrentLevel as TogetherLevel;
				}
				return _level;
			}
		}

		public ToggleColor BackgroundColor {
			get { return _bgColor; }
		}

		public ContentNode.State ContentNodeState {
			get { return _contentNode.CurrentState; }
		}
		#endregion

		#region Methods
		protected override void Awake() {
			base.Awake();
			_contentNode = GetComponent<ContentNode>();
			_contentNode.OnStartEvent += OnNodeStart;
			_contentNode.OnCompleteEvent += OnNodeComplete;
		}

		protected virtual void OnPanelStart() { }

		protected virtual void OnNodeComplete() { }

		/// <summary>
		/// Subclasses that override this must call the base method, or OnPanelStart will not run.
		/// </summary>
		protected virtual void OnNodeStart() {
			OnPanelStart();
		}

		protected void CompleteContentNode() {
			_contentNode.CompleteNode();
		}
		#endregion
	}
}
