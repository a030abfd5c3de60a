/*
 * Base for moving-out panels. Awake caches the ContentNode, routes its start and complete events
 * to the virtual hooks, and finds the scene's MovingOut3LevelBoxTray. NextButton reads the current
 * level's button, so the current level must be a MovingOut3Level or the access throws.
 */
namespace Levels.MovingOut3
{
	using UnityEngine;

	[RequireComponent(typeof(ContentNode))]
	public abstract class AbstractMovingOut3LevelPanel : AbstractMonoBehaviour
	{
		// Properties
		protected NavButton NextButton { get { return (LevelManager.CurrentLevel as MovingOut3Level).NextButton; } }

		// Fields
		protected ContentNode _contentNode = default(ContentNode);
		protected MovingOut3LevelBoxTray _tray = default(MovingOut3LevelBoxTray);

		protected override void Awake()
		{
			base.Awake();
			
			this._contentNode = this.GetComponent<ContentNode>();
			this._contentNode.OnStartEvent += this.OnNodeStart;
			this._contentNode.OnCompleteEvent += this.OnNodeComplete;
			this._tray = GameObject.FindObjectOfType<MovingOut3LevelBoxTray>();
		}

		protected override void Update()
		{
			base.Update();
		}

		protected virtual void OnNodeStart() {}
		protected virtual void OnNodeComplete() {}
	}
}
