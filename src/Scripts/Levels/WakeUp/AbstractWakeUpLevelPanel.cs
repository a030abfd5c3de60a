namespace Levels.WakeUp {
	using Renmelor.CSM;
	using UnityEngine;

	/// <summary>
	/// Awake subscribes to this ContentNode's start and complete events.
	/// </summary>
	[RequireComponent(typeof(ContentNode))]
	public abstract class AbstractWakeUpLevelPanel : AbstractMonoBehaviour {

		[Header("Frame Properties")]
		[SerializeField]
		private ToggleColor _bgColor = new ToggleColor(false, Color.white);

		private ContentNode _contentNode;
		private WakeUpLevel _level;

		#region Accessors
		/// <summary>
		/// Convenient access to the current level.
		/// </summary>
		public WakeUpLevel Level {
			get {
				// Cached lazily. If the current level is not a WakeUpLevel, the cast yields null
				// and the lookup repeats on each access.
				if(_level == null) this._level = LevelManager.CurrentLevel as WakeUpLevel;
				return this._level;
			}
		}
		/// <summary>
		/// Synchronize the background color if this panel is active.
		/// </summary>
		public ToggleColor BackgroundColor {
			get {
				return _bgColor;
			}
		}
		/// <summary>
		/// Returns the current state for the associated content node.
		/// </summary>
		public ContentNode.State ContentNodeState {
			get {
				return _contentNode.CurrentState;
			}
		}
		#endregion

		protected override void Awake() {
			base.Awake();
			//Set ContentNode events, when the node starts and when it completes.
			this._contentNode = GetComponent<ContentNode>();
			this._contentNode.OnStartEvent += OnNodeStart;
			this._contentNode.OnCompleteEvent += OnNodeComplete;
		}

		/// <summary>
		/// Called by the level when the transition into this panel reaches its midpoint.
		/// </summary>
		internal virtual void OnTransitionMidpoint() { }

		/// <summary>
		/// Called by the level when the transition into this panel starts.
		/// </summary>
		internal virtual void OnTransitionStart() { }

		protected virtual void OnPanelStart() { }

		protected virtual void OnNodeComplete() { }

		/// <summary>
		/// Overrides must call base, or OnPanelStart never runs.
		/// </summary>
		protected virtual void OnNodeStart() {
			OnPanelStart();
		}

		/// <summary>
		/// Completing the node raises its complete event, which reaches OnNodeComplete.
		/// </summary>
		protected void CompleteContentNode() {
			_contentNode.CompleteNode();
		}
	}
}
